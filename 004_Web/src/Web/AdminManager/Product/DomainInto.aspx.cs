/*
 * Admin page that either lists domain transfer-in records or shows and edits one, chosen by the
 * Action query value. Page_Load sends "Info" to Info and every other value to DefaultAction. Each
 * turns on its own panel and fills a DataRowCollection that the markup reads. Both build a raw SQL
 * where-clause and, unless the agent user id is 1, add a UserId IN(...) filter from the agent's
 * child ids. A POST to Info saves the new state and remark, runs a refund cleanup for state 5,
 * then emails the member.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib.Enums;
using System.Data;
using CommonLib;
using System.Web.UI.HtmlControls;
using Web.Lib;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
namespace Web.AdminManager.Product
{
    public partial class DomainInto : PageBase
    {
        protected DataRowCollection intoList;
        protected DataRowCollection IntoDomain;
        BLL.DomainInto bdi = new BLL.DomainInto();
        /// <summary>
        /// Missing Action yields "", which Page_Load sends to the list view.
        /// </summary>
        string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, "");
        int AgentUserId = BLL.SysApplication.AgentUser();
        /// <summary>
        /// Recomputed on every read; any character other than a digit or comma is removed, so "3,
        /// 7" becomes "3,7" before being placed inside IN(...).
        /// </summary>
        string AgentIds { get { return SafeIdList(Lib.Fast.GetUserChildIds(AgentUserId)); } }
        private static string SafeIdList(string value)
        {
            return value == null ? null : Regex.Replace(value, "[^0-9,]", "");
        }
        /// <summary>
        /// Doubles each single quote, so a'b becomes a''b and stays one value inside a quoted SQL
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        private void DefaultAction()
        {
            UI_List.Visible = true;
            string sql = "[IntoState] <> 8";
            if (AgentUserId != 1) sql += " And UserId in(" + AgentIds + ")";
            int PageSize = 20;
            int RecordCount = bdi.GetRecordCount(sql);
            // Reads the "Page" query value and returns two bounds that are passed straight to
            // GetListByPage.
            int[] _rst = Web.Lib.Fast.GetPagerIndex(RecordCount, PageSize, "Page");
            intoList = bdi.GetListByPage("", sql, "id desc", _rst[0], _rst[1]).Tables[0].Rows;
            this.Pager.InnerHtml = Fast.GetPagerString("*", RecordCount, PageSize, "Page", "id");
        }
        private void Info()
        {
            UI_Edit.Visible = true;

            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            string sql = "id=" + id;
            if (AgentUserId != 1) sql += " And UserId in(" + AgentIds + ")";
            if (Request.HttpMethod.ToLower() == "post")
            {
                Model.DomainInto model = bdi.GetModel(sql);
                model.IntoState = CommonLib.GetRequest.GetInt32("IntoState", CommonLib.Method.Post, 0);
                model.Remark = CommonLib.GetRequest.GetString("Remark", CommonLib.Method.Post, "");
                model.LastTime = DateTime.Now;
                // Element 0 is matched against the Domain column and element 1 against DomainRoot.
                string[] _Domain = Web.API.Domain.DomainHelper.GetDomainAndRoot(model.DomainName);
                if (model.IntoState == 5)//退款归还转入域名
                {
                    BLL.DomainUser bduser = new BLL.DomainUser();
                    Model.DomainUser domain_user_model = bduser.GetModel("Domain='" + SqlText(_Domain[0]) + "' And DomainRoot='" + SqlText(_Domain[1]) + "'");
                    BLL.Order bordert = new BLL.Order();
                    // The order is found by the Domain class type plus ControlId equal to the
                    // domain-user row id.
                    Model.Order order_model = bordert.GetModel("[ClassType]=" + (int)ClassType.Domain + " And ControlId=" + domain_user_model.id);
                    BLL.OrderRenew bobe = new BLL.OrderRenew();
                    Model.OrderRenew me = bobe.GetModel("OrderSN='" + order_model.SN + "'");
                    // Money is taken back first, using the renewal SN; only then are the
                    // domain-user, order and renewal rows deleted by the ids already loaded.
                    Lib.DomainPriceHelper.TakeBackReNewMoney(model.DomainName, domain_user_model.DomainType, 1, model.UserId, model.APIType, me.SN);
                    bduser.Delete(domain_user_model.id);
                    bordert.Delete(order_model.id);
                    bobe.Delete(me.id);
                }
                bdi.Update(model);

                BLL.Setting bset = new BLL.Setting();
                // Only settings rows for the current agent are handed to SendMail.
                DataRowCollection drcSet = bset.GetList("[AgentUserId]=" + AgentUserId).Tables[0].Rows;
                // Enum.Parse on the numeric string yields the member with that value, or the bare
                // number if none is defined.
                string MailConent = "您购买的" + model.DomainName + "转入域名，转入状态更新为【" + Enum.Parse(typeof(CommonLib.Enums.DomainIntoState), model.IntoState.ToString()) + "】";
                BLL.Member bmem = new BLL.Member();
                Model.Member mmem = bmem.GetModel(model.UserId);
                Fast.SendMail(drcSet, "转入域名通知", MailConent, mmem.Email);
                Fast.ShowMsg("提示信息", "转入状态修改成功！", Request.Path);
                
            }
            // Loads the edit panel's rows with the same agent-restricted filter used for the
            // update.
            IntoDomain = bdi.GetList("*", -1, sql, "id desc").Tables[0].Rows;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            switch (this.Action)
            {
                case "Info":
                    Info();
                    break;
                default:
                    DefaultAction();
                    break;
            }
        }
    }
}
