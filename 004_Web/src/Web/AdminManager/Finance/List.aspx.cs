/*
 * Lists money-log entries of business type 3 for the current agent, narrowed by an optional user
 * name, money direction and date range taken from the request. Page_Load builds a SQL where-clause
 * from those filters and counts the matching rows in tb_MoneyLog. It then asks Web.Lib.Fast for
 * the page bounds and the pager HTML, fetches one page and renders each row as an li into tList
 * for the markup.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommonLib;

namespace Web.AdminManager.Finance
{
    public partial class List : PageBase
    {
        protected string tList = "";
        protected string PageString = "";
        protected string sUserName="";
        protected int sType = 0;
        /// <summary>
        /// The minimum-date constant means that no date was given, and the checks below compare
        /// against the same parsed value to decide whether to filter.
        /// </summary>
        protected DateTime StartTime = DateTime.Parse(SysConstant.MinDateTime.ToString());
        protected DateTime EndTime = DateTime.Parse(SysConstant.MinDateTime.ToString());
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.MoneyLog bnl = new BLL.MoneyLog();
            string SqlWhere = "  1=1 and bllType=3 and AgentUserId=" + BLL.SysApplication.AgentUser();
            string RequestURL = "";
            
            sUserName = GetRequest.GetString("UserName", Method.All, "");
            sType = GetRequest.GetInt32("sType", Method.All, 0);
            StartTime = (DateTime)GetRequest.GetDateTime("StartTime", Method.All, DateTime.Parse(SysConstant.MinDateTime.ToString()));
            EndTime = (DateTime)GetRequest.GetDateTime("EndTime", Method.All, DateTime.Parse(SysConstant.MinDateTime.ToString()));
            if (!string.IsNullOrEmpty(sUserName))
            {
                // Single quotes are doubled so the name stays inside the SQL string literal. For
                // example, O'Neil becomes 'O''Neil'.
                SqlWhere +=" and UserName='"+ sUserName.Replace("'", "''") + "'";
            }
            // sType 1 keeps rows with RMoney above zero and 2 keeps rows with BMoney above zero.
            // Any other value adds no money filter.
            if (sType == 1)
            {
                SqlWhere += " and RMoney>0";
            }
            if (sType == 2)
            {
                SqlWhere += " and BMoney>0";
            }
            if (StartTime != DateTime.Parse(SysConstant.MinDateTime.ToString()))
            {
                SqlWhere += " and AddTime>'"+StartTime+"'";
            }
            if (EndTime != DateTime.Parse(SysConstant.MinDateTime.ToString()))
            {
                SqlWhere += " and AddTime<'" + EndTime + "'";
            }
            // The query string carries every filter into the pager links, so later pages keep the
            // same search. Dates are written as yyyy-MM-dd, which drops any time part, and unset
            // dates are written as the minimum date.
            RequestURL = RequestURL + "?UserName=" + sUserName+ "&sType="+sType+"&StartTime="+StartTime.ToString("yyyy-MM-dd")+"&EndTime="+EndTime.ToString("yyyy-MM-dd");

            RequestURL =Web.Lib.Fast.UrlToUrlEnCode( RequestURL);
            //加载列表:
            int pagerSize = 20;
            int totalRecords = bnl.GetRecordCount("tb_MoneyLog", SqlWhere);
            int[] pagerIndex = Web.Lib.Fast.GetPagerIndex(totalRecords, pagerSize, "id");
            Pager.InnerHtml = Web.Lib.Fast.GetPagerString("List.aspx" + RequestURL, totalRecords, pagerSize, "id", SysConstant.OrderBy);
            DataSet ds = bnl.GetListByPage("tb_MoneyLog",  SqlWhere, SysConstant.GetColumn, pagerIndex[0], pagerIndex[1]);
            DataRowCollection drc = ds.Tables[0].Rows;
            foreach (DataRow row in drc)
            {
                tList = tList + "<li class=\"listLi\">";
                tList = tList + "<a href=Seeinfo.aspx?id=" + row["id"] + ">" + row["id"] + "</a>";
                // These casts unbox to decimal, so a null RMoney or BMoney value throws instead of
                // rendering.
                tList = tList + "<a >" + Math.Round((decimal)row["RMoney"], 2) + "</a>";
                tList = tList + "<a >" + Math.Round((decimal)row["BMoney"],2) + "</a>";
                tList = tList + "<a >" + row["bllType"]+ "</a>";
                // Only info is HTML-encoded. The other cells hold the id, amounts and the type
                // code.
                tList = tList + "<a >" + HttpUtility.HtmlEncode(Convert.ToString(row["info"]))  + "</a>";
                tList = tList + "</li>";
            }
        }
    }
}
