/*
 * Resets a member's password in two stages, chosen by whether the query string carries a check
 * value. Without it, a POST finds the member by email or user name under the page's AgentUserId
 * and emails a link with the member id and an MD5 key. With it, the same key is rebuilt from the
 * stored member and compared, and a POST with a matching captcha and a confirmed new password
 * stores the password's MD5. The key mixes in the stored password and today's date, so a link
 * matches only on the day it was made and only until the password changes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.User
{
    public class getpwd : Web.Lib.PageBase
    {
        protected string Action;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Action = CommonLib.GetRequest.GetString("action", CommonLib.Method.GET, "");
            string check = CommonLib.GetRequest.GetString("check", CommonLib.Method.GET, "");
            th.Put("check", check);
            if (!string.IsNullOrEmpty(check))
            {
                BLL.Member bm = new BLL.Member();
                Model.Member m = new Model.Member();
                int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
                m = bm.GetModel(id);
                if (m == null)
                {
                    Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.帐号不存在.ToString(), "");
                }
                th.Put("UserName", m.UserName);
                // This concatenation must stay identical to the one that builds the emailed link:
                // UserName, a comma, PassWord, Email, today's date as yyyy-MM-dd, then a comma. A
                // link made late in the evening stops matching after midnight, because the date
                // part differs.
                string key = CommonLib.Helper.md5(m.UserName + "," + m.PassWord + m.Email + System.DateTime.Now.ToString("yyyy-MM-dd") + ",", 32);
                if (check != key)
                {
                    Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.参数错误.ToString(), "");
                }
                // A GET with a valid key only renders the page; the password is changed only on
                // POST.
                if (Request.HttpMethod.ToLower() == "post")
                {
                    string checkCode = CommonLib.GetRequest.GetString("CheckCode", CommonLib.Method.POST, "");
                    if (string.IsNullOrEmpty(checkCode))
                    {
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.验证码错误.ToString(), "");
                    }
                    string cc = "";
                    // A missing session value leaves cc empty, but an empty posted code was
                    // already rejected, so a missing session value gives no match.
                    if (Session["CheckCode"] != null)
                    {
                        cc = Session["CheckCode"].ToString();
                    }
                    if (checkCode != cc)
                    {
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.验证码错误.ToString(), "");
                    }
                    string newpwd = CommonLib.GetRequest.GetString("newpwd", CommonLib.Method.POST, "");
                    // The raw text is checked for emptiness and against pwd2 before hashing, so
                    // the comparison uses what the user typed.
                    m.PassWord = newpwd;
                    if (string.IsNullOrEmpty(m.PassWord))
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.密码格式错误.ToString(), "");
                    if (m.PassWord != CommonLib.GetRequest.GetString("pwd2", CommonLib.Method.POST, ""))
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.两次密码输入不一致.ToString(), "");
                    // The 32-character MD5 replaces the stored password, which also changes the
                    // key, so the same link no longer matches.
                    m.PassWord = CommonLib.Helper.md5(newpwd, 32);
                    bm.Update(m);
                    Web.Lib.Fast.ShowMsg("提示", "修改成功", "/User/Login.aspx");

                }
            }
            else
            {
                if (Request.HttpMethod.ToLower() == "post")
                {
                    // The name passes through SafeStr, and single quotes are doubled again when it
                    // is placed in the where clause below.
                    string username = CommonLib.Helper.SafeStr(CommonLib.GetRequest.GetString("UserName", CommonLib.Method.POST, ""));
                    string checkCode = CommonLib.GetRequest.GetString("CheckCode", CommonLib.Method.POST, "");
                    if (string.IsNullOrEmpty(checkCode))
                    {
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.验证码错误.ToString(), "");
                    }
                    string cc = "";
                    if (Session["CheckCode"] != null)
                    {
                        cc = Session["CheckCode"].ToString();
                    }
                    if (checkCode != cc)
                    {
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.验证码错误.ToString(), "");
                    }
                    BLL.Member bm = new BLL.Member();
                    // Input matching the email pattern is looked up in the email column, anything
                    // else in the username column, limited to the current AgentUserId.
                    Model.Member m = bm.GetModel(((CommonLib.Helper.CheckRegex(username, CommonLib.RegexString.Regex_EMail))
                        ? "email='" + username.Replace("'", "''") : "username='" + username.Replace("'", "''")) + "' and agentuserid=" + AgentUserId);
                    if (m == null)
                    {
                        Web.Lib.Fast.ShowMsg("错误", Web.Lib.WebErr.帐号不存在.ToString(), "");
                    }
                    // The link is built from the request's host and port and carries action=post,
                    // the member id and the key.
                    string checkurl = "http://" + Request.Url.Host +
                                      ":" + Request.Url.Port +
                                      "/User/getpwd.aspx?action=post&id=" + m.id + "&check=" +
                                      CommonLib.Helper.md5(m.UserName + "," + m.PassWord + m.Email +
                                                           System.DateTime.Now.ToString("yyyy-MM-dd") + ",",
                                                           32);
                    string url = "<a href='" + checkurl + "' target='_blank'>" + checkurl + "</a>";
                    // The site's MailTemplate has its {$title} placeholder replaced by an anchor
                    // that shows the link and points to it.
                    string body = SiteSetting[0]["MailTemplate"].ToString().Replace("{$title}", url);
                    Web.Lib.Fast.SendMail(SiteSetting, "密码重置验证", body, m.Email);
                    Web.Lib.Fast.ShowMsg("提示", "请登录您的注册邮箱查收密码重置邮件。", "default.aspx");
                }
            }
          
            th.Display("getpwd.html");
        }
    }
}
