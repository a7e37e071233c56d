/*
 * Starts an upgrade of one of the member's orders. The order id is read from the action query
 * value, and the order must belong to this member and agent or a 404 is shown.
 * DomainHelper.GetProductKey is then called with that id. On success a message links to vps_buy
 * with the PaaS class type; on failure the order id and the returned BackInfo are logged as an
 * error event and the member is asked to contact support.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CommonLib;
using Web.Lib;
using Model;

namespace Web.User
{
    /// <summary>
    /// update 的摘要说明
    /// </summary>
    public class update : MemberInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("action", Method.Get, 0);
            BLL.Order bl = new BLL.Order();

            Model.Order model = bl.GetModel("UserId=" + UserId + " and id=" + id + " and AgentUserId=" + BLL.SysApplication.AgentUser());
            if (model == null)
            {
                Fast.ShowHttpError(404);
            }

            CommonLib.ReturnModel result = Web.API.Domain.DomainHelper.GetProductKey(id);
            if (result.ReturnState)
            {   
                Fast.ShowMsg(icon.success, "升级成功", "vps_buy?id=" + ((int)CommonLib.Enums.ClassType.PaaS).ToString() + ".html");
            }
            else
            {
                Fast.WriteEven("升级失败，订单ID：" + model.id + "，返回信息：" + result.BackInfo, Enums.EvenType.Error);

                Fast.ShowMsg(icon.error, "升级失败，请联系客服确认", "");
            }           

        }
    }
}
