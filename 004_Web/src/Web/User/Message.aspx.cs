/*
 * Serves the logged-in member's messages, choosing one of three actions from the act parameter:
 * read one message, delete one, or list them in pages of 20. All three actions share one message
 * BLL and filter every query by the member's id, so they touch only that member's rows. Reading
 * and listing render the same template, which tells the views apart by the act value stored in
 * Page_Load.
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
    public partial class Message : MemberInfo
    {
        /// <summary>
        /// The three actions share this instance, which is created once per page object in the
        /// constructor.
        /// </summary>
        BLL.Message bm = null;

        public Message()
        {
            bm = new BLL.Message();
        }

        /// <summary>
        /// 分页方式
        /// </summary>
        void Default()
        {
            int size = 20; //每页显示多少条
            
            string sqlCount = "MemberId=" + UserId + "";
            // The count uses the same where text as the list, so the pager totals match the rows
            // shown.
            int records = bm.GetRecordCount(sqlCount);
            // The two values from GetPagerIndex are passed unchanged as the page bounds to
            // GetListByPage.
            int[] ary_pager = Fast.GetPagerIndex(records, size, "page");
            DataRowCollection list = bm.GetListByPage(
                sqlCount, "ID",
                ary_pager[0], ary_pager[1]
                ).Tables[0].Rows;
            th.Put("List", list);

            th.Put("pagerString", Fast.GetPagerString("./message", records, size, "page", null));
            th.Display("Site/User/member_message.html");
        }

        /// <summary>
        /// 显示内容
        /// </summary>
        void Read()
        {
            int id = GetRequest.GetInt32("id", Method.FormAndQueryString, 0);
            // Requiring both the id and the member's own id means another member's message id
            // finds nothing and produces a 404.
            Model.Message m = bm.GetModel("id=" + id + " and MemberId=" + BASE_Member["id"]); //固定查找条件比较安全
            if (m == null) { Fast.ShowHttpError(404); }
            // The message is marked read and saved before it is shown.
            m.IsRead = true;
            bm.Update(m);
            th.Put("Message", m);
            th.Display("Site/User/member_message.html");
        }

        void Del()
        {
            int id = GetRequest.GetInt32("id", Method.FormAndQueryString, 0);

            // The return value of Delete is ignored, so the success message appears however many
            // rows matched.
            bm.Delete("id=" + id + " and MemberId=" + BASE_Member["id"]); //固定查找条件比较安全
            Fast.ShowMsg(Lang.系统提示, Lang.操作成功, "./message");
        }  

        protected void Page_Load(object sender, EventArgs e)
        {
            // act is also stored for the template so that member_message.html can tell the list
            // view from the single-message view.
            string act = GetRequest.GetString("act", Method.FormAndQueryString, "");
            th.Put("act", act);

            switch (act)
            {
                case "read": Read(); break;
                case "del": Del(); break;
                default: Default(); break;
            }
        }
    }
}
