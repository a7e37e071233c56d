/*
 * Base page for signed-in members. Construction gets the login name through Fast.GetLoginUser with
 * the user-name cookie key and the configured DES key. It then counts the member's unread visible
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
                        CommonLib.Config.DESKey);

            //保存登陆用户信息到上下文，注意此操作必选在Page_Init之前保存
            BLL.Message messageBll = new BLL.Message();
            // Counts messages whose UserISRead equals this member's id and whose UserIsShow is 1.
            // BASE_Member must already hold a UserId, since it is spliced into the filter text.
            int NoReadCount = messageBll.GetRecordCount("UserISRead=" + BASE_Member["UserId"] + " and UserIsShow=1");
            th.Put("BASE_HelpCount", NoReadCount);//未读站内消息
            th.Put("BASE_Member", BASE_Member);
            this.UserId = Convert.ToInt32(BASE_Member["UserId"]);


        }

    }
}
