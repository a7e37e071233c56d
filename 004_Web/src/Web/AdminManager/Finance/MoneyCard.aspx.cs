/*
 * Manages the current agent's prepaid money cards and switches on the action value from the query
 * string. "gadd" shows the edit panel and, on POST, inserts a batch of cards. "info" loads one
 * card for the info panel, and "del" deletes one card. Each of these returns before the list is
 * built. Any other action shows a filtered, paged list rendered into ShowList, and every condition
 * the page builds includes AgentUserId.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using CommonLib;
using BLL;
using Model;


namespace Web.AdminManager.Finance
{
    public partial class MoneyCard : PageBase
    {
        private BLL.MoneyCard bmc = new BLL.MoneyCard();
        protected Model.MoneyCard mmc = new Model.MoneyCard();
        protected string ShowList = "";
        /// <summary>
        /// Field initializers read the request when the page object is created, before Page_Load
        /// runs.
        /// </summary>
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        protected string sKey = GetRequest.GetString("sKey", Method.All, "");
        protected int stype = GetRequest.GetInt32("stype", Method.All, 0);
        protected decimal sCardMoney = GetRequest.GetDecimal("CardMoney", Method.All, 0);
        protected int sstate = GetRequest.GetInt32("sstate", Method.All, 0);
        protected int AgentUserId = SysApplication.AgentUser(); 
        protected void Page_Load(object sender, EventArgs e)
        {

            int Id = GetRequest.GetInt32("Id", Method.Get, 0);
            switch (Action)
            {
                case "gadd":
                    ui_Edit.Visible = true;
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        decimal CardMoney = GetRequest.GetDecimal("CardMoney", Method.Post, 0);
                        int CardNum = GetRequest.GetInt32("CardNum", Method.Post, 0);
                        // If no ExpireTime is posted, the cards expire at the start of today.
                        DateTime ExpireTime = GetRequest.GetDateTime("ExpireTime", Method.Post, DateTime.Now.Date);
                        // CardNum cards with the same amount and expiry are inserted one at a
                        // time, each with its own number from getGUID(16). A CardNum of zero or
                        // less inserts nothing but still shows the success message.
                        for (int i = 0; i < CardNum; i++)
                        {
                            mmc = new Model.MoneyCard();
                            mmc.AddTime = DateTime.Now.Date;
                            mmc.CardMoney = CardMoney;
                            mmc.CardNO = CommonLib.Helper.getGUID(16);
                            mmc.ExpireTime = ExpireTime;
                            mmc.IsUsed = false;
                            // UsedTime is set to today even though IsUsed is false, so whether a
                            // card is used is told by the flag, not by this time.
                            mmc.UsedTime = DateTime.Now.Date;
                            mmc.UserName = "";

                            mmc.AgentUserId = AgentUserId;
                            bmc.Add(mmc);
                        }
                        Web.Lib.Fast.ShowMsg("操作成功", "操作成功", Request.Path);
                    }

                    return;
                case "info":
                    ui_Info.Visible = true;
                    // Both the id and AgentUserId go into the condition, so an id that belongs to
                    // another agent matches no row. The same holds for delete.
                    mmc = bmc.GetModel(" id=" + Id + " and AgentUserId=" + AgentUserId + "");
                    return;
                case "del":
                    bmc.Delete(" id=" + Id + " and AgentUserId=" + AgentUserId + "");
                    Web.Lib.Fast.ShowMsg("操作成功", "删除成功", Request.Path);
                    return;
            }
            //搜索连接
            string sWhere = " 1=1 and AgentUserId=" + AgentUserId;
            if (stype > 0 && !string.IsNullOrEmpty(sKey))
            {
                // stype 1 searches card numbers and any other positive stype searches ids, both as
                // substring matches. For example, sKey 12 finds id 112 and id 1205.
                sWhere += " and " + (stype == 1 ? " CardNO" : "id") + " like '%" + sKey.Replace("'", "''") + "%'";
            }
            if (sCardMoney > 0)
            {
                // The amount filter is strictly greater, so CardMoney 50 leaves out cards worth
                // exactly 50.
                sWhere += " and CardMoney>" + sCardMoney+"";
            }
            if (sstate > 0)
            {
                if (sstate == 1)
                {
                    sWhere += " and IsUsed=1";
                }
                if (sstate == 2)
                {
                    sWhere += " and IsUsed=0";
                }
                // sstate 3 keeps cards that expire after today's midnight. Values outside 1 to 3
                // add no state filter.
                if (sstate == 3)
                {
                    sWhere += " and ExpireTime>'" + DateTime.Now.Date + "' ";
                }
            }
            ui_List.Visible = true;
            //加载列表:
            int pagerSize = 20;
            int totalRecords = bmc.GetRecordCount(sWhere);
            int[] pagerIndex = Web.Lib.Fast.GetPagerIndex(totalRecords, pagerSize, "id");
            // The pager links repeat every filter so that paging keeps the search, and only sKey
            // is URL-encoded because it is free text.
            Pager.InnerHtml = Web.Lib.Fast.GetPagerString("MoneyCard.aspx?sKey=" + Server.UrlEncode(sKey) + "&stype=" + stype + "&CardMoney=" + sCardMoney + "&sstate=" + sstate, totalRecords, pagerSize, "id", SysConstant.OrderBy);
            var list = bmc.GetModelListByPage(sWhere, SysConstant.GetColumn, pagerIndex[0], pagerIndex[1]);
            foreach (var item in list)
            {
                ShowList += "<li class=\"listLi\">";
                ShowList += "<a>" + HttpUtility.HtmlEncode(item.CardNO) + "</a>";
                ShowList += "<a>" + Math.Round(item.CardMoney, 2) + "</a>";
                // Expiry is checked before use, so a card that is both expired and used shows as
                // expired.
                ShowList += "<a>" + (item.ExpireTime < DateTime.Now ? "已过期" : (item.IsUsed) ? "已使用" : "未使用") + "</a>";
                // The delete button keeps its target in a url attribute for client-side script,
                // and the second link reopens this page in info mode.
                ShowList += "<a><span class=\"show_btn DeleteWpq\" url=\"MoneyCard.aspx?action=del&id=" + item.id + "\">删除</span><a href=\"?action=info&id=" + item.id + "\">查看使用情况</a></a>";
                ShowList += "</li>";
            }
        }
    }
}
