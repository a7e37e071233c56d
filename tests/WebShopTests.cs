using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

/// <summary>Public catalogue and ordering of each product through Core.</summary>
[Collection("web")]
public class WebShopTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebShopTests(WebFixture web)
    {
        this.web = web;
        // the mail settings as the admin's settings page leaves them
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Setting set SmtpServer='127.0.0.1', SmtpSender='shop@example.com', SmtpUserName='shop', AdminMail='admin@example.com'");
    }

    /// <summary>A product as the admin catalogue stores it, sold on one server, with its month and year price for grade 0.</summary>
    private int AddProduct(CommonLib.Enums.ClassType type, int tempId, int serverId, decimal month, decimal year)
    {
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int id = new BLL.Product().Add(new Model.Product { ProductName = type + " product", ClassType = (int)type, ClassId = 1, TempId = tempId, PlaceIds = serverId.ToString(), ProductSN = "PI1" });
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = id, PlaceId = serverId, UserGrade = 0, AgentUserId = 1, ArtType = (int)Web.Lib.ArtType.ProductPrice, PriceType = (int)Web.Lib.PriceType.产品, MonPrice = month, YearPrice = year });
        return id;
    }

    private Browser Member(string name, decimal money)
    {
        web.Licence();
        return web.Member(name, money);
    }

    private decimal Money(string name)
    {
        return (decimal)web.Rows("select UserMoney from brabenix_Member where UserName='" + name + "'")[0][0];
    }

    [Fact]
    public void MySQLOrderCreatesTheDatabaseOnMariaDBAndChargesTheBalance()
    {
        int server = web.AddServer("mysql host");
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int temp = new BLL.MySqlTemp().Add(new Model.MySqlTemp { ModelName = "mysql 100M", db_MaxSize = 100 });
        int product = AddProduct(CommonLib.Enums.ClassType.MySQL, temp, server, 10, 100);
        Browser b = Member("mysqlbuyer", 50);
        b.Get("/Mysql/show.aspx?id=" + product);
        Assert.Contains("mysql 100M", b.Body);
        string db = "shopdb" + System.DateTime.Now.Ticks % 1000000, user = "u" + db;
        var order = new Dictionary<string, string> { { "LoginUser", user }, { "LoginPass", "pass123" }, { "XieYi", "pass123" }, { "DBName", db }, { "IsOK", "true" }, { "ServerId", server.ToString() }, { "Time", "1" }, { "DateType", "1" } };
        b.Post("/Mysql/show.aspx?id=" + product, order);
        try
        {
        Assert.Contains("挂载成功", b.Message());
        string list = b.Continue();
        Assert.Contains(db, list);
        Assert.DoesNotContain("$", list);
        using (var c = new MySqlConnection("server=127.0.0.1;Port=3306;UID=" + user + ";password=pass123;database=" + db)) c.Open();
        var row = web.Rows("select m.DBName, m.ServerId, o.ClassType, o.UserId from brabenix_MySQLUser m join brabenix_Order o on o.ControlId = m.id and o.ClassType = 5 where m.LoginName='" + user + "'")[0];
        Assert.Equal(new object[] { db, server, 5 }, row.ItemArray.Take(3).ToArray());
        Assert.Equal(40m, Money("mysqlbuyer"));
        Assert.Contains(web.Mails("mysqlbuyer@example.com"), x => x.Contains("mysqlbuyer@example.com"));
        // the same database name again is refused, and a year costs more than the balance left
        order["LoginUser"] = user + "b";
        b.Post("/Mysql/show.aspx?id=" + product, order);
        Assert.Contains("该数据库已存在", b.Message());
        order["DBName"] = db + "b"; order["DateType"] = "4";
        b.Post("/Mysql/show.aspx?id=" + product, order);
        Assert.Contains("订单错误", b.Message());
        Assert.Equal(40m, Money("mysqlbuyer"));
        }
        finally
        {
            // Core counts every schema against its database limit
            using (var c = new MySqlConnection("server=127.0.0.1;Port=3306;UID=idcadmin;password=idcadmin"))
            {
                c.Open();
                new MySqlCommand("drop database if exists `" + db + "`; drop user if exists '" + user + "'@'%', '" + user + "'@'localhost'", c).ExecuteNonQuery();
            }
        }
    }

    [Fact]
    public void SQLServerOrderCreatesTheDatabaseAndLoginOnTheStandIn()
    {
        int server = web.AddServer("sql host");
        string files = System.IO.Path.Combine(web.Dir, "sqlfiles") + "/";
        System.IO.Directory.CreateDirectory(files);
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int temp = new BLL.SqlTemp().Add(new Model.SqlTemp { ModelName = "mssql 50M", db_MaxSize = 50, lg_MaxSize = 10, SQLFilePath = files });
        int product = AddProduct(CommonLib.Enums.ClassType.SQL, temp, server, 8, 80);
        Browser b = Member("sqlbuyer", 20);
        b.Get("/SQL/show.aspx?id=" + product);
        Assert.Contains("mssql 50M", b.Body);
        string db = "sqldb" + System.DateTime.Now.Ticks % 1000000;
        var order = new Dictionary<string, string> { { "dataLogin", db }, { "dataPass", "pass123" }, { "dataPass2", "pass123" }, { "dataBaseName", db }, { "AcceptAgreement", "true" }, { "BuyTimeLength", "1" }, { "ServerId", server.ToString() }, { "DateType", "1" } };
        b.Post("/SQL/show.aspx?id=" + product, order);
        string m = b.Message();
        Assert.Contains("您的SQL数据库云服务申请已提交", m);
        using (var c = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + web.Sql.Port + ";Initial Catalog=" + db + ";User ID=" + db + ";Password=pass123")) c.Open();
        Assert.Equal(1, web.Rows("select count(*) from brabenix_SQLUser s join brabenix_Order o on o.ControlId = s.id and o.ClassType = 4 where s.DBName='" + db + "' and s.ServerId=" + server)[0][0]);
        Assert.Equal(12m, Money("sqlbuyer"));
        // no agreement ticked; then a second month costs more than the balance left
        order["AcceptAgreement"] = "false";
        b.Post("/SQL/show.aspx?id=" + product, order);
        Assert.Contains("请您先阅读并同意", b.Message());
        order["AcceptAgreement"] = "true"; order["dataLogin"] = order["dataBaseName"] = db + "b"; order["BuyTimeLength"] = "2";
        b.Post("/SQL/show.aspx?id=" + product, order);
        Assert.Contains("订单提交失败", b.Message());
        Assert.Equal(12m, Money("sqlbuyer"));
    }

    [Fact]
    public void MailOrderCreatesTheDomainOnTheMailServer()
    {
        int server = web.AddServer("mail host");
        // the mail server of that host with its shipped AccessKey: the Web sends the host's Core password (shipped setup.ini) as its key
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/", store = System.IO.Path.Combine(web.Dir, "mailhost.json");
        var mail = new MailServer.MailApiServer(url, CoreFixture.MailKey, store);
        mail.Start();
        try
        {
            DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MailUrl='" + url + "', Server_MailSetupPath='" + web.Dir + "' where id=" + server);
            int temp = new BLL.MailTemp().Add(new Model.MailTemp { ModelName = "mail 5 users", mxUser = 5, mxSize = 100 });
            int product = AddProduct(CommonLib.Enums.ClassType.邮局, temp, server, 5, 50);
            Browser b = Member("mailbuyer", 30);
            b.Get("/Mail/show.aspx?Id=" + product);
            Assert.Contains("mail 5 users", b.Body);
            string domain = "corp" + System.DateTime.Now.Ticks % 1000000 + ".test";
            var order = new Dictionary<string, string> { { "MailUser", "boss" }, { "domain", domain }, { "Password", "pass123" }, { "conpwd", "pass123" }, { "agreement", "true" }, { "BuyTimeLength", "2" }, { "ServerId", server.ToString() }, { "DateType", "1" } };
            b.Post("/Mail/show.aspx?Id=" + product, order);
            string m = b.Message();
            Assert.Contains("订购成功", m);
            Assert.Contains(domain, b.Continue());
            Assert.Contains(domain, System.IO.File.ReadAllText(store));
            Assert.Equal(1, web.Rows("select count(*) from brabenix_MailUser u join brabenix_Order o on o.ControlId = u.id and o.ClassType = 3 where u.Domain='" + domain + "' and u.Num=5")[0][0]);
            Assert.Equal(20m, Money("mailbuyer"));
            // the same domain again is refused
            b.Post("/Mail/show.aspx?Id=" + product, order);
            Assert.Contains("企业邮箱域名不能重复", b.Message());
            Assert.Equal(20m, Money("mailbuyer"));
        }
        finally
        {
            mail.Stop();
        }
    }

    [Fact]
    public void HostOrderRefusedByCoreLeavesNoHostAndChargesNothing()
    {
        int server = web.AddServer("web host");
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int pool = new BLL.AppPoolTemp().Add(new Model.AppPoolTemp());
        int temp = new BLL.HostTemp().Add(new Model.HostTemp { ModelName = "host 1G", AppPoolTempId = pool, Space = 1000, UserPath = web.Dir, ScriptMaps = "", Port = 80, defaultDOC = "index.htm" });
        int product = AddProduct(CommonLib.Enums.ClassType.虚拟主机, temp, server, 10, 100);
        Browser b = Member("hostbuyer", 50);
        // the product page lists the servers of the product's list (f_split) with the domains to bind
        int other = web.AddServer("web host 2");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_HostBindDomain='host.example.com' where id in (" + server + "," + other + ")");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Product set PlaceIds='" + server + "," + other + "' where id=" + product);
        string page = b.Get("/Host/show.aspx?id=" + product);
        Assert.Contains("host 1G", page);
        Assert.Contains("web host 2", page);
        Assert.Contains("host.example.com", page);
        var order = new Dictionary<string, string> { { "ftpuser", "hostu1" }, { "bindname", "example.com" }, { "ftppass", "pass123" }, { "ftppass2", "pass123" }, { "isagree", "true" }, { "buytime", "1" }, { "serverid", server.ToString() }, { "bindip", "127.0.0.1" }, { "datetype", "1" } };
        b.Post("/Host/show.aspx?id=" + product, order);
        string m = b.Message();
        Assert.Contains("对不起购买失败", m);
        Assert.Equal(0, web.Rows("select count(*) from brabenix_HostUser where FtpUser='hostu1'")[0][0]);
        Assert.Equal(50m, Money("hostbuyer"));
        // a product whose template is gone cannot be bought
        new BLL.HostTemp().Delete(temp);
        b.Get("/Host/show.aspx?id=" + product);
        Assert.Contains("对不起，您不能购买此产品", b.Message());
    }

    [Fact]
    public void AgreementPageShowsTheAgreementAndListsTheOthers()
    {
        web.Licence();
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int id = new BLL.Agreement().Add(new Model.Agreement { AgreeName = "hosting terms", Contect = "no spam", AgentUserId = 1 });
        new BLL.Agreement().Add(new Model.Agreement { AgreeName = "mail terms", Contect = "x", AgentUserId = 1 });
        Browser b = new Browser(web.Url);
        b.Get("/Agreement/show.aspx?id=" + id);
        Assert.Contains("no spam", b.Body);
        Assert.Contains("mail terms", b.Body);
        b.Get("/Agreement/show.aspx?id=99999");
        Assert.DoesNotContain("no spam", b.Body);
    }
    /// <summary>Posts an admin catalogue page's add form; returns the id of the row it wrote.</summary>
    private int AdminAdd(string page, string table, string column, params string[] fields)
    {
        web.Admin.Post(page, Browser.Fields(fields));
        return System.Convert.ToInt32(web.Rows("select max(id) from " + table + " where " + column + "='" + fields[1] + "'")[0][0]);
    }

    /// <summary>The member's upgrade page of an order that may be upgraded, with the price rows it lists.</summary>
    private string Upgrade(Browser b, object order)
    {
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Order set CanUpdate=1 where id=" + order);
        string page = b.Get("/User/proupdate.aspx?OrderId=" + order);
        Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
        return page;
    }

    /// <summary>The member's orders of a class: product id and the IDC/shop row it controls.</summary>
    private System.Data.DataRowCollection Orders(string name, CommonLib.Enums.ClassType type)
    {
        return web.Rows("select o.ProductId, o.ControlId, o.SN, o.id from brabenix_Order o join brabenix_Member m on m.id = o.UserId where m.UserName='" + name + "' and o.ClassType=" + (int)type);
    }

    [Fact]
    public void RentedServerOrderWritesTheRentUserAndChargesTheBalance()
    {
        int room = AdminAdd("/AdminManager/IDC/Default.aspx?action=add", "brabenix_IDC_ServerHome", "HomeName", "HomeName", "rent room", "NetType", "BGP");
        int temp = AdminAdd("/AdminManager/IDC/Rent.aspx?Action=Add", "brabenix_IDC_Rent", "RentName", "RentName", "rent 2ip", "Ips", "2", "BW", "10", "Flow", "100", "Mon_PTR", "ptr-month", "Diy", "False");
        AddProduct(CommonLib.Enums.ClassType.服务器租用, temp, room, 20, 200);
        int product = AddProduct(CommonLib.Enums.ClassType.服务器租用, temp, room, 30, 300);
        Browser b = Member("rentbuyer", 70);
        b.Get("/Rent/show.aspx?id=" + product);
        Assert.Contains("rent 2ip", b.Body);
        Assert.Contains("rent room", b.Body);
        var order = Browser.Fields("BuyTimeLength", "1", "isok", "true", "ServerHomeId", room.ToString(), "DateType", "1");
        b.Post("/Rent/show.aspx?id=" + product, order);
        Assert.Contains("测试机提交成功", b.Message());
        var o = Orders("rentbuyer", CommonLib.Enums.ClassType.服务器租用)[0];
        Assert.Contains((string)o[2], b.Continue());
        Assert.Equal(product, o[0]);
        var u = web.Rows("select IpNum, PTR, ServerHome from brabenix_IDC_RentUser where id=" + o[1])[0];
        Assert.Equal(new object[] { 2, "ptr-month", room }, u.ItemArray);
        Assert.Equal(40m, Money("rentbuyer"));
        // its upgrade page lists the room's prices
        Assert.Contains("price: " + (int)Web.Lib.ArtType.IPPrice, Upgrade(b, o[3]));
        // no bandwidth confirmation; then a year costs more than the balance left
        order["isok"] = "false";
        b.Post("/Rent/show.aspx?id=" + product, order);
        Assert.Contains("本月带宽不正确", b.Message());
        order["isok"] = "true"; order["DateType"] = "4";
        b.Post("/Rent/show.aspx?id=" + product, order);
        Assert.Contains("采购数量不正确", b.Message());
        Assert.Equal(40m, Money("rentbuyer"));
        Assert.Equal(1, Orders("rentbuyer", CommonLib.Enums.ClassType.服务器租用).Count);
    }

    [Fact]
    public void ColocationOrderWritesTheTTSUserAndChargesTheBalance()
    {
        int room = AdminAdd("/AdminManager/IDC/Default.aspx?action=add", "brabenix_IDC_ServerHome", "HomeName", "HomeName", "tts room", "NetType", "BGP");
        int temp = AdminAdd("/AdminManager/IDC/TTS.aspx?Action=add", "brabenix_IDC_TTS", "TTSName", "TTSName", "tts 1U", "Ips", "1", "BW", "5", "Flow", "50", "MCT", "1");
        AddProduct(CommonLib.Enums.ClassType.服务器托管, temp, room, 15, 150);
        int product = AddProduct(CommonLib.Enums.ClassType.服务器托管, temp, room, 25, 250);
        Browser b = Member("ttsbuyer", 60);
        b.Get("/TTS/Show.aspx?id=" + product);
        Assert.Contains("tts 1U", b.Body);
        var order = Browser.Fields("BuyServerHome", room.ToString(), "BuyTerm", "true", "BuyTimeLength", "2", "DateType", "1", "DIY_Par1", "1", "DIY_Par2", "2");
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("订单已建立", b.Message());
        var o = Orders("ttsbuyer", CommonLib.Enums.ClassType.服务器托管)[0];
        Assert.Contains((string)o[2], b.Continue());
        Assert.Equal(product, o[0]);
        Assert.Equal(new object[] { 2, 7, room }, web.Rows("select IpNum, BW, ServerHome from brabenix_IDC_TTSUser where id=" + o[1])[0].ItemArray);
        Assert.Contains("price: " + (int)Web.Lib.ArtType.BWPrice, Upgrade(b, o[3]));
        Assert.Equal(10m, Money("ttsbuyer"));
        // the terms not accepted; then a month costs more than the balance left
        order["BuyTerm"] = "false";
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("请阅读并同意产品条款", b.Message());
        order["BuyTerm"] = "true"; order["BuyTimeLength"] = "1";
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("创建订单失败", b.Message());
        Assert.Equal(10m, Money("ttsbuyer"));
        // a product whose template is gone shows that there is no data
        b.Get("/TTS/Show.aspx?id=" + AddProduct(CommonLib.Enums.ClassType.服务器托管, temp + 1000, room, 25, 250));
        Assert.Contains("对不起没有数据", b.Message());
    }

    [Fact]
    public void VpsOrderWritesTheVPSUserChargesTheBalanceAndItsControlLinkShowsIt()
    {
        int room = AdminAdd("/AdminManager/IDC/Default.aspx?action=add", "brabenix_IDC_ServerHome", "HomeName", "HomeName", "vps room", "NetType", "BGP");
        int temp = AdminAdd("/AdminManager/IDC/VPS.aspx?Action=add", "brabenix_IDC_VPS", "VPSName", "VPSName", "vps 2G", "system", "1", "CPUNum", "2", "DDR", "2048", "SATA", "40", "Ips", "1", "BW", "10");
        AddProduct(CommonLib.Enums.ClassType.VPS, temp, room, 12, 120);
        int product = AddProduct(CommonLib.Enums.ClassType.VPS, temp, room, 18, 180);
        Browser b = Member("vpsbuyer", 20);
        b.Get("/VPS/Show.aspx?id=" + product);
        Assert.Contains("vps 2G", b.Body);
        var order = Browser.Fields("productnum", "1", "Cancel", "true", "ServerHomeId", room.ToString(), "VPSdatetype", "1", "SystemType", "1", "cpu", "1", "memory", "512", "ip", "1");
        b.Post("/VPS/Show.aspx?id=" + product, order);
        Assert.Contains("操作成功", b.Message());
        var o = Orders("vpsbuyer", CommonLib.Enums.ClassType.VPS)[0];
        Assert.Contains((string)o[2], b.Continue());
        Assert.Equal(product, o[0]);
        // each extra is added to its own resource
        Assert.Equal(new object[] { 3, 2560, 2, room }, web.Rows("select CPUNum, DDR, IpNum, ServerHome from brabenix_IDC_VPSUser where id=" + o[1])[0].ItemArray);
        // its control link shows that row
        Assert.Contains("ServerHome: " + room + " system: 1 CPUNum: 3 DDR: 2560", b.Get("/User/procontrol.aspx?OID=" + o[3]));
        // its upgrade page lists the room's prices and those of its template
        string upgrade = Upgrade(b, o[3]);
        Assert.Contains("price: " + (int)Web.Lib.ArtType.IPPrice, upgrade);
        Assert.Contains("price: " + (int)Web.Lib.ArtType.VPSDDRPrice, upgrade);
        Assert.Equal(2m, Money("vpsbuyer"));
        // the terms not accepted; then the balance left is too little
        order["Cancel"] = "false";
        b.Post("/VPS/Show.aspx?id=" + product, order);
        Assert.Contains("服务条款错误", b.Message());
        order["Cancel"] = "true";
        b.Post("/VPS/Show.aspx?id=" + product, order);
        Assert.Contains("notEnough", b.Message());
        Assert.Equal(2m, Money("vpsbuyer"));
    }

    [Fact]
    public void ShopItemOrderWritesTheShopUserAndChargesTheBalance()
    {
        int temp = AdminAdd("/AdminManager/Shop/Default.aspx?Action=add", "brabenix_ShopTemp", "TempName", "ModelName", "shop box", "Proname", "colour", "Provalue", "red", "Acctype", "qq", "Accvalue", "", "AccTypename", "", "GivesID", "False");
        AddProduct(CommonLib.Enums.ClassType.普通商品, temp, 0, 3, 30);
        int product = AddProduct(CommonLib.Enums.ClassType.普通商品, temp, 0, 9, 90);
        Browser b = Member("shopbuyer", 10);
        b.Get("/shop/show.aspx?id=" + product);
        Assert.Contains("shop box", b.Body);
        var order = Browser.Fields("BuyTimeLength", "1", "isDate", "true", "DateType", "1", "isFree", "false", "qq", "12345");
        b.Post("/shop/show.aspx?id=" + product, order);
        Assert.Contains("下单成功", b.Message());
        var o = Orders("shopbuyer", CommonLib.Enums.ClassType.普通商品)[0];
        Assert.Contains("href=\"/domain/" + o[2] + "\"", b.Body);
        Assert.Equal(product, o[0]);
        var u = web.Rows("select Attr, UserAttr from brabenix_ShopUser where id=" + o[1])[0];
        Assert.Contains("colour", (string)u[0]);
        // the buyer's answer to the template's field
        Assert.Contains("qq:12345", (string)u[1]);
        Assert.Equal(1m, Money("shopbuyer"));
        // no period chosen; then the balance left is too little
        order["isDate"] = "false";
        b.Post("/shop/show.aspx?id=" + product, order);
        Assert.Contains("购买期限必须选择", b.Message());
        order["isDate"] = "true";
        b.Post("/shop/show.aspx?id=" + product, order);
        Assert.Contains("下单失败", b.Message());
        Assert.Equal(1m, Money("shopbuyer"));
    }
    /// <summary>A product of the type with its own name, in a top class of that type (as the admin's class page leaves it).</summary>
    private void Listed(CommonLib.Enums.ClassType type, string name)
    {
        int product = AddProduct(type, 0, 0, 1, 10);
        DBUtility.DbHelperSQL.ExecuteSql("insert into brabenix_AllClass (AgentUserId, ClassType, ClassName, Orders, ParentId, Depth, ChildStr) values (1, " + (int)type + ", '" + name + " class', 1, 0, 0, '0')");
        object cls = web.Rows("select max(id) from brabenix_AllClass")[0][0];
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_AllClass set ChildStr='" + cls + "' where id=" + cls);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Product set ProductName='" + name + "', ClassId=" + cls + " where id=" + product);
    }

    [Fact]
    public void ListPagesShowTheProductsOfTheirType()
    {
        var pages = new (string page, CommonLib.Enums.ClassType type)[]
        {
            ("/Host/default.aspx", CommonLib.Enums.ClassType.虚拟主机), ("/Mail/default.aspx", CommonLib.Enums.ClassType.邮局),
            ("/Mysql/default.aspx", CommonLib.Enums.ClassType.MySQL), ("/SQL/default.aspx", CommonLib.Enums.ClassType.SQL),
            ("/TTS/Default.aspx", CommonLib.Enums.ClassType.服务器托管), ("/VPS/default.aspx", CommonLib.Enums.ClassType.VPS),
            ("/Rent/default.aspx", CommonLib.Enums.ClassType.普通商品), ("/shop/default.aspx", CommonLib.Enums.ClassType.普通商品),
        };
        foreach (var p in pages.Take(7)) Listed(p.type, "listed" + (int)p.type + "x");
        Browser b = Member("lister", 0);
        foreach (var p in pages)
        {
            string body = b.Get(p.page);
            Assert.Contains("listed" + (int)p.type + "x", body);
            Assert.DoesNotContain(p.type == CommonLib.Enums.ClassType.邮局 ? "listed4x" : "listed3x", body);
        }
    }
    [Fact]
    public void IdcPriceAddsTheRoomExtrasTheAgentPaysItsOwnPriceAndAFreeTrialIsOnce()
    {
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
        int room = new BLL.IDC_ServerHome().Add(new Model.IDC_ServerHome { HomeName = "diy room" });
        int temp = AdminAdd("/AdminManager/IDC/TTS.aspx?Action=add", "brabenix_IDC_TTS", "TTSName", "TTSName", "tts diy", "Ips", "1", "Diy", "True");
        // the site's members are agent 1's (the admin), which pays its own price from its own balance
        const int agent = 1;
        var up = web.Rows("select AgentUserId, UserGrade from brabenix_Member where id=1")[0];
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set UserMoney=5 where id=1");
        int product = new BLL.Product().Add(new Model.Product { ProductName = "tts diy product", ClassType = (int)CommonLib.Enums.ClassType.TTS, TempId = temp, PlaceIds = room.ToString(), FreeDays = 3 });
        var price = new Model.ProductPrice { PriceId = product, PlaceId = room, UserGrade = 0, AgentUserId = agent, ArtType = (int)Web.Lib.ArtType.ProductPrice, PriceType = (int)Web.Lib.PriceType.产品, MonPrice = 25 };
        new BLL.ProductPrice().Add(price);
        price.AgentUserId = (int)up[0]; price.UserGrade = (int)up[1]; price.MonPrice = 20;
        new BLL.ProductPrice().Add(price);
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = room, UserGrade = 0, AgentUserId = agent, ArtType = (int)Web.Lib.ArtType.IPPrice, PriceType = (int)Web.Lib.PriceType.机房, MonPrice = 5 });
        Browser b = Member("ttsagentbuyer", 100);
        var order = Browser.Fields("BuyServerHome", room.ToString(), "BuyTerm", "true", "BuyTimeLength", "1", "DateType", "1", "DIY_Par1", "2");
        // the agent's balance does not cover its own price
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("创建订单失败", b.Message());
        Assert.Equal(100m, Money("ttsagentbuyer"));
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set UserMoney=50 where id=" + agent);
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("订单已建立", b.Message());
        // the member pays its price and two extra IPs at the room's IP price, the agent its own price
        Assert.Equal(65m, Money("ttsagentbuyer"));
        Assert.Equal(30m, (decimal)web.Rows("select UserMoney from brabenix_Member where id=1")[0][0]);
        Assert.Equal(3, web.Rows("select u.IpNum from brabenix_IDC_TTSUser u join brabenix_Order o on o.ControlId = u.id and o.ClassType = 8 where o.ProductId=" + product)[0][0]);
        // a free trial is refused once the member has an order of the product
        order["IsFree"] = "true";
        b.Post("/TTS/Show.aspx?id=" + product, order);
        Assert.Contains("该用户只能使用免费试用一次", b.Message());
        Assert.Equal(65m, Money("ttsagentbuyer"));
    }
}
