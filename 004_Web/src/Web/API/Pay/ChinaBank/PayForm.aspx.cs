/*
 * Builds an HTML form of hidden fields that posts an order to the payment gateway, writes it to
 * the current response, and then ends the response. A caller sets the public amount, order number
 * and remark fields on a new instance and calls CreateForm during a web request. The constructor
 * captures AgentUserId, which selects the stored gateway setting. CreateForm takes the merchant
 * number and key from that setting, makes an order number if none was set, signs the key fields
 * with MD5, and writes every value attribute-encoded.
 */
using System;
using CommonLib;
using Model;
namespace Web.API.Pay.ChinaBank
{
    public class PayForm
    {
        /// <summary>
        /// Input from the caller. It is parsed and checked only in CreateForm. The digest uses the
        /// amount rounded to two places, exactly as it is posted.
        /// </summary>
        public string v_amount;         //订单实际支付金额，以元为单位.精度到小数点后两位
        protected string v_moneytype;     //币种，订单实际支付币种，
        protected string v_md5info;       //对订单信息进行md5签名后的摘要
        protected string v_mid;           //商户编号，由大额支付联行开户后分配的15位数字
        protected string v_url;           //Notify URL/支付成功返回商户URL
        /// <summary>
        /// Optional input. If it is null or empty, CreateForm replaces it with a generated number,
        /// and the caller can read the result afterwards.
        /// </summary>
        public string v_oid;            //商户定单号，商户用该号在商户的系统中查询定位定单,货物清单。
        protected string v_rcvname;       //收货人
        protected string v_rcvaddr;       //收货地址
        protected string v_rcvtel;        //收货人电话
        protected string v_rcvpost;       //收货人邮编
        protected string v_rcvemail;      //收货人Email
        protected string v_rcvmobile;     //收货人手机号
        protected string v_ordername;     //订货人姓名
        protected string v_orderaddr;     //订货人地址
        protected string v_ordertel;      //订货人电话
        protected string v_orderpost;     //订货人邮编
        protected string v_orderemail;    //订货人Email
        protected string v_ordermobile;   //订货人手机
        public string remark1;          //备注字段1
        public string remark2;          //备注字段2

        /// <summary>
        /// Read once at construction. CreateForm uses it as the SysId filter when it looks up the
        /// gateway setting.
        /// </summary>
        int AgentUserId;
        public PayForm()
        {
            AgentUserId = BLL.SysApplication.AgentUser();
        }
        public void CreateForm()
        {
            BLL.APISetting bll = new BLL.APISetting();
            // The setting is matched on gateway type, online-pay use type and SysId. If GetModel
            // yields null, the next line throws.
            Model.APISetting apiModel = bll.GetModel("APIType=" + (int)CommonLib.API.Pay_APIType.ChinaBank
                + " and UseType=" + (int)CommonLib.API.APIUseType.PayOnline
                + " and AgentUserId=" + AgentUserId);
            v_mid = apiModel.APIUser;       //商户编号
            // Built from the host and port of the current request with a fixed http scheme. It
            // therefore needs HttpContext.Current, and it becomes part of the signed string.
            v_url = "http://" + System.Web.HttpContext.Current.Request.Url.Authority + "/API/Pay/ChinaBank/AffirmPay.aspx";    //设定返回且要求检验的URL
            // The stored password goes through DecryptDES. The result is only mixed into the
            // digest and is never written to the form.
            string pay_md5 = CommonLib.Helper.DecryptDES(apiModel.APIPassWord);//商户支付密钥
            // The generated number is an eight-digit date, then the merchant number, then a
            // six-digit time. With a 15-digit merchant number this gives 8 + 15 + 6 = 29
            // characters.
            if (v_oid == null || v_oid.Equals(""))    //如果没有传入，则自动生成
            {
                DateTime dt = DateTime.Now;
                string year = dt.ToString("yyyyMMdd");
                string ms = dt.ToString("HHmmss");//注意H要大写，为了生成24小时制
                v_oid = year + v_mid + ms;
            }
            // This is set before signing because the digest joins amount, money type, order
            // number, merchant number, return URL and key in that fixed order. The joined text is
            // hashed and kept as upper-case MD5 hex.
            v_moneytype = "0";
            //进行摘要签名，供平台校验用
            string v_amountText = Math.Round(ToObj.GetDecimal(v_amount, 0), 2).ToString();
            string v_md5str = v_amountText + v_moneytype + v_oid + v_mid + v_url + pay_md5;
            //MD5
            v_md5info = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(v_md5str, "md5").ToUpper();
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();
            sbHtml.Append("<HTML><HEAD><TITLE>BILL</TITLE>");
            // Declares the page encoding as gb2312.
            sbHtml.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"></HEAD>");
            sbHtml.Append("<FORM ACTION='" + Web.API.Pay.PayAccount.Gateway("ChinaBank") + "' METHOD=post name='E_FORM'>");
            // Each required value is passed to ShowMsg with a message just before its own hidden
            // field is appended.
            if (string.IsNullOrEmpty(v_md5info))
            {
                Lib.Fast.ShowMsg("摘要为空值");
            }
            sbHtml.Append("<input type='hidden' name='v_md5info' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_md5info) + "'>");
            if (string.IsNullOrEmpty(v_mid))
            {
                Lib.Fast.ShowMsg("商户号为空值");
            }
            sbHtml.Append("<input type='hidden' name='v_mid' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_mid) + "'>");
            if (string.IsNullOrEmpty(v_oid))
            {
                Lib.Fast.ShowMsg("订单号为空值");
            }
            sbHtml.Append("<input type='hidden' name='v_oid' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_oid) + "'>");
            // The amount is parsed by ToObj.GetDecimal with 0 as the default argument and must
            // come out greater than zero.
            if (ToObj.GetDecimal(v_amount, 0) <= 0)
            {
                Lib.Fast.ShowMsg("订单金额应该大于0");
            }
            // Math.Round to two places uses banker's rounding, so 12.345 is written as 12.34 and
            // 12.355 as 12.36.
            sbHtml.Append("<input type='hidden' name='v_amount' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_amountText) + "'>");
            if (string.IsNullOrEmpty(v_moneytype))
            {
                Lib.Fast.ShowMsg("交易类型为空值");
            }
            sbHtml.Append("<input type='hidden' name='v_moneytype' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_moneytype) + "'>");

            if (string.IsNullOrEmpty(v_url))
            {
                Lib.Fast.ShowMsg("返回URL为空值");
            }
            sbHtml.Append("<input type='hidden' name='v_url' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_url) + "'>");
            //=========================订单备注=================
            sbHtml.Append("<input type='hidden' name='remark1' value='" + System.Web.HttpUtility.HtmlAttributeEncode(remark1) + "'>");
            // The remarks and the recipient and buyer fields below are written without checks and
            // are not part of the digest.
            sbHtml.Append("<input type='hidden' name='remark2' value='" + System.Web.HttpUtility.HtmlAttributeEncode(remark2) + "'>");
            //==========================接收者消息============
            sbHtml.Append("<input type='hidden' name='v_rcvname' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvname) + "'>");      //收货人
            sbHtml.Append("<input type='hidden' name='v_rcvaddr' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvaddr) + "'>");      //收货地址
            sbHtml.Append("<input type='hidden' name='v_rcvtel' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvtel) + "'>");        //收货人电话
            sbHtml.Append("<input type='hidden' name='v_rcvpost' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvpost) + "'>");      //收货人邮编
            sbHtml.Append("<input type='hidden' name='v_rcvemail' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvemail) + "'>");    //收货人/Email
            sbHtml.Append("<input type='hidden' name='v_rcvmobile' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_rcvmobile) + "'>");  //收货人手机号
            //=======================订购人消息===========================================
            sbHtml.Append("<input type='hidden' name='v_ordername' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_ordername) + "'>");      //订货人/姓名
            sbHtml.Append("<input type='hidden' name='v_orderaddr' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_orderaddr) + "'>");      //订货人地址
            sbHtml.Append("<input type='hidden' name='v_ordertel' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_ordertel) + "'>");        //订货人/电话
            sbHtml.Append("<input type='hidden' name='v_orderpost' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_orderpost) + "'>");      //订货人邮编
            sbHtml.Append("<input type='hidden' name='v_orderemail' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_orderemail) + "'>");    //订货人Email
            sbHtml.Append("<input type='hidden' name='v_ordermobile' value='" + System.Web.HttpUtility.HtmlAttributeEncode(v_ordermobile) + "'>");  //订货人手机
            sbHtml.Append("</FORM><script type='text/javascript'>document.forms['E_FORM'].submit();</script></BODY></HTML>");
            System.Web.HttpContext.Current.Response.Write(sbHtml.ToString());
            // Response.End stops the request by raising ThreadAbortException, so statements after
            // the CreateForm call do not run.
            System.Web.HttpContext.Current.Response.End();
        }

    }
}
