using System;
using System.Collections.Specialized;
using System.IO;
using CommonLib;
using CommonLib.Enums;
using Microsoft.Web.Administration;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Xunit;
using static Browser;

/// <summary>Renewals of MySQL, SQL Server, mail and host orders through the site's own handlers.</summary>
[Collection("web")]
public class WebRenewTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;
    private static readonly string WrongSign = JsonConvert.SerializeObject(new ReturnModel(false, Web.Lib.WebErr.签名失败));

    public WebRenewTests(WebFixture web)
    {
        this.web = web;
        web.Rows("select 1");
        // the mail settings as the admin's settings page leaves them (the order pages mail the member)
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Setting set SmtpServer='127.0.0.1', SmtpSender='shop@example.com', SmtpUserName='shop', AdminMail='admin@example.com'");
        web.Licence();
    }

    private static string Unique(string prefix)
    {
        return prefix + DateTime.Now.Ticks % 1000000;
    }

    /// <summary>A product as the admin catalogue stores it, sold on one server at 10 a month.</summary>
    private int Product(ClassType type, int tempId, int serverId)
    {
        int id = new BLL.Product().Add(new Model.Product { ProductName = type + " product", ClassType = (int)type, ClassId = 1, TempId = tempId, PlaceIds = serverId.ToString(), ProductSN = "PI1" });
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = id, PlaceId = serverId, UserGrade = 0, AgentUserId = 1, ArtType = (int)Web.Lib.ArtType.ProductPrice, PriceType = (int)Web.Lib.PriceType.产品, MonPrice = 10, YearPrice = 100 });
        return id;
    }

    /// <summary>The member's order of this type on the service row the query names.</summary>
    private Model.Order Order(int type, string serviceId)
    {
        return new BLL.Order().GetModel("ClassType=" + type + " and ControlId=(" + serviceId + ")");
    }

    /// <summary>Renews the order one month from the member's balance on /User/ProPay.aspx.</summary>
    private string Renew(Browser b, Model.Order o)
    {
        b.Post("/User/ProPay.aspx?OID=" + o.id, Fields("ippotcont", "1", "timetype", "1"));
        return b.Message();
    }

    /// <summary>GET of a handler signed as OrderControl signs it (or with a wrong sign).</summary>
    private string Signed(string path, NameValueCollection pars, string sign = null)
    {
        pars.Add("sign", sign ?? QzTaskPlanService.Helper.FastLib.GetSign(pars));
        return new Browser(web.Url).Get(path + "?" + Helper.NameValueCollectionToString(pars));
    }

    /// <summary>Whether the user may read the database on MariaDB.</summary>
    private static bool MySQLSelect(string user, string db)
    {
        using (var c = new MySqlConnection("server=127.0.0.1;port=3306;pooling=false;UID=idcadmin;password=idcadmin"))
        {
            c.Open();
            return Convert.ToInt64(new MySqlCommand("select count(*) from information_schema.SCHEMA_PRIVILEGES where TABLE_SCHEMA='" + db + "' and PRIVILEGE_TYPE='SELECT' and GRANTEE='''" + user + "''@''localhost'''", c).ExecuteScalar()) == 1;
        }
    }

    [Fact]
    public void MySQLRenewalGivesTheDatabaseBackOnMariaDBAndMovesTheEndDate()
    {
        int server = web.AddServer("renew mysql");
        int product = Product(ClassType.MySQL, new BLL.MySqlTemp().Add(new Model.MySqlTemp { ModelName = "mysql renew", db_MaxSize = 100 }), server);
        Browser b = web.Member("myrenew", 50);
        string db = Unique("rndb"), user = "u" + db;
        b.Post("/Mysql/show.aspx?id=" + product, Fields("LoginUser", user, "LoginPass", "pass123", "XieYi", "pass123", "DBName", db, "IsOK", "true", "ServerId", server.ToString(), "Time", "1", "DateType", "1"));
        try
        {
            Assert.Contains("挂载成功", b.Message());
            Model.Order o = Order(5, "select id from brabenix_MySQLUser where LoginName='" + user + "'");
            // expiry took the user's rights on the database
            Assert.True(web.Core.Send(ActionClass.MySQL, ActionMySQL.DeleteHost, "idcadmin", "3306", "idcadmin", user, db).ReturnState);
            Assert.Equal(WrongSign, Signed("/ApiFree.aspx", new NameValueCollection { { "ControlId", o.ControlId.ToString() }, { "Act", "FreeDBMaxSize" } }, "0000"));
            Assert.False(MySQLSelect(user, db));
            Assert.Contains("提交成功", Renew(b, o));
            Assert.True(MySQLSelect(user, db));
            Assert.Equal(new object[] { 30m, o.EndDate.AddMonths(1) }, new object[] { new BLL.Member().GetModel(o.UserId).UserMoney, new BLL.Order().GetModel(o.id).EndDate });
        }
        finally
        {
            using (var c = new MySqlConnection("server=127.0.0.1;Port=3306;UID=idcadmin;password=idcadmin"))
            {
                c.Open();
                new MySqlCommand("drop database if exists `" + db + "`; drop user if exists '" + user + "'@'%', '" + user + "'@'localhost'", c).ExecuteNonQuery();
            }
        }
    }

    [Fact]
    public void SQLServerRenewalGivesTheLoginItsDatabaseBackOnTheStandInAndMovesTheEndDate()
    {
        int server = web.AddServer("renew sql");
        string files = Path.Combine(web.Dir, "renewsql") + "/";
        Directory.CreateDirectory(files);
        int product = Product(ClassType.SQL, new BLL.SqlTemp().Add(new Model.SqlTemp { ModelName = "mssql renew", db_MaxSize = 50, lg_MaxSize = 10, SQLFilePath = files }), server);
        Browser b = web.Member("sqlrenew", 50);
        string db = Unique("rnsql");
        b.Post("/SQL/show.aspx?id=" + product, Fields("dataLogin", db, "dataPass", "pass123", "dataPass2", "pass123", "dataBaseName", db, "AcceptAgreement", "true", "BuyTimeLength", "1", "ServerId", server.ToString(), "DateType", "1"));
        Assert.Contains("您的SQL数据库云服务申请已提交", b.Message());
        Model.Order o = Order(4, "select id from brabenix_SQLUser where DBName='" + db + "'");
        // expiry took the login's database
        Assert.True(web.Core.Send(ActionClass.Sql, ActionSQL.删除权限, "sa", web.Sql.Port.ToString(), "Adm1n!", db, db).ReturnState);
        Assert.Equal(WrongSign, Signed("/sqljson/TimeOut.aspx", new NameValueCollection { { "ControlId", o.ControlId.ToString() }, { "OrderCode", "x" } }, "0000"));
        Assert.False(CoreTests.SqlLogin(web.Sql.Port, db, "pass123"));
        Assert.Contains("提交成功", Renew(b, o));
        Assert.True(CoreTests.SqlLogin(web.Sql.Port, db, "pass123"));
        Assert.DoesNotContain("sysadmin", web.Sql.CheckLogin(db, "pass123")[1]);
        Assert.Equal(new object[] { 30m, o.EndDate.AddMonths(1) }, new object[] { new BLL.Member().GetModel(o.UserId).UserMoney, new BLL.Order().GetModel(o.id).EndDate });
    }

    [Fact]
    public void MailRenewalMovesTheDomainEndDateOnTheMailServerAndSoDoesTheAdminsApproval()
    {
        int server = web.AddServer("renew mail");
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/", store = Path.Combine(web.Dir, "renewmail.json");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MailUrl='" + url + "', Server_MailSetupPath='" + web.Dir + "' where id=" + server);
        int product = Product(ClassType.邮局, new BLL.MailTemp().Add(new Model.MailTemp { ModelName = "mail renew", mxUser = 5, mxSize = 100 }), server);
        Browser b = web.Member("mailrenew", 50);
        string domain = Unique("rn") + ".test";
        var mail = new MailServer.MailApiServer(url, CoreFixture.Password, store);
        mail.Start();
        try
        {
            b.Post("/Mail/show.aspx?Id=" + product, Fields("MailUser", "boss", "domain", domain, "Password", "pass123", "conpwd", "pass123", "agreement", "true", "BuyTimeLength", "1", "ServerId", server.ToString(), "DateType", "1"));
            Assert.Contains("订购成功", b.Message());
            Model.Order o = Order(3, "select id from brabenix_MailUser where Domain='" + domain + "'");
            Assert.Contains("提交成功", Renew(b, o));
            Assert.Contains(o.EndDate.AddMonths(1).ToString("yyyy-MM-dd"), File.ReadAllText(store));
            Assert.Equal(new object[] { 30m, o.EndDate.AddMonths(1) }, new object[] { new BLL.Member().GetModel(o.UserId).UserMoney, new BLL.Order().GetModel(o.id).EndDate });
            // a renewal left to the admin, as a failed one stays, approved
            int pending = new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = o.SN, SN = "r" + o.SN, BuyTime = 1, DateType = 1, Success = false, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });
            web.Admin.Post("/AdminManager/Product/ReNewOrders.aspx?action=save&id=" + pending, Fields());
            Assert.Contains("订单已处理", web.Admin.Message());
            Assert.Contains(o.EndDate.AddMonths(2).ToString("yyyy-MM-dd"), File.ReadAllText(store));
            Assert.Equal(o.EndDate.AddMonths(2), new BLL.Order().GetModel(o.id).EndDate);
        }
        finally
        {
            mail.Stop();
        }
    }

    [Fact]
    public void HostRenewalByTheMemberAndTheAdminsApprovalStartTheStoppedSiteOnCore()
    {
        string name = Unique("rh");
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateApp, name, "1000", "0", "5", "0", "0", "0", "0", "03:00", "true", "5", "true", "5", "5", "90", "90", "1", "v4.0", "false").ReturnState);
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateSite, name, "0", ":80:" + name + ".test", "index.htm", name, "ftp1", "0", "", web.Dir, name, "").ReturnState);
        int server = web.AddServer("renew host");
        int host = new BLL.HostUser().Add(new Model.HostUser { FtpUser = name, HostName = name, UserPath = web.Dir, ServerId = server });
        Browser b = web.Member(name, 50);
        var o = new Model.Order { SN = name, OrderName = name, ClassType = (int)ClassType.虚拟主机, ProductId = Product(ClassType.虚拟主机, 0, server), PlaceId = server, UserId = new BLL.Member().GetModel("UserName='" + name + "'").id, AgentUserId = 1, ControlId = host, DiyPar = "0", BuyDate = DateTime.Now, EndDate = DateTime.Today.AddMonths(1) };
        o.id = new BLL.Order().Add(o);
        // expiry stopped the site
        Assert.True(web.Core.Send(ActionClass.Host, ActionHost.StopSite, name, "stop").ReturnState);
        Assert.Equal(WrongSign, Signed("/SystemAPI/Controls.ashx", new NameValueCollection { { "Id", host.ToString() }, { "Action", "Host_DoRenew" } }, "0000"));
        Assert.Equal(ObjectState.Stopped, new ServerManager().Sites[name].State);
        Assert.Contains("提交成功", Renew(b, o));
        Assert.Equal(ObjectState.Started, new ServerManager().Sites[name].State);
        Assert.Equal(new object[] { 40m, o.EndDate.AddMonths(1) }, new object[] { new BLL.Member().GetModel(o.UserId).UserMoney, new BLL.Order().GetModel(o.id).EndDate });
        // stopped again; a renewal left to the admin approved
        Assert.True(web.Core.Send(ActionClass.Host, ActionHost.StopSite, name, "stop").ReturnState);
        int pending = new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = o.SN, SN = "r" + o.SN, BuyTime = 1, DateType = 1, Success = false, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });
        web.Admin.Post("/AdminManager/Product/ReNewOrders.aspx?action=save&id=" + pending, Fields());
        Assert.Contains("订单已处理", web.Admin.Message());
        Assert.Equal(ObjectState.Started, new ServerManager().Sites[name].State);
        Assert.Equal(o.EndDate.AddMonths(2), new BLL.Order().GetModel(o.id).EndDate);
        // the renewal list's next page opens from its own link
        for (int i = 0; i < 10; i++)
            new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = o.SN, SN = "p" + i + o.SN, BuyTime = 1, DateType = 1, Success = true, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });
        string next = System.Text.RegularExpressions.Regex.Match(web.Admin.Get("/AdminManager/Product/ReNewOrders.aspx"), "href=['\"]?([^'\" >]*ID=2)").Groups[1].Value;
        Assert.Contains(o.SN, web.Admin.Get(System.Net.WebUtility.HtmlDecode(next)));
    }
}
