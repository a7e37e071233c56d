/*
 * Acts as the admin-area master page. It refuses a fixed set of finance, system and promo-agent
 * pages to every agent except id 1, then resolves the logged-in admin's name from the admin
 * cookie.
 */
using System;
using System.Web.UI;
using Web.Lib;

namespace Web.AdminManager
{
    public partial class Global : System.Web.UI.MasterPage
    {
        protected string LoginUserName = "";
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lowercasing the path makes the substring checks case-insensitive, and a path that
            // contains any listed fragment anywhere will match.
            string RequestURL = this.Request.Path.ToLower();
            if(RequestURL.Contains("/finance/index.aspx")||
                RequestURL.Contains("/system/adcontrol.aspx")||
                RequestURL.Contains("/finance/autnew.aspx")||
                RequestURL.Contains("/system/ensure.aspx")||
                RequestURL.Contains("/finance/deposit.aspx")||
                RequestURL.Contains("/finance/depositcard.aspx")||
                RequestURL.Contains("/finance/show.aspx")||
                RequestURL.Contains("/finance/seeinfo.aspx") ||
                RequestURL.Contains("/finance/requestwpq.aspx")||
                RequestURL.Contains("/finance/basebills.aspx")||
                RequestURL.Contains("/promoagent/adgood_set.aspx")              
                )
            {
                if(AgentUserId != 1 )
                {
                    // Agents other than id 1 get an HTTP 404 from Fast.ShowHttpError instead of
                    // these pages.
                    Fast.ShowHttpError(404);
                }
            }
            // GetLoginUser receives the admin cookie name and this folder's default.aspx path.
            LoginUserName = Fast.GetLoginUser(CookiesType.Admin_User.ToString(), Fast.GetUrlFloder() + "/default.aspx");
        }
    }
}
