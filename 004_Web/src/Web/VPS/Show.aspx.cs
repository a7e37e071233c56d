/*
 * Renders a VPS product page and places rental orders from it. A GET request loads the product,
 * data centres, prices, articles, reviews and system types into the template `th` and displays it.
 * Any other method is treated as an order submission: the posted fields are checked and clamped,
 * then copied into an OrderControl.VPS whose CreateOrder result decides the message shown. The
 * product id from the query string is shared by both paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Text;                 //提供 StringBuilder 
using System.Security.Cryptography;//提供一些加密运算

using CommonLib;
using BLL;
using DBUtility;
using Model;
using Web.Lib;

using System.Data.OleDb;


namespace Web.VPS
{
    public partial class Show : Web.Lib.PageBase
    {
        /// <summary>
        /// 页面逻辑处理
        /// 接收：id
        /// 返回：商品信息
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Counts rentals with IsOut=0 against PublicSN.RentNum; with RentNum 100 and 100
            // active rentals the limit message is shown.
            BLL.IDC_VPSUser bll = new BLL.IDC_VPSUser();
            //租用数量显示
            int num = bll.GetRecordCount("");
            //如果主机分配达到系统设置，则关闭商城
            if (num >= PublicSN.RentNum)
                ShowMsg("暂时只允许租用" + Convert.ToString(PublicSN.RentNum) + "台VPS！");

            // Read from the query string in both branches, defaulting to 0, so a posted order
            // still needs the id in the URL.
            int ProductId = GetRequest.GetInt32("id", Method.Get, 0);
            // Only a GET-like request renders the page; every other method goes to the order
            // branch.
            if (Request.HttpMethod.ToLower() != "post")
            {
                //商品信息
                DataRowCollection dr = new BLL.Product().GetList("*", -1, "Id=" + ProductId, "").Tables[0].Rows;
                if (dr.Count > 0)
                {
                    // The product is looked up by its id alone.
                    th.Put("display", dr[0]);
                }
                else
                {
                    ShowMsg("系统故障，请重试！");
                }

                //VPS线路
                int VPSLine = CommonLib.ToObj.GetInt32(dr[0]["TempId"].ToString(), 0);

                //数据中心数据
                List<Model.IDC_ServerHome> hlis = null;
                // PlaceIds holds a comma-separated id list that is placed directly inside the "in
                // (...)" clause.
                if (!string.IsNullOrEmpty(dr[0]["PlaceIds"].ToString()))
                {
                    hlis = new BLL.IDC_ServerHome().GetModelList("id in (" + dr[0]["PlaceIds"] + ")");
                    th.Put("HomeList", hlis);
                }
                else
                {
                    ShowMsg("系统故障，请重试！");
                }

                if (hlis.Count <= 0)
                    ShowMsg("系统故障，请重试！");


                //文章
                BLL.Article Article = new BLL.Article();
                // Up to 30 audited articles of this agent, newest first.
                th.Put("ArticleList", Article.GetList("", 30, "AgentUserId=" + AgentUserId, "AddTime DESC").Tables[0].Rows);


                //机房大分类信息
                BLL.AllClass allClass = new BLL.AllClass();
                // MainClass of the product selects the data-centre category shown as HomeModel.
                Model.AllClass HomeModel = allClass.GetModel(Convert.ToInt32(dr[0]["ClassId"]));
                th.Put("HomeModel", HomeModel);



                //一条线路全部机房
                th.Put("AllIDC", allClass.GetList("ClassType=" + Convert.ToInt32((CommonLib.Enums.ClassType.VPSLine)).GetHashCode()).Tables[0].Rows);


                //机房价格和VPS价格
                string where = "";
                where += "((PriceId=" + Convert.ToString(hlis[0].id) + " and PriceType=" + Web.Lib.PriceType.机房.GetHashCode() + ")";
                where += " or (PriceId=" + Convert.ToString(VPSLine) + " and PriceType=" + Web.Lib.PriceType.VPS.GetHashCode() + "))";
                where += " and (UserGrade=-1 or UserGrade=" + UserGrade + ") and AgentUserId=" + AgentUserId;
                // With hlis[0].id = 3 and VPSLine = 7, this selects data-centre prices with PriceId=3
                // and VPS prices with PriceId=7, both filtered by grade and agent.
                DataSet ds = new BLL.ProductPrice().GetList(where);
                th.Put("ProductPrice", ds.Tables[0].Rows);


                //产品评论
                th.Put("Comment", new BLL.Comment().GetList("*", -1, "ProductId=" + ProductId, "StarNum desc").Tables[0].Rows);


                // The VPS line row; its system column lists comma-separated system codes.
                DataRow Home = new BLL.IDC_VPS().GetList("Id=" + VPSLine).Tables[0].Rows[0];
                // Same row queried again and exposed as "check".
                th.Put("check", new BLL.IDC_VPS().GetList("Id=" + VPSLine).Tables[0].Rows[0]);

                //处理机房显示数据
                string Country = Web.Lib.Fast.StringFromEnum(typeof(CommonLib.Enums.SystemType), ",", Home["system"].ToString().Split(','));
                // Country is the text built by Fast.StringFromEnum from the line's SystemType
                // codes.
                th.Put("Country", Country);
                string[] Countrys = Enum.GetNames(typeof(CommonLib.Enums.SystemType));
                //遍历VPS的系统名称
                List<string[]> CopyrightTypeList = new List<string[]>();
                for (int i = 0; i < Countrys.Length; i++)
                {
                    // Each entry pairs an enum name with its integer value as a string, for the
                    // template's system list.
                    CopyrightTypeList.Add(new string[2] { Countrys[i], ((int)Enum.Parse(typeof(CommonLib.Enums.SystemType), Countrys[i])).ToString() });
                }
                th.Put("Countrys", CopyrightTypeList);

                // The first listed data centre is passed as the default.
                th.Put("Home", hlis[0]);


                // Renders the template after every value above has been put into it.
                th.Display("VPS/show.html"); 
            }
            else
            {
                // Ordering requires a signed-in member; otherwise the user is sent to /login.html.
                if (BASE_Member == null)  {  ShowMsg("请登录后再使用本系统！","/login.html");   }
                int BuyTimeLength = GetRequest.GetInt32("productnum", Method.Post, 0);
                // bool.Parse throws FormatException unless the value is "true" or "false",
                // ignoring case.
                bool Cancel = bool.Parse(GetRequest.GetString("Cancel", Method.Post, "false"));
                // The posted ServerHomeId is held in SystemType and later passed as ServerHomeId;
                // the system name comes from the separate SystemType field.
                int SystemType = GetRequest.GetInt32("ServerHomeId", Method.Post, 0);
                int VPSdatetype = GetRequest.GetInt32("VPSdatetype", Method.Post, 1);
                bool IsFree = bool.Parse(GetRequest.GetString("isfree", Method.Post, "false"));

                // Cancel must be true for the order to go on.
                if (!Cancel)
                    ShowMsg("服务条款错误，下单不成功！");

                if (BuyTimeLength <= 0)
                    ShowMsg("购买期限必须大于0个月",false);

                int memory = GetRequest.GetInt32("memory", Method.Post, 0);
                // Negative extra resources are clamped to 0, so -2 becomes 0; the same applies to
                // the five values below.
                memory = memory < 0 ? 0 : memory;

                int disk = GetRequest.GetInt32("disk", Method.Post, 0);
                disk = disk < 0 ? 0 : disk;

                int bandwidth = GetRequest.GetInt32("bandwidth", Method.Post, 0);
                bandwidth = bandwidth < 0 ? 0 : bandwidth;

                int ip = GetRequest.GetInt32("ip", Method.Post, 0);
                ip = ip < 0 ? 0 : ip;

                int port = GetRequest.GetInt32("port", Method.Post, 0);
                port = port < 0 ? 0 : port;

                int cpu = GetRequest.GetInt32("cpu", Method.Post, 0);
                cpu = cpu < 0 ? 0 : cpu;


                // The array is positional in the order OrderControl.VPS and Fast.GetBuyPrice read it:
                // ip, bandwidth, flow (port), memory (DDR), disk (SATA), cpu.
                int[] DiyPar = new int[6] { ip, bandwidth, port, memory, disk, cpu };



                Web.OrderControl.VPS VPS = new Web.OrderControl.VPS();
                VPS.system = GetRequest.GetString("SystemType", Method.Post, "");
                VPS.BuyTimeLength = BuyTimeLength;
                VPS.DateType = VPSdatetype;
                VPS.DiyPar = DiyPar;
                VPS.IsFree = IsFree;
                VPS.ProductId = ProductId;
                VPS.ServerHomeId = SystemType;
                VPS.UserId = Convert.ToInt32(BASE_Member["Id"]);
 
                // The order owner is the signed-in member's Id, never a posted value.
                CommonLib.ReturnModel result = VPS.CreateOrder();
                // On failure the returned BackInfo is shown to the user.
                if (!result.ReturnState)
                    ShowMsg("" + result.BackInfo);
                // On success the user is sent to the member's VPS orders.
                ShowMsg("操作成功", false, "/User/pro.aspx?Action=" + (int)CommonLib.Enums.ClassType.VPS);

            }
        }
    }
}
