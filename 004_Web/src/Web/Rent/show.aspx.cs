/*
 * Shows a rental product and takes rental orders for it. A GET loads the product row for the id in
 * the URL path, then its server locations, recent articles, class navigation, price rows, comments
 * and rental config, and renders /rent/show.aspx from them. A POST reads the order form and hands
 * it to OrderControl.Rent to create the order. Both paths first compare the IDC_RentUser record
 * count against PublicSN.RentNum. Every value reaches the template through th.Put under a key, and
 * th.Display comes last so that all keys are set when the page renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CommonLib;
using System.Web.SessionState;
using Web.Lib;
using System.Data;


namespace Web.Rent
{
    /// <summary>
    /// 租用
    /// </summary>
    public partial class show : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 检查租用数量
            var rentUserBll = new BLL.IDC_RentUser();
            var rent_count = rentUserBll.GetRecordCount("");
            // The check uses >=, so reaching the limit exactly already shows the message: with
            // RentNum 5, five records trigger it.
            if (rent_count >= PublicSN.RentNum)
            {
                Fast.ShowMsg("您已租用生产市场服务器数量为" + rent_count + "台，系统该数量超过上限，请先联系客服人员");
            }

            #endregion

            // The same id selects the product for display and becomes ProductId of the order on
            // POST.
            int id = GetRequest.GetInt32("id", Method.UrlPath);

            // The method is lowercased before comparing, so any casing of POST takes the order
            // branch and every other method takes the display branch.
            if (Request.HttpMethod.ToLower() != "post")
            {
                //代理状态(测试机的合作伙伴)
                BLL.Product pbll = new BLL.Product();
                var pdt = pbll.GetList("", -1, "id=" + id, " Id asc ").Tables[0].Rows;   
                //商品不允许为空
                if (pdt.Count > 0)
                {
                    th.Put("model", pdt[0]);
                }
                else
                {
                    Fast.ShowMsg("参数错误", "请勿在未登陆的情况下查看商品图片");
                }

                List<Model.IDC_ServerHome> serverHome = null;
                // PlaceIds is pasted into an IN list, so it holds comma-separated ids: "3,7" gives
                // " Id in (3,7) ".
                if (!string.IsNullOrEmpty(pdt[0]["PlaceIds"].ToString()))
                {
                    serverHome = new BLL.IDC_ServerHome().GetModelList(" Id in (" + pdt[0]["PlaceIds"] + ") ");//IDC_ServerHome
                    th.Put("ServerHomeList", serverHome);//IDC_ServerHome
                }
                else
                {
                    Fast.ShowMsg("参数错误", "请勿在未登陆的情况下查看商品图片");
                }

                if (serverHome.Count <= 0)
                {
                     Fast.ShowMsg("参数错误", "请勿在未登陆的情况下查看商品图片");
                }

                BLL.Article abll = new BLL.Article();
                th.Put("news", abll.GetList("", 10, "AgentUserId=" + this.AgentUserId + " order by Id Desc", "").Tables[0].Rows);//Article

                BLL.AllClass cb = new BLL.AllClass();
                var c = cb.GetModel((int)pdt[0]["ClassId"]);
                //导航
                th.Put("class", c);//AllClass
                //商品子类
                th.Put("childrenList", cb.GetList("ClassType = " + (int)Enums.ClassType.商品).Tables[0].Rows);//AllClass
                string wh = "AgentUserId=" + AgentUserId + " and PriceId=" + pdt[0]["Id"];

                // Prices are limited to the product price type and to the first server location in
                // the list.
                wh += " and (PriceType=" + (int)PriceType.产品 + " and PlaceId  = " + serverHome[0].id + ") ";

                // The page's UserGrade is on the left, so only rows whose UserGrade is at most the
                // user's grade are kept: grade 2 sees rows with UserGrade 0, 1 or 2.
                wh += " and " + UserGrade + ">=UserGrade ";
                th.Put("PriceList", new BLL.ProductPrice().GetList(wh).Tables[0].Rows);//ProductPrice

                th.Put("commentlist", new BLL.Comment().GetList("*", -1, "ProductId=" + id, "Id desc").Tables[0].Rows);

                // The rental config is the first IDC_Rent row whose id equals the product's
                // TempId.
                th.Put("rentconfigs", new BLL.IDC_Rent().GetList("*", -1, "id = " + pdt[0]["TempId"], " Id desc").Tables[0].Rows[0]);

                th.Put("homemodel", serverHome[0]);//IDC_ServerHome
    
                th.Display("/rent/show.aspx");

            }
            else
            {

                if (BASE_Member == null)
                {
                    Fast.ShowMsg("尚未登录", "请先登录", "/user/login.aspx");
                }

                //购买时长
                int BuyTimeLength = GetRequest.GetInt32("BuyTimeLength", Method.Form, 0);

                // bool.Parse accepts only true or false in any casing and throws FormatException
                // for any other text.
                bool isok = bool.Parse(GetRequest.GetString("isok", Method.Form, "false"));

                int serverHomeId = GetRequest.GetInt32("ServerHomeId", Method.Form, 0);
                int dateType = GetRequest.GetInt32("DateType", Method.Form, 1);
                //是否免费
                bool isFree = bool.Parse(GetRequest.GetString("IsFree", Method.Form, "false"));
                if (!isok)
                {
                    Fast.ShowMsg("参数错误", "您填写的本月带宽不正确，请从新填写");
                }

                if (BuyTimeLength <= 0)
                {
                    Fast.ShowMsg("参数错误", "您填写的购买时长不正确，请从新填写");
                }
                //api管理
                int diyAPI = GetRequest.GetInt32("diyAPI", Method.Form, 0);
                // A negative count is clamped to zero, so -2 becomes 0; the next two values are
                // clamped the same way.
                diyAPI = diyAPI < 0 ? 0 : diyAPI;

                //备份增值
                int diyBak = GetRequest.GetInt32("diyBak", Method.Form, 0);
                diyBak = diyBak < 0 ? 0 : diyBak;

                int OutOfBand = GetRequest.GetInt32("OutOfBand", Method.Form, 0);
                OutOfBand = OutOfBand < 0 ? 0 : OutOfBand;

                // The add-on counts go into DiyPar in the order API, backup, out-of-band.
                int[] diyPar = { diyAPI, diyBak, OutOfBand };


                Web.OrderControl.Rent or = new OrderControl.Rent();

                or.BuyTimeLength = BuyTimeLength;
                or.DateType = dateType;
                or.DiyPar = diyPar;
                or.IsFree = isFree;
                or.ProductId = id;
                or.ServerHomeId = serverHomeId;
                // The user id comes from the Id field of the logged-in member record.
                or.UserId = (int)BASE_Member[MemberCenter.eField.Id];
                var orderinfo = or.CreateOrder();

                // A false ReturnState from CreateOrder leads to the error message.
                if (!orderinfo.ReturnState)
                {
                    Fast.ShowMsg("参数错误", "您填写的采购数量不正确，请从新填写");
                }

                // The link sends the user to their product page, with Action set to the numeric
                // value of the server-rental class type.
                Fast.ShowMsg("操作成功", "测试机提交成功，请联系审核人员", "/User/pro.aspx?Action=" + (int)CommonLib.Enums.ClassType.服务器租用);
            }
        }
    }

}
