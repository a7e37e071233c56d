/*
 * Logs the SQL user out by clearing the SQL-user cookie for the request host, then shows a success
 * message that redirects to the path with "action=logout" removed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Web.Lib;

namespace Web.manage.sql
{
    public class logout : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            CookiesHelper.ClearCookies(CookiesType.Control_SQLUser.ToString(), Request.Url.Host);

            Fast.ShowMsg(Web.Lib.Help.Decode("5oiQ5Yqf"), WebErr.退出成功.ToString(), Request.Path.Replace("action=logout", ""));
        }
    }
}
