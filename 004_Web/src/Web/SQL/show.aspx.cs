/*
 * Serves a SQL database product page. A GET puts product, server, price, article, comment and
 * template data on th and calls th.Display with sql/show.html. A POST validates the submitted
 * login, database name and password, then places an order through OrderControl.SQL and mails the
 * details. Both paths first check the total SQL user count against PublicSN.DataBaseNum and load
 * the product row named by the id query value. When the query carries ispresent=true, CheckBuyFree
 * dispatches on the class type; for 主机程序, HostCheckBuyFree checks that the member's host record
 * exists, matches this product and has no free database yet, and returns the host's end time for
 * the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CommonLib;
using Web.Lib;
using Model;

namespace Web.SQL
{
    public class show : Web.Lib.PageBase
    {
        /// <summary>
        /// Used by Page_Load to count all SQL user rows and by HostCheckBuyFree to count rows for
        /// one control id.
        /// </summary>
        protected BLL.SQLUser bsu = new BLL.SQLUser();
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 检测是否可免费
        /// </summary>
        /// <param name="ControlId"></param>
        /// <param name="SQLPro"></param>
        /// <returns></returns>
        protected DateTime HostCheckBuyFree(int ControlId, DataRow SQLPro)
        {
            ///主机程序
            BLL.HostUser bhp = new BLL.HostUser();
            // The filter requires both the current member's id and the given control id, so only a
            // host record belonging to the logged-in member matches; CheckBuyFree checks
            // BASE_Member before calling this.
            DataRowCollection HostProData = bhp.GetList("UserId", -1, "UserId=" + BASE_Member["id"] + " and id=" + ControlId, "").Tables[0].Rows;
            if (HostProData.Count <= 0)
            {
                Fast.ShowHttpError(404);
            }
            // The host record's HostProId must equal the SQL product's id, so a free database can
            // only be claimed from the host plan linked to this product.
            if ((int)HostProData[0]["HostProId"] != (int)SQLPro["id"])
            {
                Fast.ShowMsg("WebErr", "此主机不能开通当前SQL数据库", "");
            }
            ///判断是否已申请
            int cc = bsu.GetRecordCount(" ProClass=" + (int)CommonLib.Enums.ClassType.主机程序 + " and ControlId=" + ControlId);
            // cc counts SQL user rows already created under the 主机程序 class for this control id;
            // one or more means the free database was already claimed.
            if (cc >= 1)
            {
                Fast.ShowMsg("WebErr", "此SQL数据库您已经申请，目前已限定只能申请一个免费SQL数据库", "");
            }
            // When the host also carries a free MySQL database, an existing MySQL user row for the
            // same control id also blocks the claim, so one host yields at most one free database
            // across both kinds.
            if ((bool)HostProData[0]["IsPresentMySQL"])
            {
                BLL.MySQLUser ccm = new BLL.MySQLUser();
                int cm = ccm.GetRecordCount(" ProClass=" + (int)CommonLib.Enums.ClassType.主机程序 + " and ControlId=" + ControlId);
                if (cm >= 1)
                {
                    Fast.ShowMsg("WebErr", "此SQL数据库您已经申请，目前已限定只能申请一个免费SQL数据库", "");
                }
            }
            // The host's end time is returned and becomes PresentEndDate on the order in
            // Page_Load.
            return (DateTime)HostProData[0]["endTime"];
        }

        /// <summary>
        /// 检测是否可免费
        /// </summary>
        /// <param name="SQLPro"></param>
        /// <param name="PresentClassType"></param>
        /// <param name="PresentControlId"></param>
        /// <returns></returns>
        protected DateTime CheckBuyFree(DataRow SQLPro, CommonLib.Enums.ClassType PresentClassType, int PresentControlId)
        {
            // Starts at the current time; any class type other than 主机程序 falls through the switch
            // and returns this value unchanged.
            DateTime time = DateTime.Now;
            if (BASE_Member == null)
            {
                Fast.ShowHttpError(404);
            }
            // A missing or non-positive controlid, where GetInt32 defaults to 0, is rejected.
            if (PresentControlId <= 0)
            {
                Fast.ShowHttpError(404);
            }
            switch (PresentClassType)
            {
                case CommonLib.Enums.ClassType.主机程序:
                    time = HostCheckBuyFree(PresentControlId, SQLPro);
                    break;
                default:
                    break;
            }
            return time;

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ///检查当前共享数据库个数达到上限则不允许
            int num = bsu.GetRecordCount("");
            // The empty filter counts every SQL user row, not only this member's, so the limit
            // applies to the whole site.
            if (num >= PublicSN.DataBaseNum)
            {
                Fast.ShowMsg("对不起，当前数据库不允许申请创建了。");
            }
            // Defaults to 0 when absent, and 0 matches no product row below.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            BLL.Product bpro = new BLL.Product();
            DataRowCollection ProData = bpro.GetList("", -1, "id=" + id, "").Tables[0].Rows;
            if (ProData.Count <= 0)
            {
                Fast.ShowMsg("WebErr", "此产品不存在或未上架", "");
            }
            th.Put("SQLPro", ProData[0]);
            ///赠送相关初始化
            bool ISPresent = false;
            // These present values keep their defaults unless ispresent=true, and they are copied
            // into the order on POST in either case.
            int PresentControlId = 0;
            CommonLib.Enums.ClassType PresentClassType = CommonLib.Enums.ClassType.主机程序;
            DateTime PresentEndDate = DateTime.Now;
            int PresentNumber = 0;
            if (CommonLib.GetRequest.GetString("ispresent", CommonLib.Method.Get, "") == "true")
            {
                ISPresent = true;
                PresentNumber = CommonLib.GetRequest.GetInt32("classtype", CommonLib.Method.Get, 0);
                if (PresentNumber <= 0)
                {
                    Fast.ShowHttpError(404);
                }
                // Enum.Parse on a numeric string accepts any number, defined member or not; an
                // undefined value simply takes the default branch in CheckBuyFree.
                PresentClassType = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), PresentNumber.ToString());
                PresentControlId = CommonLib.GetRequest.GetInt32("controlid", CommonLib.Method.Get, 0);
                PresentEndDate = CheckBuyFree(ProData[0], PresentClassType, PresentControlId);
            }
            th.Put("ISPresent", ISPresent);
            // The method name is lowercased before the comparison, so any casing of POST submits
            // the order and every other method renders the page.
            if (HttpContext.Current.Request.HttpMethod.ToLower() != "post")
            {
                List<Model.Servers> Servers = null;
                if (!string.IsNullOrEmpty(ProData[0]["PlaceIds"].ToString()))
                {
                    // PlaceIds is placed as an id list inside an IN clause to load the servers for
                    // this product.
                    Servers = new BLL.Servers().GetModelList("id in (" + ProData[0]["PlaceIds"] + ")");
                    th.Put("Servers", Servers);
                }
                else
                {
                    Fast.ShowMsg("WebErr", "SQLPro<br>1304-Error", "");
                }
                // Servers[0] is used below for pricing and display, so at least one server has to
                // match.
                if (Servers.Count <= 0)
                {
                    Fast.ShowMsg("WebErr", "当前SQL数据库和当前服务器节点之间未建立对接配置。", "");
                }
                th.Put("arts", (new BLL.Article()).GetList("", 30, "AgentUserId=" + AgentUserId + " and classid in (3)", "AddTime desc").Tables[0].Rows);
                BLL.AllClass bac = new BLL.AllClass();
                AllClass ac = bac.GetModel((int)ProData[0]["classid"]);
                th.Put("classinfo", ac);
                // GetHashCode on an int returns the int itself, so this is just the numeric class
                // type value.
                th.Put("hotclass", bac.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.SQL数据库).GetHashCode()).Tables[0].Rows);
                ///获取产品价格
                string PriceQc = "PriceId=" + Servers[0].Id;
                // Prices are read only for the first server, and are further narrowed by the
                // visitor's UserGrade and AgentUserId.
                PriceQc += " and PriceType=" + (int)PriceType.服务器;
                PriceQc += " and UserGrade=" + UserGrade + " and AgentUserId=" + AgentUserId;
                th.Put("pricelist", (new BLL.ProductPrice()).GetList(PriceQc).Tables[0].Rows);
                th.Put("commentdata", (new BLL.Comment()).GetList("", -1, " and ProductId=" + id, "").Tables[0].Rows);
                // Only the first row of the template matching the product's TempId is used, so
                // such a row must exist.
                th.Put("sqltempinfo", (new BLL.SqlTemp()).GetList(" where id=" + ProData[0]["TempId"]).Tables[0].Rows[0]);
                // The Servers key, set earlier with the list, is put again with only the first
                // server.
                th.Put("Servers", Servers[0]);
                th.Display("sql/show.html");
            }
            else
            {
                #region 处理提交订单
                if (BASE_Member == null)
                {
                    Fast.ShowMsg("!success", "您还没有登陆，请您核实", "/UserReg/Login.aspx");
                }
                string dataLogin = CommonLib.GetRequest.GetString("dataLogin", CommonLib.Method.Post, "");
                string dataPass = CommonLib.GetRequest.GetString("dataPass", CommonLib.Method.Post, "");
                string dataPass2 = CommonLib.GetRequest.GetString("dataPass2", CommonLib.Method.Post, "");
                string dataBaseName = CommonLib.GetRequest.GetString("dataBaseName", CommonLib.Method.Post, "");
                // bool.Parse accepts only true or false, case-insensitive, and throws on other
                // text; an absent field defaults to false.
                bool AcceptAgreement = bool.Parse(CommonLib.GetRequest.GetString("AcceptAgreement", CommonLib.Method.Post, "false"));
                if (!AcceptAgreement)
                {
                    Fast.ShowMsg("WebErr", "请您先阅读并同意可用区服务协议", "");
                }
                // The login name and the database name must both match Regex_EnUserName.
                if (!CommonLib.Helper.CheckRegex(dataLogin, CommonLib.RegexString.Regex_EnUserName))
                {
                    Fast.ShowMsg("WebErr", "数据库登录用户名<br>你只能使用英文字母和下划线命名我!!", "");
                }
                if (!CommonLib.Helper.CheckRegex(dataBaseName, CommonLib.RegexString.Regex_EnUserName))
                {
                    Fast.ShowMsg("WebErr", "数据库名称只能有英文字母和下划线命名", "");
                }
                // The password length must be 6 to 15 characters inclusive; for example, 5 or 16
                // characters fail.
                if (dataPass.Length < 6 || dataPass.Length > 15)
                {
                    Fast.ShowMsg("WebErr", "密码长度要求在6-15位之内", "");
                }
                if (dataPass != dataPass2)
                {
                    Fast.ShowMsg("WebErr", "两次输入的密码不一致", "");
                }
                int BuyPageCount = CommonLib.GetRequest.GetInt32("BuyPageCount", CommonLib.Method.Post, 0);
                // Negative page count and content values are clamped to 0; DiyPar keeps them in
                // the order {pages, content}.
                BuyPageCount = BuyPageCount < 0 ? 0 : BuyPageCount;
                int BuyContent = CommonLib.GetRequest.GetInt32("BuyContent", CommonLib.Method.Post, 0);
                BuyContent = BuyContent < 0 ? 0 : BuyContent;
                int[] DiyPar = new int[] { BuyPageCount, BuyContent };
                int BuyTimeLength = CommonLib.GetRequest.GetInt32("BuyTimeLength", CommonLib.Method.Post, 0);
                int ServerId = CommonLib.GetRequest.GetInt32("ServerId", CommonLib.Method.Post, 0);
                // DateType defaults to 1 when it is not posted.
                int DateType = CommonLib.GetRequest.GetInt32("DateType", CommonLib.Method.Post, 1);
                bool IsFree = bool.Parse(CommonLib.GetRequest.GetString("IsFree", CommonLib.Method.Post, "false"));
                Web.OrderControl.SQL o = new OrderControl.SQL();
                o.PresentEndDate = PresentEndDate;
                o.IsPresent = ISPresent;
                // GetHashCode on the enum yields its underlying integer, which the order stores as
                // the present class type.
                o.PresentClassType = PresentClassType.GetHashCode();
                o.PresentControlId = PresentControlId;
                o.BuyTimeLength = BuyTimeLength;
                // A missing or non-positive duration becomes 1.
                if (o.BuyTimeLength <= 0)
                {
                    o.BuyTimeLength = 1;
                }
                o.DateType = DateType;
                o.DiyPar = DiyPar;
                o.IsFree = IsFree;
                o.ProductId = id;
                o.ServerId = ServerId;
                o.UserId = (int)BASE_Member["id"];
                o.LoginUser = dataLogin;
                o.DBName = dataBaseName;
                o.LoginPass = dataPass;
                // CreateOrder's ReturnModel decides success; on failure, BackInfo supplies the
                // reason shown to the user.
                CommonLib.ReturnModel rm = o.CreateOrder();
                if (!rm.ReturnState)
                {
                    Fast.ShowMsg("WebErr", "订单提交失败：" + rm.BackInfo, "");
                }
                // The credentials are HTML-encoded before going into the mail body, which is HTML.
                string sqlout = "您的数据登录账号为：" + HttpUtility.HtmlEncode(dataLogin) + "<br>您的数据库名称为：" + HttpUtility.HtmlEncode(dataBaseName) + "<br>数据库登录密码为：" + HttpUtility.HtmlEncode(dataPass);
                // The credential text replaces the {$mailinfo} placeholder in the site's mail
                // template.
                sqlout = SiteSetting[0]["MailTemplate"].ToString().Replace("{$mailinfo}", sqlout);
                Fast.SendMail(SiteSetting, "Sql数据库服务申请", sqlout, BASE_Member["email"].ToString());
                // The same mail goes to the member's address and then to the site's AdminMail
                // address.
                Fast.SendMail(SiteSetting, "Sql数据库服务申请", sqlout, SiteSetting[0]["AdminMail"].ToString());
                Fast.ShowMsg("!success", "您的SQL数据库云服务申请已提交，请稍后", "/UserInfo/default.aspx/Mysql%E6%95%B0%E6%8D%AE%E5%BA%93");
                #endregion
            }
        }
    }
}
