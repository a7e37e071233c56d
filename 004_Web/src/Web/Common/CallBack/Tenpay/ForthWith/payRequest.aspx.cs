/*
 * Builds a signed payment order from request values and sends the browser to the payment gateway.
 * order_price is required and must parse as a number; otherwise the response ends with no output.
 * When order_no is absent, one is made from the local time plus a random string. trans_memo is
 * passed as attach, and the notify and return pages split it on ':' to find the user id to credit.
 */
using System;

namespace Web.Common.CallBack.Tenpay.ForthWith
{
	/// <summary>
	/// payRequest 的摘要说明。
	/// </summary>
    public class payRequest : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 前台请求下单页面
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            Web.API.Pay.Tenpay.ForthWith.TenpayUtil tenpayUtil = new Web.API.Pay.Tenpay.ForthWith.TenpayUtil();

            //获得请求参数
            //商家订单号
            string order_no = Request["order_no"];
            //订单金额
            string order_amount = Request["order_amount"];
            // order_price, not order_amount, sets the amount charged.
            string order_price = Request["order_price"];
            //建议采用JSON格式，用户自定义数据，支付反馈时将原样返回
            string trans_memo = Request["trans_memo"];

            // money holds yuan; multiplied by 100 it becomes total_fee in fen, so 12.5 is sent as
            // "1250".
            double money = 0d;
            // The Request indexer also searches form fields, cookies and server variables, not
            // only the query string.
            if (Request["order_price"] == null)
            {
                Response.End();
                return;
            }

            try
            {
                // A value that cannot be converted, by format or overflow, lands in the catch and
                // ends the response.
                money = System.Convert.ToDouble(order_price);
            }
            catch
            {
                Response.End();
                return;
            }

            if (order_no == null)
            {
                //创建订单号
                DateTime dt = DateTime.Now;
                // The generated number is a 14-digit local timestamp followed by
                // BuildRandomStr(4).
                order_no = dt.ToString("yyyyMMddHHmmss") + Web.API.Pay.Tenpay.ForthWith.TenpayUtil.BuildRandomStr(4);
            }
            else
            {
                order_no = Request["order_no"].ToString();
            }


            //创建RequestHandler实例
            Web.API.Pay.Tenpay.ForthWith.RequestHandler reqHandler = new Web.API.Pay.Tenpay.ForthWith.RequestHandler(this.Context);

            //初始化
            reqHandler.init();
            //设置密钥
            reqHandler.setKey(tenpayUtil.tenpay_key);
            //-----------------------------
            //设置支付网关地址
            //设置支付网关
            reqHandler.setGateUrl(Web.API.Pay.PayAccount.Gateway("Tenpay"));

            //-----------------------------
            //设置支付参数
            //-----------------------------
            //商户号
            reqHandler.setParameter("partner", tenpayUtil.bargainor_id);
            //设置商户订单号
            reqHandler.setParameter("out_trade_no", order_no);
            //设置商品价格(以分为单位)
            reqHandler.setParameter("total_fee", (money * 100).ToString());
            //设置返回url
            reqHandler.setParameter("return_url", tenpayUtil.tenpay_return);
            //设置接收财付通通知的url
            reqHandler.setParameter("notify_url", tenpayUtil.tenpay_notify);

            // The remaining parameters are fixed values or empty strings; only spbill_create_ip,
            // attach and time_start change per request.
            reqHandler.setParameter("bank_type", "DEFAULT");
            reqHandler.setParameter("fee_type", "1");
            //用户的ip
            reqHandler.setParameter("spbill_create_ip", this.Page.Request.UserHostAddress);
            reqHandler.setParameter("transport_fee", "0");
            reqHandler.setParameter("subject", "在线充值");
            reqHandler.setParameter("cur_type", "1");
            reqHandler.setParameter("bank_mchnt", "1");
            reqHandler.setParameter("bank_billno", "1");
            reqHandler.setParameter("product_fee", "0");
            //设置自定义数据(支付反馈时将原样返回)
            reqHandler.setParameter("attach", trans_memo ?? "");
            reqHandler.setParameter("sp_billno", "0");
            reqHandler.setParameter("agent_type", "0");
            // time_start uses local server time in the same 14-digit format as generated order
            // numbers.
            reqHandler.setParameter("time_start", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            reqHandler.setParameter("time_expire", "");
            reqHandler.setParameter("transport_desc", "");
            reqHandler.setParameter("trans_type", "");
            reqHandler.setParameter("trade_state", "0");
            reqHandler.setParameter("agentid", "");
            reqHandler.setParameter("transaction_id", "0");
            reqHandler.setParameter("auth_time", "");
            reqHandler.setParameter("confirm_time", "");
            reqHandler.setParameter("bill_id", "");

            //获取请求带参数的url
            string requestUrl = reqHandler.getRequestURL();
            //设置返回结果
            string HTMLResult = "<script type='text/javascript'>window.location.href='" + System.Web.HttpUtility.JavaScriptStringEncode(requestUrl) + "'</script>";
            // JavaScriptStringEncode escapes the URL so that it can sit inside the single-quoted
            // script string.
            Response.Write(HTMLResult);

            // The URL is also printed, HTML-encoded, after the redirect script.
            Response.Write("<br/>requestUrl:" + System.Web.HttpUtility.HtmlEncode(requestUrl) + "<br>");
        }
	}
}
