using System.Collections.Generic;
using System.Text;

namespace Web.PayLib.Alipay_ForthWith
{
    /// <summary>
    /// 支付宝请求:参数按名排序后 名=值&amp; 连接(空值和sign不参与),末尾接密钥取MD5(小写)为sign
    /// </summary>
    public class Service
    {
        /// <summary>
        /// 担保交易,返回自动提交的表单
        /// </summary>
        public string Create_partner_trade_by_buyer(SortedDictionary<string, string> sParaTemp)
        {
            return BuildForm("create_partner_trade_by_buyer", sParaTemp);
        }

        internal static string BuildForm(string service, SortedDictionary<string, string> pars)
        {
            Model.APISetting account = Web.API.Pay.PayAccount.Get(CommonLib.API.Pay_APIType.支付宝);
            pars["service"] = service;
            pars["partner"] = account.APIUser ?? "";
            pars["seller_email"] = account.APIEmail ?? "";
            pars["_input_charset"] = "utf-8";
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in pars)
            {
                if (!string.IsNullOrEmpty(p.Value) && p.Key != "sign" && p.Key != "sign_type")
                    sb.Append((sb.Length > 0 ? "&" : "") + p.Key + "=" + p.Value);
            }
            pars["sign"] = CommonLib.Helper.md5(sb + Web.API.Pay.PayAccount.Key(account), 32).ToLower();
            pars["sign_type"] = "MD5";
            return Web.API.Pay.PayAccount.AutoSubmitForm(Web.API.Pay.PayAccount.Gateway("Alipay"), pars);
        }
    }
}

namespace Web.API.Pay.Alipay.ForthWith
{
    /// <summary>
    /// 支付宝即时到账
    /// </summary>
    public class PayForm
    {
        public string out_trade_no = "";
        public string subject = "";
        public string body = "";
        public string total_fee = "";
        public string buyer_email = "";
        public string show_url = "";

        public void GoPay()
        {
            SortedDictionary<string, string> pars = new SortedDictionary<string, string>();
            pars.Add("out_trade_no", out_trade_no);
            pars.Add("subject", subject);
            pars.Add("body", body);
            pars.Add("total_fee", total_fee);
            pars.Add("buyer_email", buyer_email);
            pars.Add("show_url", show_url);
            pars.Add("payment_type", "1");
            System.Web.HttpContext.Current.Response.Write(Web.PayLib.Alipay_ForthWith.Service.BuildForm("create_direct_pay_by_user", pars));
        }
    }
}
