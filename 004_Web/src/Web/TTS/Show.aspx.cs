/*
 * Handles the detail and order page for one product. It first checks the number of IDC_TTSUser
 * rows against Web.Lib.PublicSN.TTSNum. On GET it loads the product by "id" and its server rooms
 * from PlaceIds. It also loads the class, the room prices for the first room, comments and the
 * IDC_TTS row named by TempId, then renders TTS.html. On POST it requires a logged-in member and
 * reads the order options from the form. It then passes them to Web.OrderControl.TTS.CreateOrder
 * and reports the outcome with ShowMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Web.TTS
{
    public partial class Show : Web.Lib.PageBase
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {



            BLL.IDC_TTSUser bllt = new BLL.IDC_TTSUser();
            // An empty filter counts every IDC_TTSUser row.
            int recordCount2 = bllt.GetRecordCount("");
            // The message is shown once the count reaches the cap. With TTSNum 100, the 100th
            // existing row already triggers it.
            if (recordCount2 >= Web.Lib.PublicSN.TTSNum)
            {
                Web.Lib.Fast.ShowMsg("非常抱歉，免费领取云主机已经结束，感谢您的参与");
            }

            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.QueryString, 0);

            // The method comparison is case-insensitive, so any casing of POST takes the order
            // branch.
            if (Request.HttpMethod.ToLower() != "post")
            {
                BLL.Product bll_pro = new BLL.Product();
                // The product is looked up by the query-string id. Later steps read its PlaceIds,
                // ClassId and TempId columns from row 0.
                DataRowCollection Producrow = bll_pro.GetList("*", -1, @"id=" + id, " id desc").Tables[0].Rows;
                if (Producrow.Count > 0)
                {

                    th.Put("Producrow", Producrow[0]);
                }
                else
                {
                    Web.Lib.Fast.ShowMsg("errormsg", "对不起没有数据", "");

                }
                BLL.IDC_ServerHome bllsv = new BLL.IDC_ServerHome();
                List<Model.IDC_ServerHome> listsv = null;
                // PlaceIds is a comma-separated list of IDC_ServerHome ids, spliced into an IN
                // clause.
                if (!string.IsNullOrEmpty(Producrow[0]["PlaceIds"].ToString()))
                {
                    listsv = bllsv.GetModelList(@" id in (" + Producrow[0]["PlaceIds"] + @")");
                    th.Put("listsv", listsv);
                }
                else
                {
                    Web.Lib.Fast.ShowMsg("errormsg", "对不起没有数据", "");

                }
                if (listsv.Count <= 0)
                {
                    Web.Lib.Fast.ShowMsg("errormsg", "没有关联机房数据", "");
                }



                BLL.Article bhelp = new BLL.Article();
                th.Put("rss", bhelp.GetList("", 30, " AgentUserId=" + this.AgentUserId, " AddTime desc").Tables[0].Rows);
                BLL.AllClass ball = new BLL.AllClass();
                // The unboxing cast needs ClassId to be stored as an int. Any other boxed type
                // throws InvalidCastException.
                Model.AllClass classModel = ball.GetModel((int)Producrow[0]["ClassId"]);

                th.Put("classModel", classModel);
                th.Put("classall", ball.GetList("ClassType=" + CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode()).Tables[0].Rows);

                // Prices are fetched only for the first server room, filtered by the 机房 price
                // type, the user's grade and the agent.
                string sql = @"PriceId=" + listsv[0].id;
                sql += @" and PriceType=" + Web.Lib.PriceType.机房.GetHashCode();
                sql += @" and UserGrade=" + UserGrade + " and AgentUserId=" + this.AgentUserId;
                th.Put("priceRow", new BLL.ProductPrice().GetList(sql).Tables[0].Rows);
                th.Put("commentList", new BLL.Comment().GetList("*", -1, " and ProductId=" + id, " id desc").Tables[0].Rows);
                // TempId links the product to its IDC_TTS row, which is put as RowTTS.
                DataRowCollection RowTTS = new BLL.IDC_TTS().GetList("", -1, " id=" + Producrow[0]["TempId"], "id desc").Tables[0].Rows;
                if (RowTTS.Count <= 0)
                {
                    Web.Lib.Fast.ShowMsg("errormsg", "对不起没有数据", "");
                }
                th.Put("RowTTS", RowTTS[0]);


                th.Put("listsv1", listsv[0]);
                th.Display("/ordereForm/TTS/TTS.html");
            }
            else
            {


                // Only a member whose BASE_Member is set can place an order.
                if (BASE_Member == null)
                {
                    Web.Lib.Fast.ShowMsg("nextmsg", "您尚未登录，请登录", "/User/Login.aspx?ReturnUrl=/OrderForm/Show.aspx?Id=");
                }
                int ServerHomeID = CommonLib.GetRequest.GetInt32("BuyServerHome", CommonLib.Method.Form, 0);
                // bool.Parse accepts only "true" or "false", in any casing. Any other posted text
                // throws FormatException.
                bool BuyTerm = bool.Parse(CommonLib.GetRequest.GetString("BuyTerm", CommonLib.Method.Form, "false"));
                int BuyTimeLength = CommonLib.GetRequest.GetInt32("BuyTimeLength", CommonLib.Method.Form, 0);
                // DateType defaults to 1 when the form omits it.
                int DateType = CommonLib.GetRequest.GetInt32("DateType", CommonLib.Method.Form, 1);
                bool IsFree = bool.Parse(CommonLib.GetRequest.GetString("IsFree", CommonLib.Method.Form, "false"));
                if (!BuyTerm)
                {
                    Web.Lib.Fast.ShowMsg("errormsg", @"请阅读并同意产品条款!", "");
                }
                if (BuyTimeLength <= 0)
                {
                    Web.Lib.Fast.ShowMsg("errormsg", @"至少购买时间一个月!", "");
                }
                int DIY_Par1 = CommonLib.GetRequest.GetInt32("DIY_Par1", CommonLib.Method.Form, 0);
                // Negative DIY values are clamped to zero, so -3 becomes 0. The three parameters
                // keep their form order in DiyPar.
                DIY_Par1 = DIY_Par1 < 0 ? 0 : DIY_Par1;
                int DIY_Par2 = CommonLib.GetRequest.GetInt32("DIY_Par2", CommonLib.Method.Form, 0);
                DIY_Par2 = DIY_Par2 < 0 ? 0 : DIY_Par2;
                int DIY_Par3 = CommonLib.GetRequest.GetInt32("DIY_Par3", CommonLib.Method.Form, 0);
                DIY_Par3 = DIY_Par3 < 0 ? 0 : DIY_Par3;
                int[] DIY_Par = { DIY_Par1, DIY_Par2, DIY_Par3 };
                Web.OrderControl.TTS BuyObj = new Web.OrderControl.TTS();
                BuyObj.BuyTimeLength = BuyTimeLength;
                BuyObj.DateType = DateType;
                BuyObj.DiyPar = DIY_Par;
                BuyObj.IsFree = IsFree;
                BuyObj.ProductId = id;
                BuyObj.ServerHomeId = ServerHomeID;
                BuyObj.UserId = (int)BASE_Member["id"];
                // CreateOrder builds the order from the properties set above. It reports success
                // in ReturnState and error text in BackInfo.
                CommonLib.ReturnModel retrunObj = BuyObj.CreateOrder();
                if (!retrunObj.ReturnState)
                {

                    Web.Lib.Fast.ShowMsg("errormsg", @"创建订单失败!错误信息：" + retrunObj.BackInfo, "");
                }
                // After success the member is sent to pro.aspx, with Action set to the integer
                // value of 服务器托管.
                Web.Lib.Fast.ShowMsg("nextmsg", "订单已建立！", "/User/pro.aspx?Action=" + (int)CommonLib.Enums.ClassType.服务器托管);
            }

        }
    }
}
