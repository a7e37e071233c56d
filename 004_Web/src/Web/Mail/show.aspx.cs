/*
 * Serves a mail product's page and its order form. A non-POST request loads the product with its
 * servers, prices, articles, classes, comments and mail template into the th template context and
 * renders mail/show.html. A POST from a signed-in member checks the mailbox fields and builds an
 * OrderControl.Mail order, then mails the mailbox details to the member and to the site's admin
 * address. Before either branch, the total mail record count is checked against PublicSN.MailNum.
 * An IsPresent=true query also checks a host purchase through CheckBuyFree, and the date it
 * returns is carried into the order. Rejections go through Fast.ShowMsg or Fast.ShowHttpError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Web.Lib;
using CommonLib;
using BLL;
using Model;

namespace Web.Mail
{
    public partial class show : PageBase
    {
        /// <summary>
        /// Shared by Page_Load, for the site-wide mail record count, and by HostCheckBuyFree, for
        /// the count of mail records tied to one host.
        /// </summary>
        protected BLL.MailUser bmu = new BLL.MailUser();

        #region 检查服务器购买信息
        /// <summary>
        /// Loads the current member's orders in the 正常 state for host ControlId. It requires that
        /// the first order's ProductId equals the given product row's Id and that no mail record
        /// with ClassType 客户虚拟主机 has ChildId equal to ControlId. It then returns that order's
        /// CloseDate.
        /// </summary>
        protected DateTime HostCheckBuyFree(int ControlId, DataRow MySQLPro)
        {
            BLL.HostUser bhu = new BLL.HostUser();

            // Calling GetHashCode on a boxed int returns the int itself, so this inserts the
            // enum's numeric value into the filter.
            DataRowCollection drBuy = bhu.GetList("", -1, "OrderState=" + ((int)CommonLib.Enums.OrderState.正常).GetHashCode() + " and tbOrder.UserId=" + BASE_Member["Id"] + " and tbHost.Id=" + ControlId + "", "").Tables[0].Rows;
            if (drBuy.Count <= 0)
            {
                Fast.ShowHttpError(404);
            }
            if ((int)drBuy[0]["ProductId"] != (int)MySQLPro["Id"])
            {
                Fast.ShowMsg("非法操作", "非法操作，方式1", "");
            }
            // Any existing count of 1 or more is refused, so a host can be linked to at most one
            // such mail record.
            int iHasNum = bmu.GetRecordCount("ClassType=" + ((int)CommonLib.Enums.ClassType.客户虚拟主机).GetHashCode() + " and ChildId=" + ControlId);
            if (iHasNum >= 1)
            {
                Fast.ShowMsg("非法操作", "非法操作，方式2", "");
            }
            return (DateTime)drBuy[0]["CloseDate"];
        }
        #endregion

        #region 检查免费体验
        /// <summary>
        /// Requires a signed-in member and a positive id. Only the 客户虚拟主机 type is dispatched to
        /// HostCheckBuyFree; every other type returns DateTime.Now as read on entry.
        /// </summary>
        protected DateTime CheckBuyFree(DataRow MySQLPro, CommonLib.Enums.ClassType PresentClassType, int PresentControlId)
        {
            DateTime PresentEndDate = DateTime.Now;
            if (BASE_Member == null)
            {
                Fast.ShowHttpError(404);
            }
            if (PresentControlId <= 0)
            {
                Fast.ShowHttpError(404);
            }
            switch (PresentClassType)
            {
                case CommonLib.Enums.ClassType.客户虚拟主机:
                    PresentEndDate = HostCheckBuyFree(PresentControlId, MySQLPro);
                    break;
                default:
                    break;
            }
            return PresentEndDate;
        }
        #endregion

        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            // The empty filter counts every mail record. With MailNum 100, the message is shown
            // once 100 rows exist.
            int MysqlNum = bmu.GetRecordCount("");
            if (MysqlNum >= PublicSN.MailNum)
            {
                Fast.ShowMsg("已超出可购买数量");
            }

            int i_ProductId = CommonLib.GetRequest.GetInt32("Id", CommonLib.Method.get, 0);
            BLL.Product bp = new BLL.Product();
            // Only the first matching product row is used afterwards.
            DataRowCollection drMySQL = bp.GetList("", -1, "Id=" + i_ProductId, CommonLib.RegexString.Regex_Order_DESC).Tables[0].Rows;
            if (drMySQL.Count <= 0)
            {
                Fast.ShowMsg("非法操作", "", "");
            }
            th.Put("product", drMySQL[0]);

            //增加体验
            bool IsPresent = false;
            int PresentControlId = 0;
            CommonLib.Enums.ClassType PresentClassType = CommonLib.Enums.ClassType.客户虚拟主机;
            DateTime PresentEndDate = DateTime.Now;
            int PresentDateType = 0;
            // The trial path is taken only when the query value is exactly "true"; the string
            // comparison is case-sensitive.
            if (CommonLib.GetRequest.GetString("IsPresent", CommonLib.Method.get, "") == "true")
            {
                IsPresent = true;
                PresentControlId = CommonLib.GetRequest.GetInt32("PresentId", CommonLib.Method.get, 0);
                if (PresentControlId <= 0)
                {
                    Fast.ShowHttpError(404);
                }
                PresentClassType = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), PresentControlId.ToString());
                //建造到期时间
                PresentDateType = CommonLib.GetRequest.GetInt32("PresentDateType", CommonLib.Method.get, 0);

                PresentEndDate = CheckBuyFree(drMySQL[0], PresentClassType, PresentDateType);
            }
            // Set before the method split, so the template sees the flag on the GET page.
            th.Put("IsPresent", IsPresent);

            // Any method other than POST, compared in lower case, renders the page and returns. A
            // POST falls through to order creation.
            if (Request.HttpMethod.ToLower() != "post")
            {
                List<Model.Servers> lsServer = null;
                if (!string.IsNullOrEmpty(drMySQL[0]["PlaceIds"].ToString()))
                {
                    // PlaceIds is inserted as-is into an IN list; for example, "3,5" gives Id
                    // in(3,5).
                    lsServer = new BLL.Servers().GetModelList("Id in(" + drMySQL[0]["PlaceIds"] + ")");
                    th.Put("ServerList", lsServer);
                }
                else
                {
                    Fast.ShowMsg("非法操作", "缺少服务器使用购买", "");
                }
                if (lsServer.Count <= 0)
                {
                    Fast.ShowMsg("非法操作", "购买服务器出现问题", "");
                }

                //加载资讯
                BLL.Article ba = new BLL.Article();
                // Up to 30 articles belonging to the current agent, newest Id first.
                th.Put("article", ba.GetList("", 30, "AgentUserId=" + AgentUserId, "Id desc").Tables[0].Rows);
                //加载分类
                BLL.AllClass bac = new BLL.AllClass();
                Model.AllClass tmpModel = bac.GetModel((int)drMySQL[0]["ClassId"]);
                th.Put("prductClass", tmpModel);
                // The class list is filtered by the 独立主机 type, not by the product's own ClassId.
                th.Put("AllClass", bac.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.独立主机).GetHashCode()).Tables[0].Rows);

                // Price rows are looked up for the first server in the list only, and narrowed to
                // the visitor's UserGrade and AgentUserId.
                string sql = "Select * from " + BLL.ProductPrice_Attr._table;
                sql += " where PriceId=" + lsServer[0].Id;
                sql += " and PriceType=" + ((int)Web.Lib.PriceType.服务器).GetHashCode();
                sql += " and UserGrade=" + UserGrade;
                sql += " and AgentUserId=" + AgentUserId;
                th.Put("price", new BLL.ProductPrice().GetList(sql).Tables[0].Rows);

                th.Put("CommnetList", new BLL.Comment().GetList("*", -1, "ProductId=" + i_ProductId, "").Tables[0].Rows);

                // Uses the first MailTemp row whose Id is the product's TempId.
                th.Put("mailtemp", new BLL.MailTemp().GetList("Id=" + drMySQL[0]["TempId"]).Tables[0].Rows[0]);

                th.Put("ServerModel", lsServer[0]);
                th.Display("mail/show.html");
                return;
            }

            //验证BASE_Member是否存在
            if (BASE_Member == null)
            {
                Fast.ShowMsg("抱歉，您暂未登录，请登录！", "/Login/", "点击登录");
            }

            //获取参数
            string MailUser = CommonLib.GetRequest.GetString("MailUser", CommonLib.Method.post, "");
            string Domain = CommonLib.GetRequest.GetString("domain", CommonLib.Method.post, "");
            string Password = CommonLib.GetRequest.GetString("Password", CommonLib.Method.post, "");
            string ConPassword = CommonLib.GetRequest.GetString("conpwd", CommonLib.Method.post, "");
            // bool.Parse accepts only true or false, in any letter case, and throws a
            // FormatException on any other posted value.
            bool Agreement = bool.Parse(CommonLib.GetRequest.GetString("agreement", CommonLib.Method.post, "False"));
            int BuyTimeLength = CommonLib.GetRequest.GetInt32("BuyTimeLength", CommonLib.Method.post, 0);

            // A zero or negative duration is refused here, before the order is built.
            if (BuyTimeLength <= 0)
            {
                Fast.ShowMsg("非法操作", "购买时长操作错误", "");
            }

            if (!Agreement)//是否勾选协议
            {
                Fast.ShowMsg("非法操作", "您尚未同意服务条款", "");
            }

            if (!Helper.CheckRegex(MailUser, RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("非法操作", "您输入的邮箱名不符合规范", "");
            }

            // The postmaster name is reserved in any letter case.
            if (MailUser.ToLower() == "postmaster")
            {
                Fast.ShowMsg("非法操作", "您输入的邮箱名非法。<br>请勿使用Postmaster命名", "");
            }

            if (!Helper.CheckRegex(Domain, RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("非法操作", "您输入的域名不符合规范", "");
            }

            // Accepts lengths 6 to 15 inclusive; for example, 5 characters is refused and 15 is
            // accepted.
            if (Password.Length < 6 | Password.Length > 15)
            {
                Fast.ShowMsg("非法操作", "您输入的密码小于6位<br>或者大于15位", "");
            }

            if (Password != ConPassword)
            {
                Fast.ShowMsg("非法操作", "您输入的密码和确认密码不一致", "");
            }

            //组合灵活选择
            int DataDisk = CommonLib.GetRequest.GetInt32("DataDisk", CommonLib.Method.post, 0);
            // Negative values are clamped to 0. DiyPar keeps the order [DataDisk, BandWidth] for
            // the order object.
            DataDisk = DataDisk < 0 ? 0 : DataDisk;
            int BandWidth = CommonLib.GetRequest.GetInt32("BandWidth", CommonLib.Method.post, 0);
            BandWidth = BandWidth < 0 ? 0 : BandWidth;
            int[] DiyPar = new int[] { DataDisk, BandWidth };//对应信息

            //判断是否免费
            bool IsFree = bool.Parse(CommonLib.GetRequest.GetString("IsFree", CommonLib.Method.post, "False"));

            int ServerId = CommonLib.GetRequest.GetInt32("ServerId", CommonLib.Method.post, 0);
            // The server comes from the posted ServerId, not from the product's PlaceIds list used
            // on the GET page.
            Model.Servers servers = new BLL.Servers().GetModel(ServerId);
            if (servers == null)
            {
                Fast.ShowHttpError(404);
            }

            // When no value is posted, DateType defaults to 1.
            int DateType = CommonLib.GetRequest.GetInt32("DateType", CommonLib.Method.post, 1);
            Web.OrderControl.Mail gsOd = new OrderControl.Mail();
            gsOd.PresentEndDate = PresentEndDate;
            gsOd.IsPresent = IsPresent;
            gsOd.PresentClassType = (int)PresentClassType;
            gsOd.PresentControlId = PresentDateType;

            gsOd.BuyTimeLength = BuyTimeLength;
            if (gsOd.BuyTimeLength <= 0)
            {
                gsOd.BuyTimeLength = 1;
            }

            gsOd.DateType = DateType;
            gsOd.DiyPar = DiyPar;
            gsOd.Domain = Domain;
            gsOd.IsFree = IsFree;
            gsOd.MailUser = MailUser;
            gsOd.PassWord = Password;
            gsOd.ProductId = i_ProductId; ;
            gsOd.ServerId = ServerId;

            // The order owner is always the signed-in member, never a posted value.
            gsOd.UserId = (int)BASE_Member["Id"];


            // On failure, BackInfo is appended to the error text shown to the user.
            CommonLib.ReturnModel rt = gsOd.CreateOrder();
            if (!rt.ReturnState)
            {
                Fast.ShowMsg("非法操作", "创建订单失败：" + rt.BackInfo, "");
            }

            string[] orderInfo = rt.BackInfo.ToString().Split(':');

            //发送邮件信息
            string cont = "您订购邮箱产品信息如下：<br>邮箱域名：" + Domain + "，邮箱密码为：" + Password;
            // The site's MailTemplate is expected to contain the COMT placeholder in HTML-entity
            // form; the order text replaces it.
            cont = SiteSetting[0]["MailTemplate"].ToString().Replace("&#60;COMT&#62;", cont);

            // The same message goes first to the member's own Email and then to the configured
            // AdminMail.
            Fast.SendMail(SiteSetting, "邮箱服务开通", cont, BASE_Member["Email"].ToString());
            Fast.SendMail(SiteSetting, "邮箱服务开通", cont, SiteSetting[0]["AdminMail"].ToString());

            // The link leads to the user's product list for the 邮局 class type.
            Fast.ShowMsg("恭喜您，订购成功！", "点击进入邮箱管理", "/User/pro.aspx?Action=" + (int)CommonLib.Enums.ClassType.邮局);
        }
        #endregion
    }
}
