/*
 * Logs a MySQL user into the panel and shows the size of their database. A POST checks the
 * username pattern and compares the password with the DES-decrypted LoginPass, then stores the
 * username in the Contrl_MySQLUser cookie. After that, every request gets the login from the
 * cookie and loads the matching MySQLUser row. DefaultAct asks the server agent for the database
 * size, and the page renders default.htm.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommonLib;
using Web.Lib;
using System.Security.Cryptography;
using System.Text;
using CommonLib.Enums;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;
namespace Web.manage.MySQL {
    public class _default : PageBase {
        /// <summary>
        /// Shared by Page_Load and DefaultAct for all MySQLUser lookups on this page.
        /// </summary>
        protected BLL.MySQLUser bhu = new BLL.MySQLUser();
        protected HtmlForm form1;
        /// <summary>
        /// Builds one argument string joined with "|-s|": admin name, port, decrypted admin
        /// password, data path and the row's DBName. It sends that with ActionMySQL.GetSize to the
        /// server given by the row's ServerId.
        /// </summary>
        protected void DefaultAct(DataRowCollection SQLUser) {
            ActionClass act = ActionClass.MySQL;
            object oact = ActionMySQL.GetSize;
            Model.Servers server = new BLL.Servers().GetModel((int)SQLUser[0]["ServerId"]);
            var returnmodel = (Fast.SendMsg(act, oact, server.Server_MySQLAdmin + "|-s|" + server.Server_MySQLPort + "|-s|" + Helper.DecryptDES(server.Server_MySQLPwd) + "|-s|" + server.Server_MySQLDataPath + "|-s|" + SQLUser[0]["DBName"], (int)SQLUser[0]["ServerId"]));
            // BackInfo is parsed as a decimal, with 0 when parsing fails, and rounded to two
            // places: "12.3456" becomes "12.35".
            th.Put("dbsz", Math.Round(ToObj.GetDecimal(returnmodel.BackInfo.ToString(), 0), 2).ToString());
        }
        protected void Page_Load(object sender, EventArgs e) {
            if (Request.HttpMethod.ToLower() == "post") {
                string username = GetRequest.GetString("username", Method.POST, "");
                string pwd1 = GetRequest.GetString("pwd1", Method.POST, "");
                if (!Helper.CheckRegex(username, RegexString.Regex_EnUserName)) {
                    Fast.ShowMsg("0", WebErr.UserNameErr.ToString(), "");
                }
                if (string.IsNullOrEmpty(pwd1)) {
                    Fast.ShowMsg("0", WebErr.PwdEmpty.ToString(), "");
                }
                // Single quotes are doubled before the username goes into the LoginName filter.
                DataRowCollection tempa = bhu.GetList("LoginName='" + (username ?? "").Replace("'", "''") + "'").Tables[0].Rows;
                if (tempa.Count <= 0) {
                    Fast.ShowMsg("0", WebErr.UserNotExist.ToString(), "");
                }
                // The stored password is decrypted and compared with the submitted plaintext.
                if (Helper.DecryptDES((string)tempa[0]["LoginPass"]) != pwd1) {
                    Fast.ShowMsg("0", WebErr.PwdErr.ToString(), "");
                }
                CookiesHelper.SetCookies(CookiesType.Contrl_MySQLUser.ToString(), username, null, Request.Url.Host);
            }
            // Runs for GET and POST alike, so the row is loaded from the cookie login on every
            // request.
            string ManageFile = Fast.GetLoginUser(CookiesType.Contrl_MySQLUser.ToString(), Request.Path.ToLower().Replace("/mysql/default.aspx", "default.aspx"));
            DataRowCollection MySQLUser = bhu.GetList("*", -1, "LoginName='" + (ManageFile ?? "").Replace("'", "''") + "'", "").Tables[0].Rows;
            DefaultAct(MySQLUser);
            th.Put("MySQLUser", MySQLUser[0]);
            th.Display("../MySQL/default.htm");
        }
    }
}
