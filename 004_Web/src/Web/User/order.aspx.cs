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
    public partial class order : MemberInfo
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
            BLL.Order bll = new BLL.Order();

            string where = "UserID=" + UserId + "";
            // A value of 0 adds no condition, and any other value becomes an equality test on
            // column I.
            int tuiJian = GetRequest.GetInt32("tuiJian", Method.FormPostOrUrlGet, 0);
            th.Put("tuiJian", tuiJian);
            DateTime day1 = GetRequest.GetDateTime("day1", Method.FormPostOrUrlGet, DateTime.Parse("1900-1-1"));
            th.Put("day1", day1);
            DateTime day2 = GetRequest.GetDateTime("day2", Method.FormPostOrUrlGet, DateTime.Parse("1900-1-1"));
            th.Put("day2", day2);
            if (tuiJian != 0)
            {
                where += " AND I = " + tuiJian;
            }
            // 1900-1-1 marks a missing bound, so only dates that were actually supplied add a
            // condition.
            if (day1 != DateTime.Parse("1900-1-1"))
            {
                where = where + " AND BuyDate >= '" + day1.ToString("yyyy-MM-dd") + "'";
            }

            if (day2 != DateTime.Parse("1900-1-1"))
            {
                where = where + " AND BuyDate <= '" + day2.ToString("yyyy-MM-dd") + "'";
            }
            int size = 20; //每页显示多少条
            int records = bll.GetRecordCount(where);
            int[] ary_pager = Fast.GetPagerIndex(records, size, "page");
            th.Put("list", bll.GetListByPage(where, "BuyDate desc", ary_pager[0], ary_pager[1]));
            // Query-string keys are case-insensitive in ASP.NET, so tuijian reaches tuiJian. An
            // unset date is written as 1900-01-01, parses back to the same "no bound" value, and
            // so stays unset on later pages.
            th.Put("pagerString", Fast.GetPagerString("?tuijian=" + tuiJian + "&day1=" + day1.ToString("yyyy-MM-dd") + "&day2=" + day2.ToString("yyyy-MM-dd") + "", records, size, "page", null));
            th.Display("Site/User/member_Order.html");
            

        }
    }
}
