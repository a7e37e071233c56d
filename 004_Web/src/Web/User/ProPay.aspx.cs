/*
 * Renews an order that belongs to the member. Page_Load loads the order into the
 * shared mo field and runs Renew on POST. Renew reads the extra IP count and the period, submits
 * them through Helper.ReNew and shows the result. On every request the renewal price from
 * PriceHelper is then passed to the P/propy.html template.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.Lib;

namespace Web.User
{
    public class ProPay : MemberInfo
    {
        BLL.Order bo = new BLL.Order();
        /// <summary>
        /// Replaced by the order that Page_Load loads; Renew reads its id.
        /// </summary>
        Model.Order mo = new Model.Order();
        protected void Renew()
        {
            // The field name is ippotcont; a missing value means 0 extra IPs, and a missing period
            // means 1.
            int ippotcount = CommonLib.GetRequest.GetInt32("ippotcont", CommonLib.Method.Form, 0);
            int timetype = CommonLib.GetRequest.GetInt32("timetype", CommonLib.Method.Form, 1);
            // Needs mo to be loaded by Page_Load before this call.
            CommonLib.ReturnModel rm = Web.OrderControl.Helper.ReNew(mo.id, ippotcount, timetype);
            if (!rm.ReturnState)
            {
                // On failure, BackInfo holds the text that is shown.
                Fast.ShowMsg("操作成功", rm.BackInfo.ToString(), "/user/order.aspx");
                return;
            }
            Fast.ShowMsg("操作成功", "提交成功,即将跳转支付页面", "/user/order.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int OrderId = CommonLib.GetRequest.GetInt32("OID", CommonLib.Method.Get, 0);
            Model.ProductPrice price = new Model.ProductPrice();
            mo = bo.GetModel("id=" + OrderId + " and UserId=" + UserId); if (mo == null)
            {
                Fast.ShowHttpError(404);
            }
            CommonLib.Enums.ClassType ct = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), mo.ClassType.ToString());
            if (Request.HttpMethod.ToLower() == "post")
            {
                Renew();
            }
            // On success BackInfo is a ProductPrice; otherwise it is a message string, shown as an
            // error below.
            CommonLib.ReturnModel rm = Web.Lib.PriceHelper.GetOrderReNewPrice(OrderId, this.BASE_Member, 1);
            if (rm.ReturnState)
            {
                th.Put("price", (Model.ProductPrice)rm.BackInfo);
            }
            else
            {
                Fast.ShowMsg("错误", (string)rm.BackInfo, "");
            }
            th.Put("ClassType", mo.ClassType);
            // classname is the name of the enum member, not the number.
            th.Put("classname", ct.ToString());
            th.Put("model", mo);
            th.Display("P/propy.html");
        }
    }
}
