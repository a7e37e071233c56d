/*
 * Shows and changes the password of the mail user for the logged-in domain. Page_Load gets the
 * login from the Control_MailDomain cookie through Fast.GetLoginUser and loads the MailUser rows
 * whose Domain matches. A POST checks the two password fields, stores the first one DES-encrypted
 * on the first matched row and shows a success message. Any other request renders pwd.htm with
 * that row.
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
using Newtonsoft.Json;
using System.Data.SqlClient;
namespace Web.manage.Mail {
    public class pwd : PageBase {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e) {
            string ManageFile = Fast.GetLoginUser(CookiesType.Control_MailDomain.ToString(), Request.Path.ToLower().Replace("/mail/pwd.aspx", "default.aspx"));
            BLL.MailUser bhu = new BLL.MailUser();
            // Single quotes are doubled so that the domain can sit inside the quoted SQL filter
            // text.
            DataRowCollection MailUser = bhu.GetList("", -1, "Domain='" + (ManageFile ?? "").Replace("'", "''") + "'", "").Tables[0].Rows;
            if (Request.HttpMethod.ToLower() == "post") {
                string pwd1 = GetRequest.GetString("pwd1", Method.POST, "");
                string pwd2 = GetRequest.GetString("pwd2", Method.POST, "");
                if (string.IsNullOrEmpty(pwd1)) {
                    Fast.ShowMsg("0", WebErr.PwdEmpty.ToString(), "");
                }
                if (pwd1 != pwd2) {
                    Fast.ShowMsg("0", WebErr.PwdNotSame.ToString(), "");
                }
                // Takes the first row matched by Domain; its ID picks the record to update.
                Model.MailUser temp = bhu.GetModel((int)(MailUser[0]["ID"]));
                temp.PassWord = Helper.EncryptDES(pwd1);
                bhu.Update(temp);
                // Request.Path is not lowercased here, so the replace is case-sensitive:
                // "/manage/mail/pwd.aspx" becomes "/manage/left_top.aspx", but
                // "/manage/Mail/pwd.aspx" stays as it is.
                Fast.ShowMsg("1", WebErr.UpdateOK.ToString(), Request.Path.Replace("mail/pwd.aspx", "left_top.aspx"));
                return;
            }
            th.Put("MailUser", MailUser[0]);
            th.Display("../Mail/pwd.htm");
        }
    }
}
