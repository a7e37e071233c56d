/*
 * Declares IOrder, the contract for creating, deleting, renewing and managing an order.
 */
using CommonLib;
using Web.Lib;

namespace Web.OrderControl
{
    public interface IOrder
    {
        ReturnModel CreateOrder();

        bool DelOrder();

        ReturnModel Renew();

        void GoToManager();
    }
}
