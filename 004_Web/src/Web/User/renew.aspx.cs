/*
 * Shows a page of the signed-in member's renewal orders. A where-clause string starts from Msg9
 * and the member's UserId, and the optional lpid, starttime and endtime query values each add a
 * condition. The same string feeds both the record count and the paged list query. The filter
 * values are also passed back to the template.
 */
namespace Web.User
{
    using BLL;
    using CommonLib;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Web.Lib;
    using static Web.User.HiddenMsg;

    public class renew : MemberInfo
    {
        protected HtmlForm form1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            OrderRenew renew = new OrderRenew();
            string str = Msg9 + this.UserId;
            int int32 = GetRequest.GetInt32("lpid", Method.Get, 0);
            this.th.Put("lpid", int32);
            // 2012-07-07 serves as the "no date given" default; a date equal to it adds no
            // condition, so that exact day cannot be used as a filter.
            DateTime time = GetRequest.GetDateTime("starttime", Method.Get, DateTime.Parse("2012-07-07"));
            this.th.Put("starttime", time);
            DateTime time2 = GetRequest.GetDateTime("endtime", Method.Get, DateTime.Parse("2012-07-07"));
            this.th.Put("endtime", time2);
            if (int32 != 0)
            {
                str = str + Msg10 + int32;
            }
            if (time != DateTime.Parse("2012-07-07"))
            {
                // The date is written as yyyy-MM-dd and closed with a single quote after the Msg11
                // text.
                str = str + Msg11 + time.ToString("yyyy-MM-dd") + "'";
            }
            if (time2 != DateTime.Parse("2012-07-07"))
            {
                str = str + Msg12 + time2.ToString("yyyy-MM-dd") + "'";
            }
            int pageSize = 20;
            int recordCount = renew.GetRecordCount(Msg19, str);
            // The total count and page size of 20 give the row bounds pagerIndex[0] and
            // pagerIndex[1] for the list query.
            int[] pagerIndex = Fast.GetPagerIndex(recordCount, pageSize, MsgPage);
            this.th.Put("orderList", renew.GetListByPage(Msg19, str, Msg13, pagerIndex[0], pagerIndex[1]));
            // The pager's link base is built from Msg131 plus lpid; the date filters are not added
            // to it.
            this.th.Put("pager", Fast.GetPagerString(Msg131 + int32, recordCount, pageSize, MsgPage, Msg132));
            this.th.Display(Msg20);
        }
    }
}
