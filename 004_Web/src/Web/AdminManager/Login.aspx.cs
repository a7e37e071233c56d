/*
 * Handles the admin sign-in page. Each load first requires a stored serial-number record with a
 * non-empty SN, and redirects away otherwise. A query-string value that matches a configured
 * action clears every admin cookie and shows a completion message. On postback it checks the
 * posted name, password length and check code, looks the user up under the agent id set in the
 * constructor, and compares the stored password with the MD5 of the posted one. On success it
 * writes identity and agent cookies and redirects. All field names, query fragments and URLs come
 * from XField.getInstance().
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
namespace Web.AdminManager
{
    /// <summary>
    /// 后台登录
    /// </summary>
    public class Login : System.Web.UI.Page
    {
        /// <summary>
        /// Set once per page instance; it is used both as the last part of the user lookup filter
        /// and as the input for the child-id cookie.
        /// </summary>
        protected int AgentUserId;
        protected HtmlForm form1;

        public Login()
        {
            AgentUserId = BLL.SysApplication.AgentUser();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //序列号判断
            BLL.SystemSN bllSN = new BLL.SystemSN();
            Model.SystemSN modelSN = bllSN.GetModel("");
            if (modelSN == null)
            {
                // Redirect with endResponse true ends the request, so the SN check below never
                // runs with a null model.
                HttpContext.Current.Response.Redirect(XField.getInstance().getname, true);
            }
            if (string.IsNullOrEmpty(modelSN.SN))
            {
                HttpContext.Current.Response.Redirect(XField.getInstance().getname, true);
            }
            //系统初始化
            if (Request.QueryString[XField.getInstance().getNumber] == XField.getInstance().getAction)
            {
                // Each cookie is cleared with the request host as its domain, the same host passed
                // when the login sets them.
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_UserId.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_User.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_LoginFormUser.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_Pass.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_MastUser.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_ACL.ToString(), Request.Url.Host);
                Web.Lib.CookiesHelper.ClearCookies(Web.Lib.CookiesType.Admin_ShowACL.ToString(), Request.Url.Host);
                Web.Lib.Fast.ShowMsg("login", "系统初始化完成", this.Request.Path); 
            }
            //判断用户名密码是否为空
            if (IsPostBack)
            {
                string strUserName =  CommonLib.GetRequest.GetString(XField.getInstance().getUsername,CommonLib.Method.Post,"");
                string strPass = CommonLib.GetRequest.GetString(XField.getInstance().getPass, CommonLib.Method.Post,""); 
                // If no CheckCode field is posted, the configured XField value is used as the
                // default instead of an empty string.
                string strCheckCode = CommonLib.GetRequest.GetString("CheckCode", CommonLib.Method.Post, XField.getInstance().getCode);
                if (!CommonLib.Helper.CheckRegex(strUserName, CommonLib.RegexString.Regex_UserName))
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.用户名错误.ToString(), this.Request.Path);
                }
                if (!CommonLib.Helper.CheckStringLength(strPass, 6, 16))
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.密码错误.ToString(), this.Request.Path);
                }
                if (string.IsNullOrEmpty(strCheckCode))
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.验证码错误.ToString(), "");
                }
                string strSessionCheckCode = "";
                if (Session["CheckCode"] != null)
                {
                    strSessionCheckCode = Session["CheckCode"].ToString();
                    // The code is removed as soon as it is read, so each session check code can be
                    // matched only once; a repeated post compares against an empty string.
                    Session.Remove("CheckCode");
                }
                if (strCheckCode != strSessionCheckCode)
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.验证码错误.ToString(), this.Request.Path);
                }
                //从数据库判断用户
                BLL.Member bllUser = new BLL.Member();
                // Single quotes in the name are doubled before it is placed between the two
                // configured where fragments; the agent id is appended last, so only users under
                // this agent are returned.
                System.Data.DataRowCollection rc = bllUser.GetList(XField.getInstance().getPage, -1, XField.getInstance().getWhere1 + strUserName.Replace("'", "''") + XField.getInstance().getWhere2 + AgentUserId, XField.getInstance().getP_Text).Tables[0].Rows;
                if (rc.Count <= 0)
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.用户名错误.ToString(), this.Request.Path);
                }
                // Only the first returned row is checked, against the 32-character MD5 of the
                // posted password.
                if (rc[0][XField.getInstance().getPass].ToString() != CommonLib.Helper.md5(strPass,32))
                {
                    Web.Lib.Fast.ShowMsg("login", Web.Lib.WebErr.密码错误.ToString(), this.Request.Path);
                }
                Web.Lib.CookiesHelper.SetCookies(Web.Lib.CookiesType.Admin_UserId.ToString(), rc[0][XField.getInstance().getUser_id].ToString(), null, Request.Url.Host);
                Web.Lib.CookiesHelper.SetCookies(Web.Lib.CookiesType.Admin_User.ToString(), rc[0][XField.getInstance().getUsername].ToString(), null, Request.Url.Host);
                // This cookie expires 365 days after today's midnight, while the other cookies
                // pass a null expiry.
                Web.Lib.CookiesHelper.SetCookies(Web.Lib.CookiesType.Admin_LoginFormUser.ToString(), strUserName, DateTime.Now.Date.AddDays(365), Request.Url.Host);
                // The cookie holds the same MD5 hash that is compared with the stored password,
                // not the typed password.
                Web.Lib.CookiesHelper.SetCookies(Web.Lib.CookiesType.Admin_Pass.ToString(), CommonLib.Helper.md5(strPass, 32), null, Request.Url.Host);
                //代理商权限写入                                                                                                                                                                                                  
                string childStr = Web.Lib.Fast.GetUserChildIds(AgentUserId);
                // Holds the ids that Fast.GetUserChildIds returns for the page's agent id.
                Web.Lib.CookiesHelper.SetCookies(Web.Lib.CookiesType.Agent_ChildStr.ToString(), childStr, null, Request.Url.Host);
                Response.Redirect(XField.getInstance().getT_URL); //登录成功跳转
            }
        }
    }
}
