/*
 * Handles a member's balance top-up: a GET renders pay.htm with the enabled payment platforms, and
 * a POST either hands an amount to one of four online payment helpers or redeems a prepaid card.
 * The hit query value picks the path and defaults to the online branch when absent. Most online
 * helpers take a 32-character GUID as order number and a title built from the first SiteSetting
 * row's SiteTitle plus the member name, then pass control to their gateway object. Card redemption
 * looks the card up, credits the member's Store money through Fast.ChangeUserMoney, then marks the
 * card used.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using CommonLib;
using Web.Lib;
namespace Web.User
{
    /// <summary>
    /// 充值页
    /// </summary>
    public class pay : MemberInfo
    {
        #region 在线充值==================
        #region 财付通充值
        /// <summary>
        /// 财付通充值
        /// </summary>
        protected void Tenpay(decimal paymoney)
        {
            // Supplies the key, partner number and the return and notify addresses that the
            // request handler below is given.
            Web.API.Pay.Tenpay.ForthWith.TenpayUtil TenpayUtil = new Web.API.Pay.Tenpay.ForthWith.TenpayUtil(); //获取配置文件

            /// -----------------------------
            // 订单号
            string Sporder_id = CommonLib.Helper.getGUID(32);

            // 商品标题
            string Ftotal_fee = ((DataRowCollection)SiteSetting)[0]["SiteTitle"] + "用户" + BASE_Member["UserName"];

            // Rounds to two decimals with the default banker's rounding, so 12.345 becomes 12.34
            // and 12.355 becomes 12.36.
            decimal gpoint = Math.Round(paymoney, 2);

            // 商品描述
            string time_start = "用户ID:" + BASE_Member["id"] + ":" + BASE_Member["UserName"];

            //创建RequestHandler实例
            Web.API.Pay.Tenpay.ForthWith.RequestHandler reqHandler = new Web.API.Pay.Tenpay.ForthWith.RequestHandler(this.Context);
            //初始化
            reqHandler.init();
            //设置密钥
            reqHandler.setKey(TenpayUtil.tenpay_key);

            // The handler is initialised and keyed before the gateway and parameters are set, and
            // getRequestURL is called only after every parameter is in place.
            reqHandler.setGateUrl(Web.API.Pay.PayAccount.Gateway("Tenpay"));

            //-----------------------------
            //设置支付参数 
            //-----------------------------
            reqHandler.setParameter("partner", TenpayUtil.bargainor_id); //商户号
            reqHandler.setParameter("out_trade_no", Sporder_id);
            // The amount goes out in fen, so 12.34 becomes 1234.00 and then the string "1234".
            reqHandler.setParameter("total_fee", Math.Round((gpoint * 100), 0).ToString()); //商品总金额,以分为单位
            reqHandler.setParameter("return_url", TenpayUtil.tenpay_return);  //返回处理地址
            reqHandler.setParameter("notify_url", TenpayUtil.tenpay_notify);  //返回处理地址

            reqHandler.setParameter("body", time_start); //商品名称 
            reqHandler.setParameter("bank_type", "DEFAULT");  	  //银行类型(中介担保时此参数无效) 
            // Taken from the incoming request, so it is the member's address as seen by this
            // server.
            reqHandler.setParameter("spbill_create_ip", this.Page.Request.UserHostAddress);   //用户的公网ip，不是商户服务器IP
            reqHandler.setParameter("fee_type", "1");              //币种 
            reqHandler.setParameter("subject", ((DataRowCollection)SiteSetting)[0]["SiteTitle"] + "用户" + BASE_Member["UserName"]);          //商品标题 
            reqHandler.setParameter("sign_type", "MD5");           //签名方式 
            reqHandler.setParameter("service_version", "1.0");     //版本号
            reqHandler.setParameter("input_charset", "UTF-8");     //字符集
            reqHandler.setParameter("sign_key_index", "1");          //密钥序号
            // Carries the same member ID and name string as body, so both fields identify the
            // member.
            reqHandler.setParameter("attach", time_start);         //附加数据
            reqHandler.setParameter("product_fee", "118");         //商品费用
            reqHandler.setParameter("transport_fee", "118");       //物流费用
            // Local server time in the yyyyMMddHHmmss form, e.g. 20240105093000 style fourteen
            // digits.
            reqHandler.setParameter("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));  //当前时间 yyyyMMddHHmmss
            reqHandler.setParameter("time_expire", "");            //订单失效时间
            reqHandler.setParameter("buyer_id", "");               //买方帐号
            reqHandler.setParameter("goods_tag", "");              //商品标记
            reqHandler.setParameter("trade_mode", "1");            //交易模式
            reqHandler.setParameter("transport_desc", "");         //物流说明
            reqHandler.setParameter("trans_type", "1");            //交易类型
            reqHandler.setParameter("agentid", "");                //平台ID
            reqHandler.setParameter("agent_type", "");             //代理模式
            reqHandler.setParameter("seller_id", "");              //卖家商户号

            //-----------------------------
            //获取请求URL
            //-----------------------------
            string requestUrl = reqHandler.getRequestURL();

            // Passing true ends the response here, so nothing after this call in Tenpay or
            // Page_Load runs for this request.
            Response.Redirect(requestUrl, true);
        }
        #endregion

        #region 支付宝充值
        /// <summary>
        /// 支付宝充值
        /// </summary>
        protected void AliPay(decimal paymoney)
        {
            Web.API.Pay.Alipay.ForthWith.PayForm PayForm = new Web.API.Pay.Alipay.ForthWith.PayForm();

            // Uses the same member ID and name text as the other providers' description fields.
            PayForm.body = "用户ID:" + BASE_Member["id"] + ":" + BASE_Member["UserName"];
            PayForm.buyer_email = BASE_Member["Email"].ToString();
            PayForm.out_trade_no = CommonLib.Helper.getGUID(32);
            // Built from the request host with a fixed http scheme and no port.
            PayForm.show_url = "http://" + Request.Url.Host;
            PayForm.subject = ((DataRowCollection)SiteSetting)[0]["SiteTitle"] + "用户" + BASE_Member["UserName"];
            // Sent in yuan with two decimals, unlike Tenpay's fen, so 12.345 is sent as "12.34".
            PayForm.total_fee = Math.Round(paymoney, 2).ToString();
            PayForm.GoPay();
        }
        #endregion

        #region 易宝充值
        /// <summary>
        /// Builds the YeePay order through the Buy object: merchant ID, buy URL, then an HMAC over
        /// the order fields, with the return address pointing at the YeePay callback page on the current
        /// host and port.
        /// </summary>
        protected void YeePay(decimal paymoney)
        {
            // Set before the Buy object is used so any text written to this response is encoded as
            // GB2312.
            Response.ContentEncoding = Encoding.GetEncoding("gb2312");
            Web.API.Pay.YeePay.icc.Buy by = new Web.API.Pay.YeePay.icc.Buy();

            by.GetMerId();
            //	订单号 --这是随机生成的数
            string cmd = CommonLib.Helper.getGUID(32);
            //	交易金额  --这是手动填写的数
            string amount = Math.Round(paymoney, 2).ToString();
            //	货币类型
            string cur = "CNY";
            // 商品名称
            string productname = ((DataRowCollection)SiteSetting)[0]["SiteTitle"] + "用户" + BASE_Member["UserName"];
            // 商品种类
            string productcat = "";
            // 商品描述
            string productDesc = "";
            // 返回URL
            string returnurl = "http://" + Request.Url.Host + ":" + Request.Url.Port + "/Common/CallBack/YeePay/ForthWith/CallBack.aspx";
            //	业务类型 
            string paycat = "118";
            // 用户标识
            string user_ip = "";
            //		送货地址标识 0为不需要地址，1为需要，
            string cod = "1";
            by.GetBuyUrl();
            //填入各个表单域的值
            by.CreateBuyHmac(cmd, amount, cur, productname,
                    productcat, productDesc, returnurl,
                    paycat, "用户ID:" + BASE_Member["id"] + ":" + BASE_Member["UserName"], user_ip, cod);

        }
        #endregion

        #region 网银快速充值
        protected void ChinaBank(decimal paymoney)
        {
            Web.API.Pay.ChinaBank.PayForm PayForm = new Web.API.Pay.ChinaBank.PayForm();

            //发送的网银支付平台信息
            PayForm.remark1 = SiteSetting[0]["SiteTitle"] + "在线充值,用户帐号:" + BASE_Member["UserName"] + ":" + BASE_Member["id"];
            // Unlike the other helpers the amount is passed unrounded, so 12.345 goes out as
            // "12.345".
            PayForm.v_amount = paymoney.ToString();
            // The order number is a time stamp to the ten-thousandth of a second followed by the member ID, not a GUID.
            PayForm.v_oid = DateTime.Now.ToString("yyyyMMddHHmmssffff") + BASE_Member["id"];
            PayForm.CreateForm();
        }
        #endregion

        /// <summary>
        /// Redeems the card number posted in logpwd; each check below shows a message through
        /// Fast.ShowMsg before the next step.
        /// </summary>
        protected void PayWithCard()
        {
            string CardNO = GetRequest.GetString("logpwd", CommonLib.Method.Post, "");
            // IsMatch succeeds when the input contains a run of 16 letters or digits (the card numbers the admin makes) anywhere in
            // it.
            Regex reg = new Regex("([a-zA-Z0-9]{16})");
            BLL.MoneyCard cardBll = new BLL.MoneyCard();

            if (!reg.IsMatch(CardNO))
            {
                Fast.ShowMsg("", "充值卡号码不合法！", "");
            }

            // Doubles backslashes and single quotes because the value is placed inside a quoted
            // literal in the filter text.
            string safeCardNO = CardNO.Replace("\\", "\\\\").Replace("'", "''");
            Model.MoneyCard card = cardBll.GetModel("CardNO = '" + safeCardNO + "' ");

            if (card==null)
            {
                Fast.ShowMsg("", "充值卡不存在！", "");
            }

            if (card.IsUsed)
            {
                Fast.ShowMsg("", "充值卡已经被使用！", "");
            }

            // Compares against today's date, so a card whose ExpireTime is today's midnight still
            // passes, while yesterday's fails.
            if (card.ExpireTime < DateTime.Now.Date)
            {
                Fast.ShowMsg("", "充值卡已经过期！", "");
            }

            // The balance is credited before the card row is marked used, and the log text carries
            // the card number.
            Fast.ChangeUserMoney(CommonLib.Enums.MoneyType.Store, (int)BASE_Member["id"], card.CardMoney, "使用充值卡充值#" + card.CardNO);

            //更改充值卡使用信息
            card.UserName = BASE_Member["UserName"].ToString();
            // Stores the date only, matching the date-level expiry check above.
            card.UsedTime = DateTime.Now.Date;
            card.IsUsed = true;
            cardBll.Update(card);

            // The "1" flag and the current path send the member back to this page after the
            // message.
            Fast.ShowMsg("1", "充值成功。点击确定返回您的帐户中心", Request.Path);
        }
        #endregion WEB=
        /// <summary>
        /// POST requests are handled and then return without rendering; only other methods reach
        /// the template code at the end.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {            
            if (Request.HttpMethod.ToLower() == "post")
            {
                // The action comes from the query string, not the form, and defaults to "PayID"
                // when missing.
                string act = GetRequest.GetString("hit", CommonLib.Method.Get, "PayID");
                if (act == "PayID")
                {            
                    //获得充值金额
                    decimal todpoint = GetRequest.GetDecimal("balance", CommonLib.Method.Post, 0);

                    //获得充值类别
                    int paytypeid = GetRequest.GetInt32("paytypeid", CommonLib.Method.Post, 0);

                    // A missing or unparseable balance reads as 0, so it fails this 0.01 minimum.
                    if (todpoint < Convert.ToDecimal("0.01"))
                    {
                        Fast.ShowMsg("", "充值金额不能为空！", "");
                    }
                   
                    // A numeric string always parses, even for an undefined value such as the
                    // default 0, which then matches no case below and nothing is sent.
                    CommonLib.API.Pay_APIType InterFaceType = (CommonLib.API.Pay_APIType)System.Enum.Parse(typeof(CommonLib.API.Pay_APIType), paytypeid.ToString());

                    switch (InterFaceType)
                    {
                        case CommonLib.API.Pay_APIType.阿里支付:
                            AliPay(todpoint);
                            break;
                        case CommonLib.API.Pay_APIType.财付通:
                            Tenpay(todpoint);
                            break;
                        case CommonLib.API.Pay_APIType.易宝支付:
                            YeePay(todpoint);
                            break;
                        case CommonLib.API.Pay_APIType.网银在线:
                            ChinaBank(todpoint);
                            break;
                    }
                }
                else
                {
                    // Any hit value other than "PayID" is treated as a card redemption.
                    PayWithCard();
                }
                return;
            }
            BLL.APISetting interfaceBLL = new BLL.APISetting();
            // Lists only enabled API settings whose use type equals the payment platform value of
            // APIUseType.
            th.Put("InterFaceList", interfaceBLL.GetList("UseThis=1 and UseType="+((int)CommonLib.API.APIUseType.支付平台)));
            th.Display("pay.htm");
        }
    }
}
