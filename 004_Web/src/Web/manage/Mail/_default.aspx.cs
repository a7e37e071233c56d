/*
 * Handles the mail-domain control page. A POST with domain and password is checked against the
 * stored mail user record, whose password is DES-decrypted for comparison, and the domain is then
 * written into a cookie. On every request the domain is read back through Fast.GetLoginUser, and
 * its mail user row picks the server to query for user info. The returned JSON string array is
 * split on colons into status fields and a webcall list, which are put into the template and
 * rendered.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using Newtonsoft.Json;
using BLL;
using Web.Lib;

namespace Web.manage.Mail
{
    public partial class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.HttpMethod.ToLower() == "post")
            {
                string domain = GetRequest.GetString("domain", Method.Post, "");
                string pwd = GetRequest.GetString("password", Method.Post, "");
                if (!Helper.CheckRegex(domain, RegexString.RegEx_Domain))
                    Fast.ShowMsg("splay", "参数错误", "");
                if(string.IsNullOrEmpty(pwd))
                    Fast.ShowMsg("splay", "请输入密码", "");

                MailUser bll = new MailUser();
                // Single quotes are doubled so the domain stays inside the quoted literal of the
                // where clause.
                var mail = bll.GetList("domain='" + domain.Replace("'", "''") + "'").Tables[0].Rows;
                if (mail.Count <= 0)   
                    Fast.ShowMsg("splay", "域名未授权", "");

                if (Helper.DecryptDES(mail[0]["password"].ToString()) != pwd)
                    Fast.ShowMsg("splay", "密码错误", "");

                CookiesHelper.SetCookies(CookiesType.Control_MailDomain.ToString(), domain, null, Request.Url.Host);
            }

            // The path is lowercased first so the replacement matches regardless of URL casing.
            string standard = Fast.GetLoginUser(CookiesType.Control_MailDomain.ToString(), Request.Path.ToLower().Replace("manage/mail/default.aspx","cms/mail_list.aspx"));

            MailUser bll2 = new MailUser();
            // Rows are ordered by id descending, so m[0] is the domain's row with the highest id.
            var m = bll2.GetList("*", -1, "domain='" + (standard ?? "").Replace("'", "''") + "'", "id desc").Tables[0].Rows;
            var server = new BLL.Servers().GetModel((int)m[0]["ServerId"]);

            // Mail URL, decrypted server password and domain are joined with
            // ConfigKeys.ACTION_API_SplitStr into one payload.
            var backInfo = Fast.SendMsg(Enums.ActionClass.GetMailInfo, Enums.ActionMail.GetUserInfo,
                server.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(server.ServerPass) + ConfigKeys.ACTION_API_SplitStr + standard, (int)m[0]["ServerId"]);
            string[] uApi = JsonConvert.DeserializeObject<string[]>(backInfo.BackInfo.ToString());

            var localhost = uApi[0].Split(':');
            // Trimming edge colons keeps Split from producing empty first or last entries.
            var webcall = uApi[1].Trim(':').Split(':');

            th.Put("localhost_version", localhost[0]);
            th.Put("localhost_usege", localhost[1]);
            th.Put("localhost_date", localhost[2]);
            // Example: "12.3456" becomes 12.35, and an unparsable value falls back to 0.
            th.Put("localhost_money", Math.Round(ToObj.GetDecimal(localhost[3], 0), 2));
            th.Put("localhost_state", localhost[4]);
            
            th.Put("mail_set", m[0]);
            th.Put("webcall", webcall); 
            th.Display("Views/Lib/Parse/index.html");
           
        }
    }
}
