/*
 * Changes the logged-in MySQL user's password, first on the database server and then in the
 * panel's own record. Page_Load gets the login from the Contrl_MySQLUser cookie and loads the
 * matching row. A POST checks that the password is not empty and that both fields match. It then
 * sends the change to the server agent, stores the new password DES-encrypted and shows a success
 * message. Other requests render pwd.htm.
 */
using System;
using System.Data;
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
namespace Web.manage.MySQL {
    public class pwd : PageBase {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e) {
            string ManageFile = Fast.GetLoginUser(CookiesType.Contrl_MySQLUser.ToString(), Request.Path.ToLower().Replace("/mysql/pwd.aspx", "default.aspx"));
            BLL.MySQLUser bhu = new BLL.MySQLUser();
            DataRowCollection MySQLUser = bhu.GetList("*", -1, "LoginName='" + (ManageFile ?? "").Replace("'", "''") + "'", "").Tables[0].Rows;
            if (Request.HttpMethod.ToLower() == "post") {
                string pwd1 = GetRequest.GetString("pwd1", Method.POST, "");
                string pwd2 = GetRequest.GetString("pwd2", Method.POST, "");
                if (string.IsNullOrEmpty(pwd1)) {
                    Fast.ShowMsg("0", WebErr.PwdEmpty.ToString(), "");
                }
                if (pwd1 != pwd2) {
                    Fast.ShowMsg("0", WebErr.PwdNotSame.ToString(), "");
                }
                ActionClass act = ActionClass.MySQL;
                object oact = ActionMySQL.pwd;
                Model.Servers server = new BLL.Servers().GetModel((int)MySQLUser[0]["ServerId"]);
                // The argument string, joined with "|-s|", carries the admin name, port, decrypted
                // admin password, the user's LoginName and the new password in plaintext.
                var returnmodel = (Fast.SendMsg(act, oact, server.Server_MySQLAdmin + "|-s|" + server.Server_MySQLPort + "|-s|" + Helper.DecryptDES(server.Server_MySQLPwd) + "|-s|" + MySQLUser[0]["LoginName"] + "|-s|" + pwd1, (int)MySQLUser[0]["ServerId"]));
                // A failed agent call shows the agent's BackInfo text as the error message.
                if (!returnmodel.ReturnState) {
                    Fast.ShowMsg("0", returnmodel.BackInfo.ToString(), "");
                }
                // The local record is changed only after the server call, so the stored LoginPass
                // follows the password set on the server.
                Model.MySQLUser temp = bhu.GetModel((int)(MySQLUser[0]["ID"]));
                temp.LoginPass = Helper.EncryptDES(pwd1);
                bhu.Update(temp);
                // The path is lowercased before the replace: "/Manage/MySQL/pwd.aspx" becomes
                // "/manage/left_top.aspx".
                Fast.ShowMsg("1", WebErr.UpdateOK.ToString(), Request.Path.ToLower().Replace("mysql/pwd.aspx", "left_top.aspx"));
                return;
            }
            th.Put("MySQLUser", MySQLUser[0]);
            th.Display("../MySQL/pwd.htm");
        }
    }
}
