/*
 * Handles a hosting product's detail page: a GET loads the product and its options for display,
 * and a POST turns the submitted form into a hosting order. The product id comes from the query
 * string in both cases. On POST, the form fields are checked, put into an OrderControl.Host, and
 * the order is created. Both the member and the site address are then mailed. On GET, the product
 * row, its allowed servers, prices, bind domains, template, articles and comments are put into th,
 * and show.html is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.Host
{
    public class show : Web.Lib.PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The id is read from the query string even on POST, so the order's ProductId depends
            // on the form posting back to the same URL; 0 is used when it is absent.
            int productid = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            BLL.HostUser bllhostuser = new BLL.HostUser();
            // GetRecordCount with an empty filter is compared with PublicSN.HostNum before the
            // GET/POST split, so this check runs on every request.
            int hostcount = bllhostuser.GetRecordCount("");
            if (hostcount >= Web.Lib.PublicSN.HostNum)
            {
                Lib.Fast.ShowMsg("禁止淘宝用户登录和注册，以免造成误解");
            }

            // Only a POST creates an order; any other method falls through to the display code
            // below.
            if (Request.HttpMethod.ToLower() == "post")
            {
                if(this.BASE_Member == null)
                    Lib.Fast.ShowMsg("提示", "请登录后再购买！", "Login.aspx");
                string ftpuser = CommonLib.GetRequest.GetString("ftpuser", CommonLib.Method.Post, "");
                string domain = CommonLib.GetRequest.GetString("bindname", CommonLib.Method.Post, "");
                string ftppass = CommonLib.GetRequest.GetString("ftppass", CommonLib.Method.Post, "");
                string ftppass2 = CommonLib.GetRequest.GetString("ftppass2", CommonLib.Method.Post, "");
                // bool.Parse accepts only "true" or "false" in any letter case and throws a
                // FormatException on anything else, including an empty posted value.
                bool isagree = bool.Parse(CommonLib.GetRequest.GetString("isagree", CommonLib.Method.Post, "false"));//是否同意条款
                int bt = CommonLib.GetRequest.GetInt32("buytime", CommonLib.Method.Post, 0);
                if (bt <= 0)
                    Lib.Fast.ShowMsg("提示", "注意:请把续费时长填写正确!", "");

                if(!isagree)
                    Lib.Fast.ShowMsg("提示", "注意:请先阅读并勾选购买条款!", "");

                if (!CommonLib.Helper.CheckRegex(ftpuser, CommonLib.RegexString.Regex_EnUserName))
                    Lib.Fast.ShowMsg("提示", "注意:FTP用户名只能是英文字母和数字的组合!", "");

                if (ftppass.Length < 6 || ftppass.Length > 15)
                    Lib.Fast.ShowMsg("提示", "注意:FTP用户密码为6-15位!", "");

                if (ftppass != ftppass2)
                    Lib.Fast.ShowMsg("提示", "注意:重复密码必须与FTP密码一致!", "");

                if (!CommonLib.Helper.CheckRegex(domain, CommonLib.RegexString.RegEx_Domain))
                    Lib.Fast.ShowMsg("提示", "注意:只能输入正确的域名，如www.123.com!", "");

                // Each add-on quantity is clamped at zero, so a posted -3 becomes 0 while 5 stays
                // 5.
                int userdisknum = CommonLib.GetRequest.GetInt32("userdisknum", CommonLib.Method.Post, 0);
                userdisknum = userdisknum < 0 ? 0 : userdisknum;
                int userdbnum = CommonLib.GetRequest.GetInt32("userdbnum", CommonLib.Method.Post, 0);
                userdbnum = userdbnum < 0 ? 0 : userdbnum;
                int userflownum = CommonLib.GetRequest.GetInt32("userflownum", CommonLib.Method.Post, 0);
                userflownum = userflownum < 0 ? 0 : userflownum;
                int loadbalancenum = CommonLib.GetRequest.GetInt32("loadbalancenum", CommonLib.Method.Post, 0);
                loadbalancenum = loadbalancenum < 0 ? 0 : loadbalancenum;
                int proxyotherflownum = CommonLib.GetRequest.GetInt32("proxyotherflownum", CommonLib.Method.Post, 0);
                proxyotherflownum = proxyotherflownum < 0 ? 0 : proxyotherflownum;

                // Uses the same bool.Parse rule as isagree; the result is stored as order.IsFree.
                bool isproxy = bool.Parse(CommonLib.GetRequest.GetString("isproxy", CommonLib.Method.Post, "false"));

                int serverid = CommonLib.GetRequest.GetInt32("serverid", CommonLib.Method.Post, 0);
                // The server id comes from the form, not from the product's PlaceIds list used on
                // the GET path.
                Model.Servers serverm = new BLL.Servers().GetModel(serverid);
                if (serverm == null)
                {
                    Lib.Fast.ShowHttpError(404);
                }
                string bip = CommonLib.GetRequest.GetString("bindip", CommonLib.Method.Post, "");
                int dt = CommonLib.GetRequest.GetInt32("datetype", CommonLib.Method.Post, 1);
                OrderControl.Host order = new OrderControl.Host();
                // The add-ons are passed by position only: database, flow, disk, load balance,
                // then proxy flow. Reordering them changes what each number means to the order.
                order.DiyPar = new int[5] { userdbnum, userflownum, userdisknum, loadbalancenum, proxyotherflownum };
                order.BindIp = bip;
                order.BuyTimeLength = bt;
                // Falls back to one time unit if the value is still not positive at this point.
                if (order.BuyTimeLength <= 0)
                    order.BuyTimeLength = 1;
                order.DateType = dt;
                order.FreeDomain = domain;
                order.FtpPass = ftppass;
                order.FtpUser = ftpuser;
                order.IsFree = isproxy;
                order.ProductId = productid;
                order.ServerId = serverid;
                // Needs a logged-in member, whose "id" column must hold an int for this cast.
                order.UserId = (int)this.BASE_Member["id"];
                CommonLib.ReturnModel returnreult = order.CreateOrder();
                if (returnreult.ReturnState == false)
                {
                    Lib.Fast.ShowMsg("提示", "对不起购买失败<br>失败原因：" + returnreult.BackInfo, "");
                }

                // The site's hostorder template receives the FTP user and password at its
                // [#CONTENT#] placeholder. The same text is mailed to the member and to the site's
                // own address.
                string content = "FTP用户:" + ftpuser + " FTP密码：" + ftppass;
                content = this.SiteSetting[0]["hostorder"].ToString().Replace("[#CONTENT#]", content);
                Lib.Fast.SendMail(SiteSetting, "您有一个新的提交", content, this.BASE_Member["email"].ToString());
                Lib.Fast.SendMail(SiteSetting, "您有一个新的提交", content, this.SiteSetting[0]["email"].ToString());

                Lib.Fast.ShowMsg("提示", "提交成功,谢谢惠顾", "/agent/");
                return;
            }

            // The id is an int, so building the filter by concatenation yields only a number, e.g.
            // "id=12".
            System.Data.DataRowCollection drs = new BLL.Product().GetList("", -1, "id=" + productid, " id desc").Tables[0].Rows;
            if (drs.Count > 0)
            {
                th.Put("product", drs[0]);
            }
            else
            {
                Lib.Fast.ShowMsg("提示", "对不起，您不能购买此产品", "");
            }
            
            List<Model.Servers> serverlist = null;
            // PlaceIds holds comma-separated server ids; f_split expands them inside SQL, so "3,7"
            // selects servers 3 and 7.
            if (!string.IsNullOrEmpty(drs[0]["PlaceIds"].ToString()))
            {
                serverlist = new BLL.Servers().GetModelList(" id in (select * from f_split('" + drs[0]["PlaceIds"] + "',','))");
                th.Put("serverlist", serverlist);
            }
            else
            {
                Lib.Fast.ShowMsg("提示", "对不起，没有找到可选服务器地区", "");
            }

            if (serverlist.Count <= 0)
            {
                Lib.Fast.ShowMsg("提示", "对不起，没有统计到可选的服务器，请联系客服！", "");
            }

            // The first server in the list acts as the default, so only its bind domains are
            // checked here and listed later.
            if (string.IsNullOrEmpty(serverlist[0].Server_HostBindDomain))
            {
                Lib.Fast.ShowMsg("提示", "对不起，没有找到可绑定域名，请联系客服！", "");
            }

            th.Put("articlelist", new BLL.Article().GetList("", 30, "AgentUserId=" + this.AgentUserId,"").Tables[0].Rows);

            //模型
            var allclassbll = new BLL.AllClass();
            Model.AllClass hostallclassm = allclassbll.GetModel((int)drs[0]["ClassId"]);//取得产品所在的根目录

            th.Put("allclass", hostallclassm);
            th.Put("allclasslist", allclassbll.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.产品)).Tables[0].Rows);//产品类型的列表

            // Prices are taken for the first server only. A row applies when its UserGrade is at
            // most the visitor's grade and it has AgentUserId 0 or the current agent. With grade
            // 2, rows of grade 0, 1 and 2 are included.
            string weeksql = "select * from " + CommonLib.Configs.TablePrefix + "ProductPrice where PriceId=" + serverlist[0].Id;
            weeksql += " and PriceType=" + (int)Web.Lib.PriceType.服务器;
            weeksql = weeksql + " and " + UserGrade + ">=[UserGrade] and ([AgentUserId]=0 or [AgentUserId]=" + AgentUserId + ")";
            th.Put("week", new BLL.ProductPrice().GetListBySQL(weeksql).Tables[0].Rows);

            th.Put("hostbindlist", serverlist[0].Server_HostBindDomain.Split(','));
            // The hosting template is looked up through the product's TempId column.
            System.Data.DataRowCollection agenclass = new BLL.HostTemp().GetList("", -1, "id=" + drs[0]["TempId"], "").Tables[0].Rows;
            if (agenclass.Count == 0)
            {
                Lib.Fast.ShowMsg("提示", "对不起，您不能购买此产品", "");
            }
            th.Put("agenclass", agenclass[0]);

            th.Put("server", serverlist[0]);//默认第一台

            th.Put("commentlist", new BLL.Comment().GetList("", -1, "ProductId=" + productid, "").Tables[0].Rows);

            // Renders the page from the values placed in th.
            th.Display(@"show.html");
        }

    }
}
