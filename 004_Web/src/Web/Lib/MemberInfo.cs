/*
 * Base page for signed-in members. Construction gets the login name through Fast.GetLoginUser with
 * the user-name cookie key and the member login page. It then counts the member's unread
 * messages and puts that count and the member row into th.
 */
using System;

namespace Web.Lib
{
    public class MemberInfo : PageBase
    {

        protected string LoginUser;
        protected int UserId;

        protected MemberInfo()
        {
            LoginUser = Fast.GetLoginUser(CookiesType.User_UserName.ToString(),
                        "/User/Login.aspx");
            if (string.IsNullOrEmpty(LoginUser)) return;//已转向登录页(Mono下Response.End在构造函数中不中止)

            //保存登陆用户信息到上下文，注意此操作必选在Page_Init之前保存
            BLL.Message messageBll = new BLL.Message();
            // Counts the unread messages of this member.
            int NoReadCount = messageBll.GetRecordCount("MemberId=" + BASE_Member["id"] + " and IsRead=0");
            th.Put("BASE_HelpCount", NoReadCount);//未读站内消息
            th.Put("BASE_Member", BASE_Member);
            this.UserId = Convert.ToInt32(BASE_Member["id"]);


        }

    }
}
