/*
 * Handles one domain registration. It checks the total domain count and sign-in, validates the
 * name from the dom query value, and splits it into a prefix and a suffix. A GET request fills the
 * form with API settings, the region script, the price row and the member's latest registrant
 * data. A POST request creates an order through the domain order control. On failure it shows a
 * message; on success it mails the order notice to the member and the admin and sends the user to
 * the balance page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CommonLib;
using Web.Lib;

namespace Web.Domain
{
    public partial class reg : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            BLL.DomainUser baetlist = new BLL.DomainUser();
            // Counts every registered domain record, not just this member's, and compares the
            // total with the configured ceiling.
            int GetCountByWhere = baetlist.GetRecordCount("");
            if (GetCountByWhere >= PublicSN.DomainNum)
            {
                Fast.ShowMsg("当前域名数量超出最大值限制！");
            }
            BLL.DomainList bndlist = new BLL.DomainList();
            //验证登陆
            if (this.BASE_Member == null)
            {
                Fast.ShowMsg("系统通知", "请您登陆,系统正为您跳转...", "user/login.aspx?returnurl=/domain/reg.aspx");
            }

            string domain = GetRequest.GetString("dom", Method.Get, "");
            if (!CommonLib.Helper.CheckRegex(domain, CommonLib.RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("系统通知", "域名格式不正确！", "");
            }

            //域名前缀
            string dp = domain;
            // The first label becomes the prefix and every later label is joined back with dots as
            // the suffix, so "abc.com.cn" gives "abc" and ".com.cn".
            string[] ds = dp.Split('.');

            string dp1 = ds[0];
            string dp2 = "";
            for (int i = 1; i < ds.Length; i++)
            {
                dp2 += "." + ds[i];
            }




            if (Request.HttpMethod.ToLower() != "post")
            {

                th.Put("isCh", CommonLib.Helper.StrIsCH(domain));

                th.Put("apiSetting", new BLL.APISetting().GetModelList(""));
                th.Put("domain", domain);
                th.Put("DomainPrefix", dp1);
                th.Put("DomainSuffix", dp2);
                th.Put("ctscript", CityHelper.GetCTScript("Agree1"));

                // Quotes in the suffix are doubled before it is placed in the SQL literal. The
                // domain type is Chinese when the name contains Chinese characters and the postfix
                // type otherwise, and the first matching row supplies the price.
                DataRowCollection priceRows = bndlist.GetList("*", -1, "b.AgentUserId  = " + AgentUserId + " and '" + dp2.Replace("'", "''") + "'=c.PostFix and d.DomainType=" + (CommonLib.Helper.StrIsCH(domain) ? (int)CommonLib.Enums.DomainType.Chinese : (int)CommonLib.Enums.DomainType.Post) + " and b.UserGrade=" + UserGrade + "", "").Tables[0].Rows;
                if (priceRows.Count == 0)
                {
                    Fast.ShowMsg("系统通知", "该域名后缀暂不支持注册！", "");
                }
                else
                {
                    th.Put("domainprice", priceRows[0]);
                }
                // Takes one record of this member, preferring auto-renewing and latest-expiring
                // domains, to prefill the registrant and region fields.
                DataRowCollection userdomain = new BLL.DomainUser().GetList("*", 1, "o.MemberId=" + BASE_Member["ID"].ToString() + "", "AutoRenew desc,ExpirationTime desc").Tables[0].Rows;

                if (userdomain.Count > 0)
                {
                    th.Put("userdomain", userdomain[0]);
                    th.Put("CTSelect", CityHelper.GetCTSelect("ctcode", "Agree1", userdomain[0]["CTCode"].ToString()));

                }
                else
                {
                    // When the member has no earlier domain, an empty model supplies blank fields
                    // and its default region code.
                    Model.DomainUser baet = new Model.DomainUser();
                    th.Put("userdomain", baet);
                    th.Put("CTSelect", CityHelper.GetCTSelect("ctcode", "Agree1", baet.CTCode));
                }
            }
            else
            {
                OrderControl.Control order = new Web.OrderControl.Domain();
                order.BuyTimeLength = GetRequest.GetInt32("Time", Method.Post, 1);
                // A missing, zero or negative term falls back to one.
                if (order.BuyTimeLength <= 0)
                {
                    order.BuyTimeLength = 1;
                }
                order.DateType = 1;
                order.IsFree = false;
                order.UserId = (int)BASE_Member["ID"];

                CommonLib.ReturnModel order_re = order.CreateOrder();

                if (order_re.ReturnState == false)
                {
                    // Only this exact insufficient-balance text leads to the funds page; any other
                    // error message gets an empty redirect target.
                    if (order_re.BackInfo.ToString() == "余额不足")
                    {

                        Fast.ShowMsg("系统通知", "购买域名失败:" + order_re.BackInfo.ToString(), "/User/pay.aspx");
                    }
                    else
                    {
                        Fast.ShowMsg("域名购买失败", "购买域名失败:" + order_re.BackInfo.ToString(), "");
                    }
                }
                else
                {
                    string ock_c = "订购域名:" + dp1;
                    // The site's order template holds a [内容] placeholder, which receives the order
                    // text.
                    ock_c = SiteSetting[0]["MailTemplate"].ToString().Replace("[内容]", ock_c);
                    Fast.SendMail(SiteSetting, "订单付款通知", ock_c, BASE_Member["Email"].ToString());
                    Fast.SendMail(SiteSetting, "订单付款通知", ock_c, SiteSetting[0]["AdminMail"].ToString());
                    Fast.ShowMsg("系统通知", "域名订单生成成功~请付款继续操作，系统正为您跳转...", "/User/pay.aspx");
                }

            }





            th.Display("Domain/reg.html");





        }
    }
}
