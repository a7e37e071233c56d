using DBUtility.Base;
using DAL;
using Model;

namespace BLL
{
    /// <summary>
    /// 订单续费
    /// </summary>
    public class OrderRenew : BllBase<DAL.OrderRenew, Model.OrderRenew>
    {
    }
}
