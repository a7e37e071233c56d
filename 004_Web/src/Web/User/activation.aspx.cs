/*
 * Handles both activating an account from an emailed link and requesting that link. When the query
 * carries a code, it rebuilds the expected code as an MD5 of member id, user name, email and a
 * fixed string. If the two match, it marks the member activated and sets the user-name cookie.
 * Without a code, a POST checks the captcha against Session["CheckCode"] and finds the member by
 * email or user name within this agent. It then mails a link carrying the same code. Otherwise the
 * activation page is rendered.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using CommonLib;
using Model;
using Web.Lib;

namespace Web.User
{
    public partial class activation : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // ids names the member; the link is accepted only when code equals the hash computed
            // for that member below.
            int userid = GetRequest.GetInt32("ids", Method.Get);
            string code = GetRequest.GetString("code", Method.Get, string.Empty);

            if (!string.IsNullOrEmpty(code))
            {
                BLL.Member m = new BLL.Member();
                Model.Member memm = m.GetModel(userid);
                if (memm == null)
                {
                    //不存在
                    Fast.ShowMsg("提示", "发生错误！", "SendValActiveMail.aspx");
                }
                // Because user name and email are part of the hash, changing either makes links
                // sent earlier stop matching.
                string keycode = Helper.md5(memm.id.ToString() + memm.UserName + memm.Email + "YOUR_ACTIVATION_KEY", 32);
                if (keycode != code)
                {
                    Fast.ShowMsg("提示", "发生错误！", "SendValActiveMail.aspx");
                }
                if (memm.Activation == true)
                {
                    Fast.ShowMsg("提示", "您的账号已经完成验证！", "SendValActiveMail.aspx");
                }
                //激活
                memm.Activation = true;
                m.Update(memm);

                //这里开始登陆
                CookiesHelper.SetCookies(CookiesType.User_UserName.ToString(), memm.UserName, null, Request.Url.Host);

                Fast.ShowMsg("提示", "提现！", "SendValActiveMail.aspx");
                return;
            }
            else
            {
                if (Request.HttpMethod.ToLower() == "post")
                {
                    string ck = GetRequest.GetString("CheckCode", Method.Post, "");
                    if (string.IsNullOrEmpty(ck))
                    {
                        Fast.ShowMsg("消息", WebErr.验证码错误.ToString(), "");
                    }
                    string rck = "";
                    // With no session value rck stays empty, which a non-empty posted code cannot
                    // equal.
                    if (Session["CheckCode"] != null)
                    {
                        rck = Session["CheckCode"].ToString();
                    }
                    if (ck != rck)
                    {
                        Fast.ShowMsg("消息", WebErr.验证码错误.ToString(), "");
                    }

                    string mail = Helper.SafeStr(GetRequest.GetString("Email", Method.Post, ""));
                    string uw = (Helper.CheckRegex(mail, RegexString.Regex_EMail) ? "Email='" : "UserName='") + mail + "' " + "AND AgentUserId=" + AgentUserId;

                    Model.Member memsl = new BLL.Member().GetModel(uw);

                    if (memsl == null)
                    {
                        Fast.ShowMsg("消息", WebErr.帐号不存在.ToString(), "");
                    }

                    if (memsl.Activation)
                    {
                        Fast.ShowMsg("消息", "您的账号已经完成验证！", "");
                    }

                    //邮件链接
                    string keycode = Helper.md5(memsl.id.ToString() + memsl.UserName + memsl.Email + "YOUR_ACTIVATION_KEY", 32);
                    // The link points back to this page over http on the current host, carrying
                    // ids and the same hash as code.
                    string spl = "http://" + Request.Url.Host + "/user/activation.aspx?ids=" + memsl.id + "&code=" + keycode + "";

                    string content = "你好,你申请了激活账号 点击 <a href='" + spl + "'>" + spl + "</a>";
                    content += " 激活,如果无法点击，请复制链接在浏览器中打开<br/><p>祝您生活愉快</p>";
                    // The message is inserted into the first site-setting row's MailTemplate in
                    // place of {#content#}.
                    content = SiteSetting[0]["MailTemplate"].ToString().Replace("{#content#}", content);

                    Fast.SendMail(SiteSetting, "会员激活邮件", content, memsl.Email);
                    Fast.ShowMsg("提示", "激活邮件已经发送到您的邮箱，请注意查收！", "");
                }


            }
            th.Display("user/activation.html");
        }
    }
}
