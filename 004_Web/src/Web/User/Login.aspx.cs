 /*
  * Handles member login in three separately checked branches: logout, a signed one-click login,
  * and a form post. The one-click branch rebuilds a key from the uid and tmp parameters and
  * compares its DES encryption with ref. The form branch checks a one-time session captcha, finds
  * the member by name within the current agent, compares an MD5 hash of the password, and applies
  * the activation and enabled rules. Both login paths then write the user-name and grade cookies
  * for the request host. Any request that is not a post renders the login template.
  */
 using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CommonLib;
using System.Security.Cryptography;
using Web.Lib;

namespace Web.User
{
    public partial class Login : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The logout action can come from the form or the query string, and only the user-name
            // cookie is cleared here.
            if (GetRequest.GetString("act", Method.FormAndQueryString, "") == "loginout")
            {
                CookiesHelper.ClearCookies(CookiesType.User_UserName.ToString(),Request.Url.Host);
                Fast.ShowMsg(Lang.系统提示, "退出登录成功", "");
            }

            // Unlike logout, the one-click login reads act only from the query string.
            if (Request.QueryString["act"] == "go")
            {
                int userID = GetRequest.GetInt32("uid", Method.FormAndQueryString, 0);
                string RefValue = GetRequest.GetString("tmp", Method.FormAndQueryString, "");
                string RefUser = GetRequest.GetString("ref", Method.FormAndQueryString, "");
                // The key is plain concatenation: uid 15 and tmp "abc" give "go15abc", and its DES
                // encryption must equal ref exactly.
                string key = "go" + userID + RefValue;
                if (Helper.EncryptDES(key) == RefUser)
                {
                    BLL.Member bmem = new BLL.Member();
                    // The lookup is also limited to the current AgentUserId, so a correct
                    // signature for a member of another agent still finds nothing.
                    Model.Member m = bmem.GetModel("AgentUserId=" + AgentUserId + " and ID=" + userID + "");
                    if (m == null)
                    {
                        Fast.ShowHttpError(404);
                    }
                    // These are the same two cookies that the form login sets, but this branch
                    // redirects to "/" afterwards.
                    CookiesHelper.SetCookies(CookiesType.User_UserName.ToString(), m.UserName,null, Request.Url.Host);
                    CookiesHelper.SetCookies(CookiesType.User_Grade.ToString(), m.UserGrade.ToString(), null, Request.Url.Host);
                    Fast.ShowMsg(Lang.系统提示, "登录成功", "/");
                }
                else
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.验证码错误.ToString(), "");
                }
            }

            // The HTTP method is lowercased, so any casing of POST enters this branch.
            if (Request.HttpMethod.ToLower() == "post")
            {
                //检测验证码
                string checkCode = GetRequest.GetString("CheckCode", Method.Form, "");
                if (string.IsNullOrEmpty(checkCode))
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.验证码错误.ToString(), "");
                }
                // The session code is removed as soon as it is read, so each stored captcha value
                // serves one post, whether or not it matched.
                string Cmanage_checkcode = "";
                if (Session["CheckCode"] != null)
                {
                    Cmanage_checkcode = Session["CheckCode"].ToString();
                    Session.Remove("CheckCode");
                }

                // The captcha comparison is an exact, case-sensitive string match.
                if (checkCode  != Cmanage_checkcode)
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.验证码错误.ToString(), "");
                }

                // The user name goes through Helper.SafeStr before it is placed in the query text.
                // The password is used only through its hash.
                string username = Helper.SafeStr(GetRequest.GetString("textusername", Method.Form, ""));
                string password = GetRequest.GetString("textpassword", Method.Form, "");
                BLL.Member bm = new BLL.Member();
                Model.Member memModel = bm.GetModel("UserName='" + username + "' and AgentUserId=" + AgentUserId);
                if (memModel == null)
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.帐号不存在.ToString(), "");
                }
                // The stored PassWord must be in the same form that Helper.md5(password, 32)
                // returns.
                if (memModel.PassWord != Helper.md5(password, 32))
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.密码错误.ToString(), "");
                }
                // Activation is enforced only when UseActivation in the first SiteSetting row is
                // true, and the cast requires that column to hold a boolean.
                if ((bool)SiteSetting[0]["UseActivation"] && !memModel.Activation)
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.帐号还未激活.ToString(), "");                                
                }

                if (!memModel.Enabled)
                {
                    Fast.ShowMsg(Lang.操作失败, WebErr.帐号已被禁用.ToString(), "");                    
                }
                CookiesHelper.SetCookies(CookiesType.User_UserName.ToString(), memModel.UserName,null, Request.Url.Host);
                CookiesHelper.SetCookies(CookiesType.User_Grade.ToString(), memModel.UserGrade.ToString(), null, Request.Url.Host);
                // This success message passes an empty redirect target, unlike the one-click
                // login.
                Fast.ShowMsg(Lang.系统提示, "登录成功",  "");
                return;
            }
            // Only requests that are not posts reach this line.
            th.Display("Site/User/login.html");
        }
    }
}
