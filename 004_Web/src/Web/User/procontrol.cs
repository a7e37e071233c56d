/*
 * Opens the control page for an order created under the agent. Orders of class 5
 * or lower go to Helper.GoToManager instead of a template. For other classes the numeric ClassType
 * picks which service user table holds the rented service. The order's ControlId is used as the
 * key to find that row. The first matching row is then rendered with the template for that class.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib.Enums;
using Web.Lib;
using CommonLib;
using Web.OrderControl;
namespace Web.User
{
    public class procontrol : MemberInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int orderid = CommonLib.GetRequest.GetInt32("OID", CommonLib.Method.Get, 0);
            // The order must match the OID query value and have been created under the agent from
            // BLL.SysApplication.AgentUser(), as Helper.GoToManager looks it up.
            Model.Order mo = new BLL.Order().GetModel("id=" + orderid + " and AgentUserId=" + BLL.SysApplication.AgentUser());
            if (mo == null)
            {
                Fast.ShowHttpError(404);
            }
            // Returning here means no template is rendered for the lower classes.
            if (mo.ClassType <= 5)
            {
                Web.OrderControl.Helper.GoToManager(orderid);//跳转去管理odrder
                return;
            }
            th.Put("ClassType", mo.ClassType);
            System.Data.DataRowCollection drcoll = null;
            // Enum.Parse on the number's string converts by value, so a number with no named
            // member still parses and then matches no case below.
            ClassType er = (ClassType)Enum.Parse(typeof(ClassType), mo.ClassType.ToString());
            switch (er)
            {

                // Every case follows the same pattern: query its own user table with Id equal to
                // the order's ControlId, and send a 404 when no row comes back.
                case ClassType.DRADEREX_Load:
                    drcoll = new BLL.IDC_RentUser().GetList("", -1, "Id=" + mo.ControlId, "").Tables[0].Rows;
                    if (drcoll.Count <= 0)
                    {
                        Fast.ShowHttpError(404);
                    }
                    break;
                case ClassType.IDC_TTSLoad:
                    drcoll = new BLL.IDC_TTSUser().GetList("", -1, "Id=" + mo.ControlId, "").Tables[0].Rows;
                    if (drcoll.Count <= 0)
                    {
                        Fast.ShowHttpError(404);
                    }
                    break;
                case ClassType.DRADEREX_Load_VPS:
                    drcoll = new BLL.IDC_VPSUser().GetList("", -1, "Id=" + mo.ControlId, "").Tables[0].Rows;
                    if (drcoll.Count <= 0)
                    {
                        Fast.ShowHttpError(404);
                    }
                    break;
                case ClassType.PriceCC:
                    drcoll = new BLL.ShopUser().GetList("", -1, "Id=" + mo.ControlId, "").Tables[0].Rows;
                    if (drcoll.Count <= 0)
                    {
                        Fast.ShowHttpError(404);
                    }
                    break;
            }
            // Only the first row is passed to the template as model.
            th.Put("model", drcoll[0]);
            // The template path holds the class number, e.g. ClassType 7 gives P/pro7.html.
            th.Display("P/pro" + mo.ClassType + ".html");
        }
    }
}
