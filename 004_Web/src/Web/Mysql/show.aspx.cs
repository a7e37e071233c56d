/*
 * Serves the MySQL database product page. A GET renders the product, its enabled servers, prices,
 * articles, comments and template through the th view. A POST validates the signup form, builds an
 * OrderControl.MySQL order and mails the result. Before either path, it counts existing MySQLUser
 * records against PublicSN.DataBaseNum and loads the product row for the current AgentUserId and
 * UserGrade. When the PresentSvr query value equals the MySQLUser_Attr.PresentClassType key, the
 * request is a free add-on: CheckBuyFree, through HostCheckBuyFree, checks the linked host and
 * supplies the end date that the order inherits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Web.Lib;
using Model;
namespace Web.Mysql
{
    public partial class show : Lib.PageBase
    {
        /// <summary>
        /// Shared by Page_Load's site-wide capacity count and HostCheckBuyFree's per-host
        /// free-database count.
        /// </summary>
        private BLL.MySQLUser bmsu = new BLL.MySQLUser();
        /// <summary>
        /// Checks that a hosting account can carry a free MySQL database and returns its expiry
        /// date, which becomes the order's PresentEndDate. The host row must be applied (IsApply
        /// counts as 0 when null), unexpired, owned by the signed-in member and equal to ControlId.
        /// Its HostProId must equal the Id of the MySQL product row passed in. A host may hold at
        /// most one free MySQL database, and if its IsSql flag is set, no free SQL database either.
        /// </summary>
        protected DateTime HostCheckBuyFree(int ControlId, DataRow MySQLPro)
        {
            BLL.HostUser bhu = new BLL.HostUser();
            // BASE_Member is used here without a null check; CheckBuyFree checks it first, so
            // callers should come through there.
            DataRowCollection hostdrc = bhu.GetList("isnull(IsApply,0)=1", -1, "" + BLL.HostUser_Attr._ExpireDate + " >getdate() and " + BLL.HostUser_Attr._UserId + "=" + BASE_Member[BLL.Member_Attr._Id] + " and " + BLL.HostUser_Attr._Id + "=" + ControlId, "").Tables[0].Rows;
            if (hostdrc.Count <= 0)
            {
                Fast.ShowHttpError(404);
            }
            // Both values are unboxed with (int), so HostProId and the product Id must be stored
            // as int columns.
            if ((int)hostdrc[0][BLL.HostUser_Attr._HostProId] != (int)MySQLPro["Id"])
            {
                Fast.ShowMsg("参数错误", "同类型节点才可用免费数据库", "");
            }
            // The same condition, keyed by the remote-desktop class type and the host id, counts
            // the MySQL table here and the SQL table below.
            int rowCount = bmsu.GetRecordCount("PresentClassType=" + CommonLib.Enums.ClassType.主机服务_远程桌面服务.GetHashCode() + " and PresentControlId=" + ControlId);
            if (rowCount >= 1)
            {
                Fast.ShowMsg("参数错误", "一个主机只能挂1个免费数据库", "");
            }
            if ((bool)hostdrc[0][BLL.HostUser_Attr._IsSql])
            {
                BLL.SQLUser bsqlu = new BLL.SQLUser();
                int sqlnum = bsqlu.GetRecordCount("PresentClassType=" + CommonLib.Enums.ClassType.主机服务_远程桌面服务.GetHashCode() + " and PresentControlId=" + ControlId);
                if (sqlnum >= 1)
                {
                    Fast.ShowMsg("参数错误", "一个主机只能挂1个免费数据库", "");
                }
            }
            // The query filter guarantees this expiry is later than now, and it is returned as the
            // free database's end date.
            return (DateTime)hostdrc[0][BLL.HostUser_Attr._ExpireDate];
        }
        /// <summary>
        /// 检查免费试用
        /// </summary>
        protected DateTime CheckBuyFree(DataRow MySQLPro, CommonLib.Enums.ClassType PresentClassType, int PresentControlId)
        {
            // Stays at the current time for any class type other than remote-desktop hosting,
            // because only that case has a check.
            DateTime PresentEndDate = DateTime.Now;

            // A free add-on needs a signed-in member and a positive control id before any lookup.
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
                case CommonLib.Enums.ClassType.主机服务_远程桌面服务: PresentEndDate = HostCheckBuyFree(PresentControlId, MySQLPro); break;
                default: break;
            }
            return PresentEndDate;
        }
        /// <summary>
        /// Runs on every request; the GET branch returns after rendering, so everything after the
        /// method check handles the posted order form.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // An empty condition counts all MySQLUser records, not just this member's, so the
            // limit is site-wide; for example, with a limit of 50 and 50 existing records the
            // message is shown.
            int userrowCount = bmsu.GetRecordCount("");
            if (userrowCount >= PublicSN.DataBaseNum)
            {
                Fast.ShowMsg("不允许挂载数据库，规定数据库为：" + PublicSN.DataBaseNum + "个");
            }
            int id = CommonLib.GetRequest.GetInt32("" + BLL.Product_Attr._Id + "", CommonLib.Method.get, 0);

            BLL.Product bp = new BLL.Product();
            System.Data.DataRowCollection drc = bp.GetList("", -1, BLL.Product_Attr._Id + "=" + id, "").Tables[0].Rows;
            if (drc.Count <= 0)
            {
                Fast.ShowMsg("参数错误", "地址错误,该产品独立,无法被共享购买", "");
            }
            th.Put(CommonLib.StringPkg.xml_productdr, drc[0]);
            bool IsPresent = false;
            int PresentControlId = 0;
            CommonLib.Enums.ClassType PresentClassType = CommonLib.Enums.ClassType.主机服务_远程桌面服务;
            DateTime PresentEndDate = DateTime.Now;
            int PresentControlSvrId = 0;
            // The value read under the PresentClassType key is parsed as the ClassType number, and
            // the value under the PresentControlId key names the host that is checked.
            if (CommonLib.GetRequest.GetString(BLL.MySQLUser_Attr.PresentSvr, CommonLib.Method.get, "") == BLL.MySQLUser_Attr.PresentClassType)
            {
                IsPresent = true;
                PresentControlId = CommonLib.GetRequest.GetInt32(BLL.MySQLUser_Attr.PresentClassType, CommonLib.Method.get, 0);
                if (PresentControlId <= 0)
                {
                    Fast.ShowHttpError(404);
                }
                // Enum.Parse accepts any numeric string, even one with no named member, so an
                // unknown number reaches CheckBuyFree's default case and keeps the current time as
                // the end date.
                PresentClassType = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), PresentControlId.ToString());
                PresentControlSvrId = CommonLib.GetRequest.GetInt32(BLL.MySQLUser_Attr.PresentControlId, CommonLib.Method.get, 0);
                PresentEndDate = CheckBuyFree(drc[0], PresentClassType, PresentControlSvrId);
            }
            th.Put(BLL.MySQLUser_Attr.IsPresent, IsPresent);

            // The method name is lowered before comparing, so any method other than POST renders
            // the page.
            if (Request.HttpMethod.ToLower() != "post")
            {

                List<Model.Servers> mServerList = null;
                // The _Servers value is placed inside an SQL in(...) clause as an id list, and
                // only servers with state=1 are returned.
                if (!string.IsNullOrEmpty(drc[0]["" + BLL.Product_Attr._Servers + ""].ToString()))
                {
                    mServerList = new BLL.Servers().GetModelList("" + BLL.Servers_Attr._Id + " in(" + drc[0]["" + BLL.Product_Attr._Servers + ""] + ") and ServerState=1");
                    th.Put(CommonLib.StringPkg.xml_servers, mServerList);
                }
                else
                {
                    Fast.ShowMsg("参数错误", "绑定服务器为空,请后台继续绑定服务器", "");
                }
                if (mServerList.Count <= 0)
                {
                    Fast.ShowMsg("参数错误", "购买失败,不存在库存不为0,并且启用的服务器,请添加其它线路", "");
                }
                BLL.Article bart = new BLL.Article();
                // Returns up to 30 of this agent's articles, ordered by class.
                th.Put(CommonLib.StringPkg.xml_datalist, bart.GetList("", 30, "" + BLL.Article_Attr._AgentUserId + "=" + AgentUserId, BLL.Article_Attr._ClassId).Tables[0].Rows);

                ////读取产品类
                BLL.AllClass bac = new BLL.AllClass();
                Model.AllClass acmodel = bac.GetModel((int)drc[0]["" + BLL.Product_Attr._ClassId + ""]);
                th.Put(CommonLib.StringPkg.xml_classmodel, acmodel);
                th.Put(CommonLib.StringPkg.xml_aside_alllistdr, bac.GetList("" + BLL.AllClass_Attr._ClassType + "=" + (int)CommonLib.Enums.ClassType.文章分类).Tables[0].Rows);

                ////读取价格
                string sql = "select *,(select " + BLL.ProductType_Attr._Name + " from " + BLL.ProductType_Attr._table + " where " + BLL.ProductType_Attr._Id + "=" + BLL.ProductPrice_Attr._table + "." + BLL.ProductPrice_Attr._TimeType + ") as TimeTypeName ";
                // Prices are looked up by the first listed server's id as ProductId with the
                // server price type, limited to the user's grade and agent; the subquery adds the
                // name of each row's TimeType as TimeTypeName.
                sql += " from " + BLL.ProductPrice_Attr._table + " where " + BLL.ProductPrice_Attr._ProductId + "=" + mServerList[0].Id;
                sql += " and " + BLL.ProductPrice_Attr._PriceType + "=" + ((int)PriceType.服务器).GetHashCode();
                sql += " and " + BLL.ProductPrice_Attr._ProductGrade + "=" + UserGrade + " and " + BLL.ProductPrice_Attr._AgentUserId + "=" + AgentUserId;
                th.Put(CommonLib.StringPkg.xml_productprice, new BLL.ProductPrice().GetList(sql).Tables[0].Rows);

                //评论列表
                th.Put(CommonLib.StringPkg.xml_datalist2, new BLL.Comment().GetList("", -1, "" + BLL.Comment_Attr._ProductId + "=" + id + "", "").Tables[0].Rows);


                // Rows[0] means the product's MySqlTemp row must exist for the page to render.
                th.Put("mysqltemp", new BLL.MySqlTemp().GetList("Id=" + drc[0]["TempId"]).Tables[0].Rows[0]);

                // The view receives only the first enabled server, the same one used for the price
                // lookup.
                th.Put("server_list", mServerList[0]);
                th.Display(StaticHelper.View_Mysql_show);
                return;
            }
            // Ordering needs a signed-in member, because the order and the mail use BASE_Member's
            // Id and Email.
            if (BASE_Member == null)
            {
                Fast.ShowMsg("您未登录", "Member/sub/Login.aspx", "您未登录,请登录会员系统");
            }
            string LoginUser = CommonLib.GetRequest.GetString("LoginUser", CommonLib.Method.post, "");
            string LoginPass = CommonLib.GetRequest.GetString("" + BLL.MySQLUser_Attr.LoginPass + "", CommonLib.Method.post, "");
            string DBName = CommonLib.GetRequest.GetString("DBName", CommonLib.Method.post, "");
            string XieYi = CommonLib.GetRequest.GetString("XieYi", CommonLib.Method.post, "");
            // bool.Parse accepts only true or false in any letter case and throws on other text,
            // so a malformed IsOK or IsFree field raises an exception rather than a message.
            bool IsOK = bool.Parse(CommonLib.GetRequest.GetString("IsOK", CommonLib.Method.post, "false"));
            int serverid = CommonLib.GetRequest.GetInt32(BLL.MySQLUser_Attr.ServerId, CommonLib.Method.post, 0);
            if (!IsOK)
            {
                Fast.ShowMsg("参数错误", "您未同意服务协议", "");
            }
            if (!CommonLib.Helper.CheckRegex(LoginUser, CommonLib.RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("参数错误", "用户名非法,只能是数字，字母，下划线", "");
            }
            if (!CommonLib.Helper.CheckRegex(DBName, CommonLib.RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("参数错误", "数据库名,只能是数字，字母，下划线", "");
            }
            // The password must be 6 to 15 characters long and must equal the XieYi field.
            if (LoginPass.Length < 6 || LoginPass.Length > 15)
            {
                Fast.ShowMsg("参数错误", "密码长度6-15位", "");
            }
            if (LoginPass != XieYi)
            {
                Fast.ShowMsg("参数错误", "两次密码输入不一致", "");
            }
            if (serverid <= 0)
            {
                Fast.ShowMsg("参数错误", "服务器ID错误", "");
            }
            // A negative yhmchangdu is clamped to 0 and passed to the order as its only DiyPar
            // entry.
            int yhmchangdu = CommonLib.GetRequest.GetInt32("yhmchangdu", CommonLib.Method.post, 0);
            yhmchangdu = yhmchangdu < 0 ? 0 : yhmchangdu;
            int[] DiyPar = new int[] { yhmchangdu }; //定义参数

            int PresentBuyTimeLength = CommonLib.GetRequest.GetInt32(BLL.MySQLUser_Attr.Time, CommonLib.Method.post, 0);
            int PresentDateType = CommonLib.GetRequest.GetInt32(BLL.MySQLUser_Attr.DateType, CommonLib.Method.post, 1);
            bool IsFree = bool.Parse(CommonLib.GetRequest.GetString(BLL.SQLUser_Attr.IsFree, CommonLib.Method.post, "false"));

            // The order carries the free add-on state computed before the GET/POST split, so
            // PresentEndDate is the host's expiry when IsPresent is true and the current time
            // otherwise.
            OrderControl.MySQL odr = new OrderControl.MySQL();

            odr.PresentEndDate = PresentEndDate;
            odr.IsPresent = IsPresent;
            odr.PresentClassType = PresentClassType.GetHashCode();
            odr.PresentControlId = PresentControlSvrId;
            odr.BuyTimeLength = PresentBuyTimeLength;
            if (odr.BuyTimeLength <= 0)
            {
                odr.BuyTimeLength = 1;
            }
            odr.DateType = PresentDateType;
            odr.DiyPar = DiyPar;

            odr.IsFree = IsFree;
            odr.ProductId = id;
            odr.ServerId = serverid;
            odr.UserId = (int)BASE_Member["" + BLL.Member_Attr._Id + ""];
            odr.LoginUser = LoginUser;
            odr.DBName = DBName;
            odr.LoginPass = LoginPass;

            // The ReturnModel from CreateOrder decides the outcome; when ReturnState is false,
            // BackInfo is appended to the error text.
            CommonLib.ReturnModel OrderRt = odr.CreateOrder();
            if (!OrderRt.ReturnState)
            {
                Fast.ShowMsg("参数错误", "订单错误:" + OrderRt.BackInfo, "");
            }
            //发送邮件
            string MailValue = "新购订单详细:\r\n创建用户名:" + LoginUser + "\r\n数据库名:" + DBName + "\r\n数据库密码:" + LoginPass;
            // The site's MailTemp setting acts as a template whose {key} placeholder is replaced
            // by the login, database name and password text.
            MailValue = SiteSetting[0]["" + BLL.SiteSetting_Attr.MailTemp].ToString().Replace("{key}", MailValue);
            // The same message goes first to the member's email and then to the site's
            // MailReceiveAddress.
            Fast.SendMail(SiteSetting, "数据库挂载", MailValue, BASE_Member["" + BLL.Member_Attr._Email].ToString());
            Fast.SendMail(SiteSetting, "数据库挂载", MailValue, SiteSetting[0]["" + BLL.SiteSetting_Attr.MailReceiveAddress].ToString());
            Fast.ShowMsg("购买成功", "挂载成功,后台运行放心使用", "/User/pro.aspx?Action=" + (int)CommonLib.Enums.ClassType.MySQL);
        }
    }
}
