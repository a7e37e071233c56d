/*
 * Shows the control panel page for a logged-in FTP host user and handles the login form posted to
 * it. A POST is checked against the HostUser table, where the stored password is decrypted and
 * compared with the submitted one; a match stores the user name in a cookie. Every request then
 * reads that cookie through GetLoginUser, loads the user's newest HostUser row, and uses its
 * ServerId to ask the host's server for the disk total. An optional "syncFiles" query action first
 * asks the server to resync the file list. The row and the disk figure are rendered through the
 * ftp.htm template.
 */
namespace Web.manage.host
{
    using CommonLib;
    using System;
    using System.Data;
    using Web.Lib;

    #region 
    public class _default : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        #region 页面加载执行的方法
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a POST is treated as a login attempt; a GET goes straight on to reading the
            // user from the cookie.
            if (Request.HttpMethod.ToLower() == "post")
            {
                string UserName = GetRequest.GetString("UserName", Method.FormOrQueryString, "");
                string Password = GetRequest.GetString("Password", Method.FormOrQueryString, "");
                if (!CommonLib.Helper.CheckRegex(UserName, ParameterRegex.UserName))
                    Fast.ShowMsg("登录失败", "FtpUser只能由数字、26个英文字母或者下划线组成的字符串", "");
                if (string.IsNullOrEmpty(Password))
                    Fast.ShowMsg("登录失败", "请输入登录密码！", "");
                {
                    BLL.HostUser bll = new BLL.HostUser();
                    // Single quotes in the name are doubled so they stay inside the SQL literal,
                    // e.g. a'b becomes a''b.
                    var dr = bll.GetList("*", -1, "FtpUser='" + UserName.Replace("'", "''") + "' ", "ID DESC").Tables[0].Rows;
                    if (dr.Count <= 0)
                        Fast.ShowMsg("登录失败", "抱歉，你没有权限登录！", "");
                    // The stored FtpPass is encrypted, so it is decrypted and then compared
                    // exactly with the typed password.
                    if (CommonLib.Helper.DecryptDES((string)dr[0]["FtpPass"]) != Password)
                        Fast.ShowMsg("登录失败", "抱歉，密码错误请检查！", "");
                    Lib.CookiesHelper.SetCookies(Lib.CookiesType.Control_FtpUser.ToString(), UserName, null, Request.Url.Host);
                }
            }
            // The path is lowercased and the page's own path is replaced with "/", which leaves
            // the prefix in front of it: "/manage/host/default.aspx" gives "/", and
            // "/app/manage/host/default.aspx" gives "/app/".
            string user = Lib.Fast.GetLoginUser(Lib.CookiesType.Control_FtpUser.ToString(), Request.Path.ToLower().Replace("/manage/host/default.aspx", "/"));

            DataRowCollection hostRows;
            {
                BLL.HostUser bll = new BLL.HostUser();
                // Rows are sorted by ID DESC, so hostRows[0] is the newest record for this user.
                hostRows = bll.GetList("*", -1, "FtpUser='" + user.Replace("'", "''") + "' ", "ID DESC").Tables[0].Rows;
            }

            string Action = GetRequest.GetString("action", Method.Query, "");

            ReturnModel model;
            if (Action == "syncFiles")
            {
                // The payload is the user name, the split string, and "1".
                model = Lib.Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.同步文件列表, user + CommonLib.ConfigKeys.ACTION_API_SplitStr + "1", (CommonLib.ToObj.GetInt32(hostRows[0]["ServerId"].ToString())));
                if (!model.ReturnState) Fast.ShowMsg("同步服务器文件列表错误", "同步服务器文件列表失败！", "");
                Fast.ShowMsg("同步服务器文件列表错误", "同步服务器文件列表成功！", "");
            }
            ReturnModel diskSum;
            diskSum = Lib.Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.GetDiskSum, user + CommonLib.ConfigKeys.ACTION_API_SplitStr, CommonLib.ToObj.GetInt32(hostRows[0]["ServerId"].ToString()));
            th.Put("Model", hostRows[0]);
            // BackInfo is divided by 1024 twice and rounded to two decimals, e.g. 5242880 gives 5.
            th.Put("DiskSum", Math.Round(CommonLib.ToObj.GetDecimal((diskSum.BackInfo).ToString()) / 1024 / 1024, 2).ToString());
            th.Display("ftp.htm");
        }
        #endregion
    }
    #endregion
}
