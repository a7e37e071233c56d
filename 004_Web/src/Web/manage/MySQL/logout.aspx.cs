/*
 * Ends a MySQL panel session: it clears the Contrl_MySQLUser cookie for the current host and shows
 * a success message. Unlike the other pages, it derives from Page rather than PageBase.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommonLib;
using Web.Lib;
using System.Security.Cryptography;
using CommonLib.Enums;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;
namespace Web.manage.MySQL {
    public class logout : System.Web.UI.Page {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e) {
            CookiesHelper.ClearCookies(CookiesType.Contrl_MySQLUser.ToString(), Request.Url.Host);
            // The redirect removes "mysql/logout.aspx" while ignoring case:
            // "/manage/MySQL/logout.aspx" becomes "/manage/".
            Fast.ShowMsg("1", WebErr.退出成功.ToString(), Regex.Replace(Request.Path, "mysql/logout\\.aspx", "", RegexOptions.IgnoreCase));
        }
    }
}
