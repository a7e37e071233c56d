/*
 * Handles the user registration form. A request whose lower-cased HTTP method equals MsgMethod is
 * treated as a submission: the check code is compared with the one stored in session, the user
 * name and email are checked for format and uniqueness within AgentUserId, and the other posted
 * fields are loaded into a Model.Member and checked in turn. The password is then hashed, the
 * member is stored, and the new id feeds a mail body that Fast.SendMail sends to the new address.
 * Any other request renders the form template.
 */
namespace Web.User
{
    using BLL;
    using CommonLib;
    using Model;
    using MySql.Data.MySqlClient;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Web.Lib;
    using static Web.User.HiddenMsg;

    public class Reg : PageBase
    {
        protected HtmlForm form1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // The method name is lower-cased before the comparison, so "POST" and "post" are
            // treated the same.
            if (base.Request.HttpMethod.ToLower() == MsgMethod)
            {
                string checkCode = GetRequest.GetString("CheckCode", Method.Post, "");
                string sessionCode = "";
                if (base.Session["CheckCode"] != null)
                {
                    sessionCode = base.Session["CheckCode"].ToString();
                }
                // An empty or missing session code always counts as a mismatch, so a submission
                // cannot pass without a code first stored in session; the comparison is exact and
                // case-sensitive.
                if (string.IsNullOrEmpty(sessionCode) || checkCode != sessionCode)
                {
                    Fast.ShowMsg(Msg5, WebErr.验证码错误.ToString(), "");
                }
                BLL.Member member = new BLL.Member();
                string userName = GetRequest.GetString("username", Method.Post, "");
                if (!Helper.CheckRegex(userName, RegexString.Regex_UserName))
                {
                    Fast.ShowMsg(Msg5, WebErr.用户名格式不正确.ToString(), "");
                }
                string email = GetRequest.GetString("txtEmail", Method.Post, "");
                if (!Helper.CheckRegex(email, RegexString.Regex_EMail))
                {
                    Fast.ShowMsg(Msg5, WebErr.Email格式不正确.ToString(), "");
                }
                Model.Member model;
                // The uniqueness query is built by concatenating Msg217, the escaped user name,
                // Msg215 and AgentUserId, so the check is limited to that agent value;
                // MySqlHelper.EscapeString escapes quote characters in the posted text before it
                // goes into the query string.
                model = member.GetModel(string.Concat(new object[] { Msg217, MySqlHelper.EscapeString(userName), Msg215, AgentUserId }));
                if (model != null)
                {
                    Fast.ShowMsg(Msg5, WebErr.该用户名已经存在.ToString(), "");
                }
                model = member.GetModel(string.Concat(new object[] { Msg218, MySqlHelper.EscapeString(email), Msg215, AgentUserId }));
                if (model != null)
                {
                    Fast.ShowMsg(Msg5, WebErr.该邮箱已经存在.ToString(), "");
                }
                model = new Model.Member();
                model.Activation = false;
                model.Address = GetRequest.GetString("address", Method.Post, "");
                model.AddTime = DateTime.Now;
                // When no ctcode is posted, "BYRQ" is passed to CityHelper.GetCTCode instead.
                model.CTCode = CityHelper.GetCTCode(GetRequest.GetString("ctcode", Method.Post, "BYRQ"));
                model.Email = email;
                model.Enabled = true;
                model.IsAgent = false;
                // bool.Parse accepts only "true" or "false" (case-insensitive), so any other
                // posted iscompany value throws a FormatException.
                model.IsCompany = bool.Parse(GetRequest.GetString("iscompany", Method.Post, "false"));
                model.AgentUserId = SysApplication.AgentUser();
                model.Mobile = GetRequest.GetString("mobile", Method.Post, "");
                model.Name = GetRequest.GetString("name", Method.Post, "");
                model.PassWord = GetRequest.GetString("pwd", Method.Post, "");
                model.QQ = GetRequest.GetString("qq", Method.Post, "");
                model.RegIp = Fast.GetUserIP();
                model.Tel = GetRequest.GetString("tel", Method.Post, "");
                model.UserGrade = 0;
                model.UserMoney = 0M;
                model.UserName = userName;
                model.vCurrency = 0M;
                model.Zip = GetRequest.GetString("zip", Method.Post, "");
                // At least one of mobile and tel must be given, and each one that is given must
                // match its own pattern.
                if (string.IsNullOrEmpty(model.Mobile) && string.IsNullOrEmpty(model.Tel))
                {
                    Fast.ShowMsg(Msg5, WebErr.固定电话和手机有一项必填.ToString(), "");
                }
                else
                {
                    if (!string.IsNullOrEmpty(model.Mobile) && !Helper.CheckRegex(model.Mobile, RegexString.Regex_Mobile))
                    {
                        Fast.ShowMsg(Msg5, WebErr.手机格式不正确.ToString(), "");
                    }
                    if (!string.IsNullOrEmpty(model.Tel) && !Helper.CheckRegex(model.Tel, RegexString.Regex_Tel))
                    {
                        Fast.ShowMsg(Msg5, WebErr.电话号码格式不正确.ToString(), "");
                    }
                }
                if (string.IsNullOrEmpty(model.PassWord))
                {
                    Fast.ShowMsg(Msg5, WebErr.密码格式错误.ToString(), "");
                }
                // The confirmation field is compared with the plain password, so this check has to
                // come before the hashing step below.
                if (model.PassWord != GetRequest.GetString("pwdc", Method.Post, ""))
                {
                    Fast.ShowMsg(Msg5, WebErr.两次密码输入不一致.ToString(), "");
                }
                if (!string.IsNullOrEmpty(model.QQ) && !Helper.CheckRegex(model.QQ, RegexString.Regex_QQ))
                {
                    Fast.ShowMsg(Msg5, WebErr.QQ格式不正确.ToString(), "");
                }
                if (!string.IsNullOrEmpty(model.Zip) && !Helper.CheckRegex(model.Zip, RegexString.Regex_Zip))
                {
                    Fast.ShowMsg(Msg5, WebErr.邮政编码格式不正确.ToString(), "");
                }
                model.PassWord = Helper.md5(model.PassWord, 0x20);
                // Add returns the new record's id, which the activation key and link below rely
                // on.
                model.id = member.Add(model);
                string mailBody = "";
                // When the sitestate setting is true, the mail carries an activation link;
                // otherwise it carries a plain welcome built from the user name.
                if ((bool)base.SiteSetting[0]["sitestate"])
                {
                    // The key is the MD5 of id, user name, email and Msg249 joined as text, so it
                    // can be rebuilt later from the stored record to check an incoming link.
                    string activationKey = Helper.md5(model.id + model.UserName + model.Email + Msg249, 0x20);
                    string activationLink = Msg250 + base.Request.Url.Host + Msg251 + model.id + Msg252 + activationKey + Msg253;
                    mailBody = Msg211 + model.UserName + Msg2511 + activationLink + Msg254 + activationLink + Msg255;
                    mailBody = mailBody + Msg256;
                }
                else
                {
                    mailBody = Msg211 + model.UserName + Msg2512 + model.UserName + Msg2513;
                }
                // The body is placed into the site's emailmsg template by replacing every Msg180
                // marker in it.
                mailBody = base.SiteSetting[0]["emailmsg"].ToString().Replace(Msg180, mailBody);
                Fast.SendMail(base.SiteSetting, Msg257, mailBody, model.Email);
                // The user name is stored in a cookie scoped to the request host.
                CookiesHelper.SetCookies(CookiesType.User_UserName.ToString(), model.UserName, null, base.Request.Url.Host);
                Fast.ShowMsg(Msg41, Msg258, Msg61);
            }
            else
            {
                th.Display(Msg259);
            }
        }
    }
}
