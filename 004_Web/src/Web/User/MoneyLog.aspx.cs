/*
 * Lists the current user's money-log entries in pages of 20, newest AddTime first. Optional
 * filters for money type and a date range are added to a where clause that always starts with the
 * user's id. The same clause drives both the record count and the page query, and the chosen
 * filters are stored for the template.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CommonLib;
using Web.Lib;

namespace Web.User
{
    public partial class MoneyLog : MemberInfo
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.MoneyLog bll = new BLL.MoneyLog();

            string where = "UserID=" + UserId + "";
            // A logtype of 0 means no type filter.
            int logType = GetRequest.GetInt32("logtype", Method.FormPostOrUrlGet, 0);
            th.Put("logtype", logType);
            // 1900-1-1 serves as the "no bound" value and is compared against again below to
            // decide whether to add each date condition.
            DateTime day1 = GetRequest.GetDateTime("day1", Method.FormPostOrUrlGet, DateTime.Parse("1900-1-1"));
            th.Put("day1", day1);
            DateTime day2 = GetRequest.GetDateTime("day2", Method.FormPostOrUrlGet, DateTime.Parse("1900-1-1"));
            th.Put("day2", day2);
            if (logType != 0)
            {
                where += " AND MoneyType = " + logType;
            }
            if (day1 != DateTime.Parse("1900-1-1"))
            {
                where = where + " AND AddTime >= '" + day1.ToString("yyyy-MM-dd") + "'";
            }

            if (day2 != DateTime.Parse("1900-1-1"))
            {
                where = where + " AND AddTime <= '" + day2.ToString("yyyy-MM-dd") + "'";
            }
            int size = 20; //每页显示多少条
            int records = bll.GetRecordCount(where);
            int[] ary_pager = Fast.GetPagerIndex(records, size, "page");
            th.Put("list", bll.GetListByPage(where, "AddTime desc", ary_pager[0], ary_pager[1]));
            // Page links carry only logtype, so moving between pages drops any day1 and day2
            // filter.
            th.Put("pagerString", Fast.GetPagerString("?logtype=" + logType + "", records, size, "page", null));
            th.Display("Site/User/member_moneylog.html");
        }
    }
}
