/*
 * Handles the server-to-server payment notification. It first checks the signature of the incoming
 * parameters with the merchant key. It then asks the verification gateway whether the notify_id is
 * genuine, and checks the signature and retcode of that reply. When trade_state is "0" and the
 * merchant id matches, it credits the user once per transaction id. The user id comes from the
 * colon-separated attach value that payRequest sends as trans_memo, and each credit is recorded in
 * TradeNO so that repeated notifications for the same transaction do not credit twice.
 */
using System;
using System.Data;

namespace Web.Common.CallBack.Tenpay.ForthWith
{
    /// <summary>
    /// payNotifyUrl 的摘要说明。
    /// </summary>
    public class payNotifyUrl : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 支付返回地址页面 notify_url
        /// 处理回馈过来的数据，根据返回的状态码进行相应的处理。
        /// 
        /// 返回状态码为0表示支付成功，但是不表示对账成功，如果要达到对账成功的效果，还需要从铁
        /// 通的对账系统中查询该笔交易是否对账成功，如果该笔交易对账成功，平台可以认为该笔交易得到确认。
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // TenpayUtil supplies the key used by all three signature steps and the merchant id
            // sent to the gateway and compared against the notification.
            Web.API.Pay.Tenpay.ForthWith.TenpayUtil tenpayUtil = new Web.API.Pay.Tenpay.ForthWith.TenpayUtil();
            // ResponseHandler reads this request's parameters, and setKey must run before
            // isTenpaySign, which needs the key.
            Web.API.Pay.Tenpay.ForthWith.ResponseHandler resHandler = new Web.API.Pay.Tenpay.ForthWith.ResponseHandler(this.Context);
            resHandler.setKey(tenpayUtil.tenpay_key);

            //判断签名
            if (resHandler.isTenpaySign())
            {
                //通知id
                string notify_id = resHandler.getParameter("notify_id");
                
                //------------------------------
                //设置请求参数
                //------------------------------
                Web.API.Pay.Tenpay.ForthWith.RequestHandler queryReq = new Web.API.Pay.Tenpay.ForthWith.RequestHandler(this.Context);
                // init is called before the key, gateway and parameters are set, the same order
                // payRequest uses.
                queryReq.init();
                queryReq.setKey(tenpayUtil.tenpay_key);
                // The gateway is looked up under "TenpayVerify", a different entry from the
                // "Tenpay" one used to place orders.
                queryReq.setGateUrl(Web.API.Pay.PayAccount.Gateway("TenpayVerify"));
                queryReq.setParameter("partner", tenpayUtil.bargainor_id);
                // Only partner and notify_id are sent, and the gateway's reply carries the order
                // details read below.
                queryReq.setParameter("notify_id", notify_id);

                //向财付通请求验证通知过来的id是否有效
                Web.API.Pay.Tenpay.ForthWith.TenpayHttpClient httpClient = new Web.API.Pay.Tenpay.ForthWith.TenpayHttpClient();
                // If call() returns false, the else branch writes the error info and response code
                // instead of processing the payment.
                httpClient.setTimeOut(5);
                //设置请求内容
                httpClient.setReqContent(queryReq.getRequestURL());

                //后台调用
                if (httpClient.call())
                {
                    //设置结果参数
                    Web.API.Pay.Tenpay.ForthWith.ClientResponseHandler queryRes = new Web.API.Pay.Tenpay.ForthWith.ClientResponseHandler();
                    // The reply body is parsed first, and the key is set before isTenpaySign
                    // checks the reply's signature.
                    queryRes.setContent(httpClient.getResContent());


                    //判断签名及结果
                    queryRes.setKey(tenpayUtil.tenpay_key);
                    if (queryRes.isTenpaySign())
                    {
                        //商家订单号
                        string out_trade_no = queryRes.getParameter("out_trade_no");
                        ////财付通订单号
                        string transaction_id = queryRes.getParameter("transaction_id");
                        ////金额,以分为单位
                        string money = queryRes.getParameter("total_fee");
                        ////如果有使用折扣券，discount有值，total_fee+discount=原请求的total_fee
                        string discount = queryRes.getParameter("discount");

                        // trade_state, bargainor_id and attach are read from the incoming
                        // notification, while the order number, transaction id and amount above
                        // come from the verified query reply.
                        string trade_state = resHandler.getParameter("trade_state");

                        string bargainor_id = resHandler.getParameter("bargainor_id");

                        string attach = resHandler.getParameter("attach");
  
                        //判断签名及结果
                        if ("0".Equals(queryRes.getParameter("retcode")))
                        {
                            //只有交易成功
                            if ("0".Equals(trade_state))
                            {
                                //注意交易单不要重复处理


                                if (tenpayUtil.bargainor_id.Equals(bargainor_id))
                                {
                                    int uid;
                                    string[] attaches;

                                    // uid stays 0 unless attach holds a colon.
                                    uid = 0;
                                    // attach is split on ':' and its second part is the user id,
                                    // so "a:1024:note" gives uid 1024, with 0 passed to GetInt32
                                    // as the default.
                                    if (attach.Contains(":"))
                                    {
                                        attaches = attach.Split(':');
                                        uid = CommonLib.ToObj.GetInt32(attaches[1], 0);
                                        string remark = attaches[2];
                                    }
                                    else
                                    {
                                        // With no colon the page answers "success", and
                                        // Response.End stops the page here, so nothing is recorded
                                        // or credited.
                                        Response.Write("success");
                                        Response.End();
                                    }
                                    BLL.TradeNO b = new BLL.TradeNO();
                                    // Looks for an earlier record with the same transaction id,
                                    // uid and payment type. A null transaction id becomes empty,
                                    // and single quotes are doubled inside the quoted value.
                                    DataRowCollection rows = b.GetList("trade = '" + (transaction_id ?? "").Replace("'", "''") + "' AND uid = " + uid + " AND apitype = " + (int)CommonLib.API.Pay_APIType.财付通).Tables[0].Rows;
                                    // Only the first notification for a transaction records it and
                                    // credits the user; later ones skip straight to "success".
                                    if (rows.Count <= 0)
                                    {
                                        Model.TradeNO tradeNO = new Model.TradeNO();
                                        tradeNO.apitype = (int)CommonLib.API.Pay_APIType.财付通;
                                        tradeNO.trade = transaction_id;
                                        tradeNO.uid = uid;
                                        b.Add(tradeNO);
                                        // total_fee is in fen, so dividing by 100 gives yuan:
                                        // "1050" credits 10.50, with the transaction id in the
                                        // remark.
                                        Web.Lib.Fast.ChangeUserMoney(CommonLib.Enums.MoneyType.Money, uid, CommonLib.ToObj.GetDecimal(money, 0) / 100, "支付ID:" + transaction_id);
                                    }
                                    // "success" is written whether or not this call did the
                                    // credit.
                                    Response.Write("success");
                                }
                                else
                                {
                                    // The notification came with a merchant id other than this
                                    // one, so nothing is credited.
                                    Response.Write("订单商家错误");
                                }
                            }
                            else if("3".Equals(trade_state))
                            {
                                int state = System.Convert.ToInt32(bargainor_id);
                                // Every listed case only breaks, so for any value the branch goes
                                // on to write "success".
                                switch (state)
                                {
                                    //0—失败
                                    case 0:
                                        break;
                                    //1—提交成功
                                    case 1:
                                        break;
                                    //2—处理中
                                    case 2:
                                        break;
                                    //3—等待付款
                                    case 3:
                                        break;
                                    //4—已取消
                                    case 4:
                                        break;
                                    //5—已撤销
                                    case 5:
                                        break;
                                    //6—已付款
                                    case 6:
                                        break;
                                    //7—已转账
                                    case 7:
                                        break;
                                    //8—已冻结
                                    case 8:
                                        break;
                                    //9—已解冻
                                    case 9:
                                        break;
                                    //10—已退款
                                    case 10:
                                        break;
                                }
                                Response.Write("success");
                            }
                        }
                        else
                        {
                            //错误时，返回结果未签名，记录retcode、retmsg看失败详情。
                            Response.Write("验证签名失败或id无效");
                            // retcode is HTML-encoded before it is echoed into the response.
                            Response.Write("retcode:" + System.Web.HttpUtility.HtmlEncode(queryRes.getParameter("retcode")));
                        }
                    }
                    else
                    {
                        // The verification reply failed its signature check, so nothing from it is
                        // used.
                        Response.Write("认证签名失败");
                    }
                }
                else
                {
                    //通信失败
                    Response.Write("后台调用通信失败");
                    // The error info and response code are written because the request may have
                    // been processed even though no reply arrived.
                    Response.Write("<br/>errInfo:" + httpClient.getErrInfo()+"<br>");

                    //有可能因为网络原因，请求已经处理，但未收到应答。
                    Response.Write(httpClient.getResponseCode() + "<br>");
                }
            }
            else
            {
                // The incoming notification failed its signature check, so no verification query
                // is made.
                Response.Write("<br/>" + "认证签名失败" + "<br/>");
            }

            // Ends the response for every path that reaches here.
            Response.End();
        }
    }
}
