/*
 * Handles the browser's return from the gateway after payment, trusting the returned parameters
 * once their signature checks out with the merchant key. It makes no query with notify_id; the
 * amount and transaction id are read straight from the returned values. On trade_state "0" with a
 * matching merchant id, it uses the same attach parsing, TradeNO duplicate check and fen-to-yuan
 * credit as payNotifyUrl, so a transaction credited by one page is not credited again by the
 * other.
 */
using System;
using System.Data;

namespace Web.Common.CallBack.Tenpay.ForthWith
{
    /// <summary>
    /// payReturnUrl 的摘要说明。
    /// </summary>
    public class payReturnUrl : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 支付返回地址页面 return_url
        /// 处理回馈过来的数据，根据返回的状态码进行相应的处理。
        /// 
        /// 返回状态码为0表示支付成功，但是不表示对账成功，如果要达到对账成功的效果，还需要从铁
        /// 通的对账系统中查询该笔交易是否对账成功，如果该笔交易对账成功，平台可以认为该笔交易得到确认。
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {

            //创建ResponseHandler实例
            Web.API.Pay.Tenpay.ForthWith.TenpayUtil tenpayUtil = new Web.API.Pay.Tenpay.ForthWith.TenpayUtil();
            // setKey must run before isTenpaySign, which checks the returned parameters against
            // the key.
            Web.API.Pay.Tenpay.ForthWith.ResponseHandler resHandler = new Web.API.Pay.Tenpay.ForthWith.ResponseHandler(this.Context);
            resHandler.setKey(tenpayUtil.tenpay_key);

            //判断签名
            if (resHandler.isTenpaySign())
            {

                //通知id
                string notify_id = resHandler.getParameter("notify_id");

                // bargainor_id is compared with this merchant's id on success, and is shown as the
                // error value when trade_state is "3".
                string bargainor_id = resHandler.getParameter("bargainor_id");
                //商家订单号
                string out_trade_no = resHandler.getParameter("out_trade_no");

                //财付通订单号
                string transaction_id = resHandler.getParameter("transaction_id");

                //金额,以分为单位
                string total_fee = resHandler.getParameter("total_fee");
                //如果有使用折扣券，discount有值
                string discount = resHandler.getParameter("discount");
                string attach = resHandler.getParameter("attach");

                int uid;
                string[] attaches;

                uid = 0;
                // attach is split on ':' and its second part is the user id, for example
                // "a:1024:note" gives 1024.
                if (attach.Contains(":"))
                {
                    attaches = attach.Split(':');
                    uid = CommonLib.ToObj.GetInt32(attaches[1], 0);
                    string remark = attaches[2];
                }
                else
                {
                    // Without a colon, Response.End stops the page after "success", so nothing is
                    // credited.
                    Response.Write("success");
                    Response.End();
                }

                //支付结果
                string pay_result = resHandler.getParameter("trade_state");

                //判断签名及结果
                if ("0".Equals(pay_result))
                {
                    if (tenpayUtil.bargainor_id.Equals(bargainor_id))
                    {
                        BLL.TradeNO b = new BLL.TradeNO();
                        // Searches for an earlier record with the same transaction id, uid and
                        // payment type, the same lookup payNotifyUrl makes.
                        DataRowCollection rows = b.GetList("trade = '" + (transaction_id ?? "").Replace("'", "''") + "' AND uid = " + uid + " AND apitype = " + (int)CommonLib.API.Pay_APIType.财付通).Tables[0].Rows;
                        if (rows.Count <= 0)
                        {
                            Model.TradeNO tradeNO = new Model.TradeNO();
                            tradeNO.apitype = (int)CommonLib.API.Pay_APIType.财付通;
                            tradeNO.trade = transaction_id;
                            tradeNO.uid = uid;
                            b.Add(tradeNO);
                            // total_fee is in fen, so "1050" credits 10.50 yuan.
                            Web.Lib.Fast.ChangeUserMoney(CommonLib.Enums.MoneyType.Money, uid, CommonLib.ToObj.GetDecimal(total_fee, 0) / 100, "支付ID:" + transaction_id);
                        }


                        Response.Write("success");
                        // Ends the response right after "success", whether or not this visit did
                        // the credit.
                        Response.End();
                    }
                    else
                    {
                        Response.Write("订单商家错误");
                    }
                }
                else if ("3".Equals(pay_result))
                {
                    // For trade_state "3", a bargainor_id of "0" is reported as a failed payment,
                    // and any other value is HTML-encoded and shown.
                    if ("0".Equals(bargainor_id))
                    {
                        Response.Write("付款失败");
                    }
                    else
                    {
                        Response.Write("其他错误" + System.Web.HttpUtility.HtmlEncode(bargainor_id));
                    }
                }
            }
            else
            {
                Response.Write("<br/>" + "认证签名失败" + "<br/>");
            }

        }
    }
}
