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
                string pwd = GetRequest.GetString("password", Method.Post, "password");
                if (!Helper.CheckRegex(domain, RegexString.RegEx_Domain))
                    Fast.ShowMsg("splay", "参数错误", "");
                if(string.IsNullOrEmpty(pwd))
                    Fast.ShowMsg("splay", "请输入密码", "");

                MailUser bll = new MailUser();
                var mail = bll.GetList("domain='" + domain.Replace("'", "''") + "' AND state=1").Tables[0].Rows;
                if (mail.Count <= 0)   
                    Fast.ShowMsg("splay", "域名未授权", "");

                if (Helper.DecryptDES(mail[0]["password"].ToString()) != pwd)
                    Fast.ShowMsg("splay", "密码错误", "");

                CookiesHelper.SetCookies(CookiesType.Control_MailDomain.ToString(), domain, null, Request.Url.Host);
            }

            string standard = Fast.GetLoginUser(CookiesType.Control_MailDomain.ToString(), Request.Path.ToLower().Replace("manage/mail/default.aspx","cms/mail_list.aspx"));

            MailUser bll2 = new MailUser();
            var m = bll2.GetList("D.verify", -1, "email='" + (standard ?? "").Replace("'", "''") + "' AND state=1", "id desc").Tables[0].Rows;

            var backInfo = Fast.SendMsg(Enums.ActionClass.GetMailInfo, Enums.ActionMail.Login,
                m[0]["domain"] + "," + Helper.DecryptDES(m[0]["verify"].ToString()) + "," + standard, ToObj.GetInt32(m[0]["service"].ToString(), 0));
            string[] uApi = JsonConvert.DeserializeObject<string[]>(backInfo.BackInfo.ToString());

            var localhost = uApi[0].Split(':');
            var webcall = uApi[1].Trim(':').Split(':');

            th.Put("localhost_version", localhost[0]);
            th.Put("localhost_usege", localhost[1]);
            th.Put("localhost_date", localhost[2]);
            th.Put("localhost_money", Math.Round(ToObj.GetDecimal(localhost[3], 0), 2));
            th.Put("localhost_state", localhost[4]);
            
            th.Put("mail_set", m[0]);
            th.Put("webcall", webcall); 
            th.Display("Views/Lib/Parse/index.html");
           
        }
    }
}
