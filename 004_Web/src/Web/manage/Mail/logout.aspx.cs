/*
 * Clears the mail-domain cookie and shows a success message whose target is the request path with
 * "/manage/mail/logout.aspx" removed, matched case-insensitively.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Web.Lib;

namespace Web.manage.Mail
{
    public partial class logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            CookiesHelper.ClearCookies(CookiesType.Control_MailDomain.ToString(), Request.Url.Host);
            Fast.ShowMsg("Success", WebErr.退出成功.ToString(), Regex.Replace(Request.Path, Regex.Escape("/manage/mail/logout.aspx"), "", RegexOptions.IgnoreCase));
        }
    }
}
