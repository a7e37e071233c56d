/*
 * Logs the host user out by clearing the FTP-user control cookie for the request's host, then
 * shows a message that links back to this folder's default page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using Web.Lib;
using System.IO;
using Newtonsoft.Json;
using Model;
using BLL;
using CommonLib.Enums;

namespace Web.manage.host
{
    public partial class logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            CookiesHelper.ClearCookies(CookiesType.Control_FtpUser.ToString(), Request.Url.Host);
            Fast.ShowMsg("退出成功", WebErr.退出成功.ToString(), Request.Path.Replace("logout.aspx",""));
        }
    }
}
