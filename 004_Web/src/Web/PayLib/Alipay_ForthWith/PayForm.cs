/*
 * Collects an order's goods, price, logistics and consignee details as public string fields. Go
 * packs them into a key-sorted parameter map, passes it to Service.Create_partner_trade_by_buyer
 * and writes the returned HTML straight into the current HTTP response. Callers set the fields
 * first, then call Go.
 */
using System.Collections.Generic;
using System.Linq;

namespace Web.PayLib.Alipay_ForthWith
{
    public class PayForm
    {
        public string out_trade_no = "";//商户网站唯一订单号
        public string subject = "";//商品名称
        public string body = "";//商品描述
        public string price = "";//商品单价
        public string logistics_fee = "0.00";//物流费用
        public string logistics_type = "EXPRESS";//物流类型
        public string logistics_payment = "SELLER_PAY";//物流支付方式
        public string quantity = "1";//购买数量
        public string receive_name = "";//收货人姓名
        public string receive_address = "";//收货人地址
        public string receive_zip = "";//收货人邮编
        public string receive_phone = "";//收货人电话
        public string receive_mobile = "";//收货人手机号码
        /// <summary>
        /// This runs when the object is constructed, so a PayForm can only be created while
        /// HttpContext.Current holds a request. The value is just the request's host name.
        /// </summary>
        public string show_url = string.Concat("", System.Web.HttpContext.Current.Request.Url.Host, "");//商品展示地址

        public void Go()
        {
            // SortedDictionary orders the keys whatever order Add is called in. Add throws on a
            // repeated key, so each parameter name is added exactly once.
            SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();
            sParaTemp.Add("body", body);
            sParaTemp.Add("logistics_fee", logistics_fee);
            sParaTemp.Add("logistics_payment", logistics_payment);
            sParaTemp.Add("logistics_type", logistics_type);
            sParaTemp.Add("out_trade_no", out_trade_no);
            // Fixed at "1"; no field sets it.
            sParaTemp.Add("payment_type", "1");
            sParaTemp.Add("price", price);
            sParaTemp.Add("quantity", quantity);
            sParaTemp.Add("receive_address", receive_address);
            sParaTemp.Add("receive_mobile", receive_mobile);
            sParaTemp.Add("receive_name", receive_name);
            sParaTemp.Add("receive_phone", receive_phone);
            sParaTemp.Add("receive_zip", receive_zip);
            sParaTemp.Add("show_url", show_url);
            sParaTemp.Add("subject", subject);

            //建立请求
            Service aliClass = new Service();
            string sHtmlText = aliClass.Create_partner_trade_by_buyer(sParaTemp);
            System.Web.HttpContext.Current.Response.Write(sHtmlText);
        }
    }
}
