using System.Linq;
using DBUtility.Base;
using DAL;
using Model;

namespace BLL
{
    /// <summary>
    /// 订单
    /// </summary>
    public class Order : BllBase<DAL.Order, Model.Order>
    {
    }
}
