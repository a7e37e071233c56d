/*
 * Serves a product detail page and takes orders for that product. A GET request renders
 * shop/ImgShow.html with the product, its class, its comments and its template record. A POST
 * request reads the order form, turns the fields named in the product template's UserAttr into
 * text, and passes everything to Shop.CreateOrder. Both paths share the product row read first,
 * which is looked up by the id query value and linked to its template through TempId.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using CommonLib;
using Web.OrderControl;
using Web.Lib;

namespace Web.shop
{
    public class show : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var fid = GetRequest.GetInt32("id", Method.Get, 0);
            var bll = new BLL.Product();
            //读取產品資訊
            var list = bll.GetList("", -1, "ID=" + fid, "").Tables[0].Rows;
            if (list.Count > 0)
            {
                th.Put("Model", list[0]);
            }
            else
            {
                Lib.Fast.ShowMsg("error", "产品不存在!", "");
            }
            // Any method other than POST counts as a page view, not an order.
            if (Request.HttpMethod.ToLower() != "post")//非下单
            {
                th.Put("newsArt", new BLL.Article().GetList("", 30, "AgentUserId=" + AgentUserId + " And ClassID in (33)", "").Tables[0].Rows);
                var bllClass = new BLL.AllClass();
                var model = bllClass.GetModel((int)list[0]["ClassId"]);
                th.Put("ClassModel", model);
                th.Put("ChildList", bllClass.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.SHOP).ToString()).Tables[0].Rows);
                th.Put("CommentList", new BLL.Comment().GetList("*", -1, "ProductId=" + fid, "").Tables[0].Rows);
                // Rows[0] requires a ShopTemp row with the product's TempId to exist.
                var proTemp = new BLL.ShopTemp().GetList("id=" + list[0]["TempId"]).Tables[0].Rows[0];
                th.Put("proTemp", proTemp);
                th.Display("shop/ImgShow.html");
            }
            else//下单
            {
                if (BASE_Member == null)
                {
                    Lib.Fast.ShowMsg("success", "请先<a href='/member'>登录</a与后购买!", "'/member'");
                }

                var BuyTimeLength = GetRequest.GetInt32("BuyTimeLength", Method.Post, 0);
                // bool.Parse accepts only true or false text, ignoring case; any other posted
                // value makes it throw.
                var isDate = bool.Parse(GetRequest.GetString("isDate", Method.Post, "true"));
                var DateType = GetRequest.GetInt32("DateType", Method.Post, 1);
                var isFree = bool.Parse(GetRequest.GetString("isFree", Method.Post, "true"));

                if (!isDate)
                {
                    Lib.Fast.ShowMsg("error", "购买期限必须选择!", "");
                }
                if (BuyTimeLength <= 0)
                {
                    Lib.Fast.ShowMsg("error", "请选择购买有效期!", "");
                }

                var mPorductTemp = new BLL.ShopTemp();

                var m = mPorductTemp.GetModel(int.Parse(list[0]["TempId"].ToString()));
                string UserAttr = "";
                if (m != null)
                {
                    // UserAttr lists fields separated by ';', and each field may carry
                    // '|'-separated parts; only the first part is used as the request field name.
                    // For "Color|x;Size|y" with Color posted as red and blue and Size absent, the
                    // result is "Color:red,blue,\r\n\r\n".
                    string[] array = new Regex(";").Split(m.UserAttr);
                    foreach (string item1 in array)
                    {
                        string[] item2 = new Regex("\\|").Split(item1);
                        string vv = item2[0];
                        // Request.Params also covers the query string, cookies and server
                        // variables, and GetValues gives null when the name is missing.
                        var vvv = Request.Params.GetValues(vv);
                        if (vvv != null)
                        {
                            UserAttr += vv + ":";
                            foreach (var item3 in vvv)
                            {
                                UserAttr += item3 + ",";
                            }
                        }
                        UserAttr += "\r\n";
                    }
                }

                {
                    var or = new Shop();
                    or.UserAttr = UserAttr;
                    or.BuyTimeLength = BuyTimeLength;
                    // A non-positive length falls back to one unit.
                    if (or.BuyTimeLength <= 0) or.BuyTimeLength = 1;
                    or.DateType = DateType;
                    or.IsFree = isFree;
                    or.ProductId = fid;
                    or.UserId = (int)BASE_Member["ID"];
                    {
                        var res = or.CreateOrder();
                        if (!res.ReturnState)
                        {
                            Lib.Fast.ShowMsg("error", "下单失败!" + res.BackInfo, "");
                        }
                        // On success, BackInfo is used as the path segment under /domain/ for the
                        // redirect target.
                        Lib.Fast.ShowMsg("success", "下单成功!", "/domain/" + res.BackInfo);
                    }
                }
            }
        }
    }
}
