using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Web.API.Pay.YeePay.utils
{
    public class FormatQueryString
    {
        public static string GetQueryString(string name)
        {
            return HttpContext.Current.Request.QueryString[name] ?? "";
        }
    }
}

namespace Web.API.Pay.YeePay.icc
{
    /// <summary>
    /// 易宝回调的结果;签名不符时ErrMsg不为空
    /// </summary>
    public class BuyCallbackResult
    {
        public string R0_Cmd, R1_Code, R2_TrxId, R3_Amt, R4_Cur, R5_Pid, R6_Order, R7_Uid, R8_MP, R9_BType, Rp_PayDate, ErrMsg;
    }

    /// <summary>
    /// 易宝支付:请求和回调都以商户密钥对各字段依次连接后的串做HMAC-MD5(小写十六进制)
    /// </summary>
    public class Buy
    {
        private string merId = "";
        private string key = "";
        private string buyUrl = "";

        public Buy()
        {
            Model.APISetting account = PayAccount.Get(CommonLib.API.Pay_APIType.易宝支付);
            key = PayAccount.Key(account);
        }

        public string GetMerId()
        {
            return merId = PayAccount.Get(CommonLib.API.Pay_APIType.易宝支付).APIUser ?? "";
        }

        public string GetBuyUrl()
        {
            return buyUrl = PayAccount.Gateway("YeePay");
        }

        private string Hmac(params string[] values)
        {
            using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.GetEncoding("gb2312").GetBytes(string.Concat(values)));
                return System.BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 签名并输出提交到易宝网关的表单
        /// </summary>
        public void CreateBuyHmac(string order, string amount, string cur, string productName, string productCat, string productDesc,
            string returnUrl, string frpId, string mp, string userIp, string saf)
        {
            SortedDictionary<string, string> pars = new SortedDictionary<string, string>();
            pars.Add("p0_Cmd", "Buy");
            pars.Add("p1_MerId", merId);
            pars.Add("p2_Order", order);
            pars.Add("p3_Amt", amount);
            pars.Add("p4_Cur", cur);
            pars.Add("p5_Pid", productName);
            pars.Add("p6_Pcat", productCat);
            pars.Add("p7_Pdesc", productDesc);
            pars.Add("p8_Url", returnUrl);
            pars.Add("p9_SAF", saf);
            pars.Add("pa_MP", mp);
            pars.Add("pd_FrpId", frpId);
            pars.Add("pe_Ip", userIp);
            pars.Add("hmac", Hmac("Buy", merId, order, amount, cur, productName, productCat, productDesc, returnUrl, saf, mp, frpId, userIp));
            HttpContext.Current.Response.Write(PayAccount.AutoSubmitForm(buyUrl, pars));
        }

        public BuyCallbackResult VerifyCallback(string r0_Cmd, string p1_MerId, string r1_Code, string r2_TrxId, string r3_Amt, string r4_Cur,
            string r5_Pid, string r6_Order, string r7_Uid, string r8_MP, string r9_BType, string rp_PayDate, string hmac)
        {
            BuyCallbackResult r = new BuyCallbackResult
            {
                R0_Cmd = r0_Cmd, R1_Code = r1_Code, R2_TrxId = r2_TrxId, R3_Amt = r3_Amt, R4_Cur = r4_Cur, R5_Pid = r5_Pid, R6_Order = r6_Order,
                R7_Uid = r7_Uid, R8_MP = r8_MP, R9_BType = r9_BType, Rp_PayDate = rp_PayDate, ErrMsg = ""
            };
            if (hmac != Hmac(p1_MerId, r0_Cmd, r1_Code, r2_TrxId, r3_Amt, r4_Cur, r5_Pid, r6_Order, r7_Uid, r8_MP, r9_BType))
            {
                r.ErrMsg = "交易签名无效";
            }
            return r;
        }

        public void logstr(string order, string query, string info)
        {
            CommonLib.Helper.WriteTxtLog("易宝回调 " + order + " " + query + " " + info);
        }
    }
}
