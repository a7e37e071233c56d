/*
 * Code-behind for a mail domain's account page: it finds the signed-in domain's mail-user record,
 * loads that record's server, and then, according to the "action" query value, adds, edits or
 * deletes a mailbox or just lists the domain's information. Each mailbox operation is a
 * Fast.SendMsg call whose payload joins the server's mail URL, its decrypted password and the
 * operation's arguments with ConfigKeys.ACTION_API_SplitStr. MailServer is shared state: Page_Load
 * must set it before any handler runs, and every path ends by rendering the same template with the
 * values put into context.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;
using Newtonsoft.Json;

namespace Web.manage.Mail
{
    public class mailuser : PageBase
    {
        /// <summary>
        /// Data access for mail-user rows; Page_Load uses it to fetch the first record for the
        /// signed-in domain.
        /// </summary>
        protected BLL.MailUser BMU = new BLL.MailUser();
        /// <summary>
        /// Server entry for the current domain, assigned in Page_Load; every handler reads its mail
        /// URL and encrypted password from here.
        /// </summary>
        protected Model.Servers MailServer;
        protected HtmlForm form1;

        /// <summary>
        /// Deletes the mailbox named in the "to" query value, but first asks the server (CheckMail)
        /// whether the address exists, so a missing address gets its own message instead of a
        /// failed delete.
        /// </summary>
        protected void DelMailUser(DataRowCollection MailUser)
        {
            string to = GetRequest.GetString("to", Method.Get, "");
            if (!(new Regex(RegexString.Regex_EMail).IsMatch(to)))
            {
                Fast.ShowMsg("错误", "请检查联系地址是否正确", "");
            }
            string[] email = to.Split('@');
            string userEmail = email[1].ToLower();
            if (userEmail != MailUser[0]["Domain"].ToString().ToLower())
            {
                Fast.ShowMsg("错误", "请加载指定邮箱的账户账户的信息", "");
            }
            var result = Fast.SendMsg(ActionClass.SendMail, ActionMail.CheckMail, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + to, (int)MailUser[0]["ServerId"]);
            if (!result.ReturnState)
            {
                Fast.ShowMsg("错误", result.BackInfo.ToString(), "");
            }
            // A reply that reads as true counts as "address does not exist", and the method
            // returns before DelMail is sent.
            if (ToObj.Getbool(result.BackInfo.ToString(), true))
            {
                Fast.ShowMsg("错误", "该邮箱地址并不存在，请确认邮箱信息", "");
                return;
            }
            result = Fast.SendMsg(ActionClass.SendMail, ActionMail.DelMail,MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + to, (int)MailUser[0]["ServerId"]);
            if (!result.ReturnState)
            {
                Fast.ShowMsg("错误", "删除邮箱失败", "");
            }
            // The redirect target is the lower-cased request path with "add.aspx" swapped for
            // "default.aspx".
            Fast.ShowMsg("成功", "删除邮箱成功", Request.Path.ToLower().Replace("add.aspx", "default.aspx"));
        }

        /// <summary>
        /// On GET, fills the edit form for the mailbox in the "to" query value; on POST, optionally
        /// changes its password and always sends the quota and backup setting.
        /// </summary>
        protected void Edit(DataRowCollection MailUser)
        {
            string mail = GetRequest.GetString("to", Method.Get, "");
            if (!(new Regex(RegexString.Regex_EMail).IsMatch(mail)))
            {
                Fast.ShowMsg("错误", "该帐户不属于该域名下的帐户", "");
            }
            string[] email = mail.Split('@');
            string userEmail = email[1].ToLower();
            if (userEmail != MailUser[0]["Domain"].ToString().ToLower())
            {
                Fast.ShowMsg("错误", "该帐户不属于该域名下的帐户", "");
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                string newPassWord;
                newPassWord = GetRequest.GetString("pass", Method.Post, "");
                // An empty "pass" field leaves the password unchanged; only a non-empty one is
                // compared with "passrep" and sent.
                if (!string.IsNullOrEmpty(newPassWord))
                {
                    string newPassword = GetRequest.GetString("passrep", Method.Post, "");
                    if (newPassWord != newPassword)
                    {
                        Fast.ShowMsg("错误", "两次密码不一致", "");
                    }
                    var result1 = Fast.SendMsg(ActionClass.SendMail, ActionMail.ChangePassWord, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + mail + ConfigKeys.ACTION_API_SplitStr + newPassWord, (int)MailUser[0]["ServerId"]);
                    if (!result1.ReturnState)
                    {
                        Fast.ShowMsg("错误", result1.BackInfo.ToString(), "");
                    }
                }
                // The quota is posted as a decimal and must be above zero; it goes into the
                // ChangeQuota payload together with the backup value.
                Decimal MQuota = GetRequest.GetDecimal("space", Method.Post, 0);
                if (MQuota <= 0)
                {
                    Fast.ShowMsg("错误", "请设置该用户邮箱空间大小", "");
                }
                // When the form has no "Backup" field, the default string is sent as the backup
                // setting.
                string BackUpEmail = GetRequest.GetString("Backup", Method.Post, "关闭");
                var result = Fast.SendMsg(ActionClass.SendMail, ActionMail.ChangeQuota, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + mail + ConfigKeys.ACTION_API_SplitStr + MQuota + ConfigKeys.ACTION_API_SplitStr + BackUpEmail, (int)MailUser[0]["ServerId"]);
                if (!result.ReturnState)
                {
                    Fast.ShowMsg("错误", result.BackInfo.ToString(), "");
                }
                Fast.ShowMsg("成功", "设置用户属性成功", Request.Path.Replace("add.aspx", "default.aspx"));
            }
            else
            {
                // GetInfo runs first because it also puts "space"; the UserName reply below
                // overwrites that key with this mailbox's own value.
                GetInfo(MailUser);
                context.Put("to", mail);
                var result = Fast.SendMsg(ActionClass.SendMail, ActionMail.UserName, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + mail, (int)MailUser[0]["ServerId"]);
                context.Put("space", result.BackInfo);
                result = Fast.SendMsg(ActionClass.SendMail, ActionMail.BackUpMail, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + mail, (int)MailUser[0]["ServerId"]);
                context.Put("Backup", result.BackInfo);
            }
        }

        protected void Add(DataRowCollection MailUser)
        {
            if (Request.HttpMethod.ToLower() == "post")
            {
                string to = GetRequest.GetString("to", Method.Post, "");
                if (!(new Regex(RegexString.Regex_EnUserName).IsMatch(to)))
                {
                    Fast.ShowMsg("错误", "邮箱地址只能输入数字或英文", "");
                }
                Int32 MBSpace = GetRequest.GetInt32("space", Method.Post, 0);
                if (MBSpace <= 0)
                {
                    Fast.ShowMsg("错误", "没有填写空间大小，邮箱空间必须大于 0", "");
                }
                string pass = GetRequest.GetString("pass", Method.Post, "");
                if (string.IsNullOrEmpty(pass))
                {
                    Fast.ShowMsg("错误", "密码不能为空", "");
                }
                string passrep = GetRequest.GetString("passrep", Method.Post, "");
                if (pass != passrep)
                {
                    Fast.ShowMsg("错误", "两次密码不一致", "");
                }
                string BackUpEmail = GetRequest.GetString("Backup", Method.Post, "关闭");
                var result = Fast.SendMsg(ActionClass.SendMail, ActionMail.AddMailUser, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + to + "@" + MailUser[0]["Domain"] + ConfigKeys.ACTION_API_SplitStr + pass + ConfigKeys.ACTION_API_SplitStr + MBSpace, (int)MailUser[0]["ServerId"]);
                if (!result.ReturnState)
                {
                    Fast.ShowMsg("错误", result.BackInfo.ToString(), "");
                }
                // The reply is read as a status code: "-3", "-2", "-1" and "0" each map to an
                // error message and "成功" to success; any other reply shows nothing here and the
                // page renders normally.
                switch (result.BackInfo.ToString())
                {
                    case "-3":
                        {
                            Fast.ShowMsg("错误", "用户没有权限操作", "");
                            break;
                        }
                    case "-2":
                        {
                            Fast.ShowMsg("错误", "域名不存在", "");
                            break;
                        }
                    case "-1":
                        {
                            Fast.ShowMsg("错误", "用户已经存在", "");
                            break;
                        }
                    case "0":
                        {
                            Fast.ShowMsg("错误", "操作失败", "");
                            break;
                        }
                    case "成功":
                        {
                            Fast.ShowMsg("成功", "创建邮箱成功", Request.Path.Replace("add.aspx", "default.aspx"));
                            break;
                        }
                }
            }
            else
            {
                // As in Edit, the "space" placed by GetInfo is replaced, here by the 1024 default
                // for a new mailbox.
                GetInfo(MailUser);
                context.Put("to", "");
                context.Put("space", "1024");
                context.Put("Backup", "关闭");
            }
        }

        /// <summary>
        /// Fetches the domain's details from the server and splits them for the template; the reply
        /// must be a JSON string array of at least two elements.
        /// </summary>
        protected void GetInfo(DataRowCollection MailUser)
        {
            var result = Fast.SendMsg(ActionClass.SendMail, ActionMail.GetUserInfo, MailServer.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(MailServer.ServerPass) + ConfigKeys.ACTION_API_SplitStr + MailUser[0]["Domain"], (int)MailUser[0]["ServerId"]);
            string[] arry = JsonConvert.DeserializeObject<string[]>(result.BackInfo.ToString());
            // Element 0 holds colon-separated fields in fixed order: name, username, space, used
            // space and last log date.
            string[] userInfo = arry[0].Split(':');
            // Element 1 is a colon list of domains; trimming first drops outer colons, so
            // ":a.com:b.com:" yields ["a.com", "b.com"].
            string[] domains = arry[1].Trim(':').Split(':');
            context.Put("MB_Name", userInfo[0]);
            context.Put("MB_Username", userInfo[1]);
            context.Put("space", userInfo[2]);
            // Used space is rounded to two decimals, e.g. "12.3456" becomes 12.35; text that is
            // not a number becomes 0.
            context.Put("MB_Space", Math.Round(ToObj.GetDecimal(userInfo[3], 0), 2));
            context.Put("MB_LastLogDate", userInfo[4]);
            context.Put("MB_Domain", domains);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The signed-in value is a domain name read from the mail-domain cookie; it selects
            // which record this page works on.
            String Login_UserName = Fast.GetLoginUser(Web.Lib.CookiesType.Control_MailDomain.ToString(), Request.Path.ToLower().Replace("manage/domainmanage/mailuser.aspx", ""));
            // Doubling single quotes keeps the domain inside the SQL string literal, and a null
            // login becomes an empty string; "top(1)" with "ID asc" takes the lowest-ID row.
            DataRowCollection MailUser = BMU.GetList("top(1) *", -1, "Domain='" + (Login_UserName ?? "").Replace("'", "''") + "'", "ID asc").Tables[0].Rows;
            MailServer = new BLL.Servers().GetModel((int)MailUser[0]["ServerId"]);
            string action = GetRequest.GetString("action", Method.Get, "");
            context.Put("userinfo", MailUser[0]);
            context.Put("action", action);
            // Unknown or empty actions fall to the default and just show the domain information.
            switch (action)
            {
                case "add":
                    {
                        Add(MailUser);
                        break;
                    }
                case "edit":
                    {
                        Edit(MailUser);
                        break;
                    }
                case "del":
                    {
                        DelMailUser(MailUser);
                        break;
                    }
                default:
                    {
                        GetInfo(MailUser);
                        break;
                    }
            }
            // Every action, including those that already showed a message, ends by rendering this
            // template.
            context.Display("manage/Mail/mailuser.html");
        }
    }
}
