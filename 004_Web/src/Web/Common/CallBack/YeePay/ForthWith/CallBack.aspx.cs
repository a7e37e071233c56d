/*
 * Processes a payment result request from the provider: it logs the raw query string, passes every
 * returned field to VerifyCallback, and credits the paying user's balance when the result verifies
 * and reports success. The credit is guarded by a TradeNO record keyed on transaction id, user id
 * and this API type, so a repeated notification for the same transaction only answers SUCCESS
 * again. Failed results get a diagnostic dump, and results with an error message get a script
 * alert.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
namespace Web.Common.CallBack.YeePay.ForthWith
{
    public partial class CallBack : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack){
                // The query string is logged under the order number before any checks. Then all
                // thirteen returned fields, including hmac, go to VerifyCallback, and only an
                // empty ErrMsg in its result lets the crediting path run.
                Web.API.Pay.YeePay.icc.Buy yeepay = new Web.API.Pay.YeePay.icc.Buy();
                //记录日志
                yeepay.logstr(Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r6_Order"),Request.Url.Query,"");
                //解析返回URL
                Web.API.Pay.YeePay.icc.BuyCallbackResult r= yeepay.VerifyCallback(Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r0_Cmd"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("p1_MerId"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r1_Code"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r2_TrxId"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r3_Amt"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r4_Cur"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r5_Pid"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r6_Order"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r7_Uid"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r8_MP"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("r9_BType"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("rp_PayDate"), Web.API.Pay.YeePay.utils.FormatQueryString.GetQueryString("hmac"));
                if(string.IsNullOrEmpty(r.ErrMsg)){
                    // R1_Code "1" is the only code treated as paid; any other code writes the
                    // returned fields out as HTML.
                    if(r.R1_Code=="1"){
                        // BType values "1" and "2" run identical crediting steps; any other BType
                        // writes nothing.
                        if(r.R9_BType=="1"){
                            int uid = 0;
                            // R8_MP must hold at least three colon-separated parts, and the second
                            // part is the user id; for example, "a:42:b" gives uid 42. GetInt32 is
                            // given 0 as its fallback. Without a colon, the request ends here with
                            // an error message.
                            if(r.R8_MP.Contains(":")){
                                string[] yysz = r.R8_MP.Split(':');
                                uid = CommonLib.ToObj.GetInt32(yysz[1],0);
                                string extend=yysz[2];
                            }else{
                                Response.Write("商户自定义数据格式错误");
                                Response.End();
                            }
                            BLL.TradeNO BLLTradeNO=new BLL.TradeNO();
                            // Looks for an earlier record of this transaction for this user and
                            // API type; quotes in the transaction id are doubled before it goes
                            // into the filter.
                            DataRowCollection TradeIDList = BLLTradeNO.GetList(" trade='"+(r.R2_TrxId ?? "").Replace("'","''")+"' and uid="+uid+" AND apitype="+((int)CommonLib.API.Pay_APIType.YeepayF).ToString()).Tables[0].Rows;
                            if(TradeIDList.Count<=0){
                                Model.TradeNO TradeID=new Model.TradeNO();
                                TradeID.apitype=(int)CommonLib.API.Pay_APIType.YeepayF;
                                TradeID.trade=r.R2_TrxId;
                                TradeID.uid=uid;
                                // The record is added before the balance changes, so a repeated
                                // notification finds it and skips crediting. R3_Amt is parsed as a
                                // decimal, with 0 given as the fallback.
                                BLLTradeNO.Add(TradeID);
                                Web.Lib.Fast.ChangeUserMoney(CommonLib.Enums.MoneyType.Balance,uid, CommonLib.ToObj.GetDecimal(r.R3_Amt,0),"易宝支付宝扫码支付:"+r.R2_TrxId);
                            }
                            // SUCCESS is written whether or not this call credited anything, so a
                            // duplicate notification is still acknowledged.
                            Response.Write("SUCCESS");
                            Response.End();
                        }else if(r.R9_BType=="2"){
                            int uid = 0;
                            if(r.R8_MP.Contains(":")){
                                string[] yysz = r.R8_MP.Split(':');
                                uid = CommonLib.ToObj.GetInt32(yysz[1],0);
                                string extend=yysz[2];
                            }else{
                                Response.Write("商户自定义数据格式错误");
                                Response.End();
                            }
                            BLL.TradeNO BLLTradeNO=new BLL.TradeNO();
                            DataRowCollection TradeIDList = BLLTradeNO.GetList(" trade='"+(r.R2_TrxId ?? "").Replace("'","''")+"' and uid="+uid+" AND apitype="+((int)CommonLib.API.Pay_APIType.YeepayF).ToString()).Tables[0].Rows;
                            if(TradeIDList.Count<=0){
                                Model.TradeNO TradeID=new Model.TradeNO();
                                TradeID.apitype=(int)CommonLib.API.Pay_APIType.YeepayF;
                                TradeID.trade=r.R2_TrxId;
                                TradeID.uid=uid;
                                BLLTradeNO.Add(TradeID);
                                Web.Lib.Fast.ChangeUserMoney(CommonLib.Enums.MoneyType.Balance,uid, CommonLib.ToObj.GetDecimal(r.R3_Amt,0),"易宝支付宝扫码支付:"+r.R2_TrxId);
                            }
                            Response.Write("SUCCESS");
                            Response.End();
                        }
                    }else{
                        Response.Write("<br>r0_Cmd" + r.R0_Cmd+"<br>");
                        Response.Write("r1_Code" + r.R1_Code+"<br>");
                        Response.Write("r2_TrxId" + r.R2_TrxId+"<br>");
                        Response.Write("r6_Order" + r.R6_Order+"<br>");
                        Response.Write("r3_Amt" + r.R3_Amt+"<br>");
                        Response.Write("r4_Cur" + r.R4_Cur+"<br>");
                        Response.Write("rp_PayDate" + r.Rp_PayDate+"<br>");
                        Response.Write("r9_BType" + r.R9_BType+"<br>");
                        Response.Write("ErrMsg" + r.ErrMsg+"<br>");
                    }
                }else{
                    // Reached when VerifyCallback returns an error message; the page answers with
                    // a script alert instead of SUCCESS.
                    Response.Write("<script>alert('交易签名被篡改!');</script>");
                }
            }
        }
    }
}
