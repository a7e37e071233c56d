using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Enums;
using MySql.Data.MySqlClient;
using Xunit;
using static Browser;

/// <summary>Member's products and the service control panels under /manage/, on services made on the fixture's Core.</summary>
[Collection("web")]
public class WebPanelTests : IClassFixture<WebFixture>, IDisposable
{
    private readonly WebFixture web;
    private readonly List<string> mysqlDatabases = new List<string>();

    public WebPanelTests(WebFixture web)
    {
        this.web = web;
        // the site's mail account, admin address and mail template as the admin's settings page stores them (read once by the site)
        web.Rows("select 1");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Setting set OpenMail=1, SmtpServer='127.0.0.1', SmtpUserName='idc@example.com', SmtpPass='', SmtpSender='idc@example.com', AdminMail='admin@example.com', MailTemplate='transfer of {$domain}'");
    }

    /// <summary>Drops the MariaDB databases a test made (Core counts every schema against its limit).</summary>
    public void Dispose()
    {
        foreach (string db in mysqlDatabases) web.Core.Send(ActionClass.MySQL, ActionMySQL.DelDB, "idcadmin", "3306", "idcadmin", web.Dir, db, db);
    }


    private static string Unique(string prefix)
    {
        return prefix + DateTime.Now.Ticks % 1000000;
    }

    /// <summary>A MySQL database as OrderControl.MySQL makes it: Core creates it on MariaDB, the MySQLUser row keeps it.</summary>
    private Model.MySQLUser MySQLOrder(string name, string pass)
    {
        int server = web.AddServer("mysql-" + name);
        var servers = new BLL.Servers();
        Model.Servers s = servers.GetModel(server);
        s.Server_MySQLDataPath = "/var/lib/mysql";
        servers.Update(s);
        mysqlDatabases.Add(name);
        Assert.True(web.Core.Send(ActionClass.Mysql, ActionMySQL.CreateDB, name, "idcadmin", "idcadmin", "3306", pass, name).ReturnState);
        var user = new Model.MySQLUser { LoginName = name, DBName = name, LoginPass = Helper.EncryptDES(pass), db_MaxSize = 50, ServerId = server };
        user.id = new BLL.MySQLUser().Add(user);
        return user;
    }

    private static bool MySQLLogin(string user, string pass)
    {
        try
        {
            using (var c = new MySqlConnection("server=127.0.0.1;port=3306;user id=" + user + ";pooling=false;password=" + pass + ";database=" + user))
            {
                c.Open();
                return true;
            }
        }
        catch (MySqlException)
        {
            return false;
        }
    }

    [Fact]
    public void MySQLPanelLogsInShowsTheSizeAndChangesThePasswordOnMariaDB()
    {
        web.Licence();
        string name = Unique("my");
        MySQLOrder(name, "pass1");
        Browser b = new Browser(web.Url);
        b.Post("/manage/MySQL/default.aspx", Fields("username", name, "pwd1", "wrong"));
        Assert.Contains(Web.Lib.WebErr.PwdErr.ToString(), b.Message());
        b.Post("/manage/MySQL/default.aspx", Fields("username", name, "pwd1", ""));
        Assert.Contains(Web.Lib.WebErr.PwdEmpty.ToString(), b.Message());
        b.Post("/manage/MySQL/default.aspx", Fields("username", name, "pwd1", "pass1"));
        Assert.True(b.Location == null, b.Location + (b.Location != null && b.Location.StartsWith("/Common") ? b.Message() : ""));
        Assert.Contains("DBName: " + name, b.Body);
        Assert.Matches("dbsz: [0-9.]+", b.Body);

        b.Post("/manage/MySQL/pwd.aspx", Fields("pwd1", "pass2", "pwd2", "other"));
        Assert.Contains(Web.Lib.WebErr.PwdNotSame.ToString(), b.Message());
        b.Post("/manage/MySQL/pwd.aspx", Fields("pwd1", "pass2", "pwd2", "pass2"));
        Assert.Contains(Web.Lib.WebErr.UpdateOK.ToString(), b.Message());
        Assert.True(MySQLLogin(name, "pass2"));
        Assert.False(MySQLLogin(name, "pass1"));
        Assert.Equal("pass2", Helper.DecryptDES(new BLL.MySQLUser().GetModel("LoginName='" + name + "'").LoginPass));

        b.Get("/manage/MySQL/logout.aspx");
        Assert.Contains(Web.Lib.WebErr.退出成功.ToString(), b.Message());
        b.Get("/manage/MySQL/pwd.aspx");
        Assert.StartsWith("/Common/Msg.aspx", b.Location);
    }

    /// <summary>A host space as OrderControl.Host leaves it: the site folder on Core's host and the HostUser row.</summary>
    private Model.HostUser HostOrder(string name, string pass)
    {
        string folder = Path.Combine(web.Dir, name);
        Directory.CreateDirectory(Path.Combine(folder, "src"));
        File.WriteAllText(Path.Combine(folder, "src", "a.txt"), "hello");
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateApp, name, "1000", "0", "5", "0", "0", "0", "0", "03:00", "true", "5", "true", "5", "5", "90", "90", "1", "v4.0", "false").ReturnState);
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateSite, name, "0", ":80:" + name + ".test", "index.htm", name, pass, "0", "", folder, name, "").ReturnState);
        var user = new Model.HostUser { FtpUser = name, FtpPass = Helper.EncryptDES(pass), HostName = name, UserPath = folder, ServerId = web.AddServer("host-" + name), Domains = name + ".test", defaultDOC = "index.htm", BindIp = "", Port = 80 };
        user.id = new BLL.HostUser().Add(user);
        return user;
    }

    [Fact]
    public void HostPanelLogsInZipsAndUnzipsInTheSiteFolderAndLeavesThePasswordToCore()
    {
        web.Licence();
        string name = Unique("h");
        HostOrder(name, "ftp1");
        string folder = Path.Combine(web.Dir, name);
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "wrong"));
        Assert.Contains("抱歉，密码错误请检查！", b.Message());
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", ""));
        Assert.Contains("请输入登录密码！", b.Message());
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        Assert.Contains("HostName: " + name, b.Body);
        // the file-list sync recounts the used space in Serv-U (OleDb), which does not run here: the page's failure message
        b.Get("/manage/host/default.aspx?action=syncFiles");
        Assert.Contains("同步服务器文件列表失败！", b.Message());

        b.Post("/manage/host/ftp.aspx?action=RAR", Fields("srcFile", "src", "desPath", "site.zip"));
        Assert.Contains("压缩文件的后缀需要是.bak", b.Message());
        b.Post("/manage/host/ftp.aspx?action=RAR", Fields("srcFile", "src", "desPath", "site.bak"));
        Assert.Contains("压缩成功", b.Message());
        Assert.True(File.Exists(Path.Combine(folder, "site.bak")));
        Directory.CreateDirectory(Path.Combine(folder, "out"));
        b.Post("/manage/host/ftp.aspx?action=UNRAR", Fields("srcFile", "site.bak", "desPath", "out"));
        Assert.Contains("解压缩成功", b.Message());
        Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "out", "a.txt")));
        b.Post("/manage/host/ftp.aspx?action=UNRAR", Fields("srcFile", "../site.bak", "desPath", "out"));
        Assert.Contains("禁止后退到上层文件", b.Message());

        b.Post("/manage/host/ftp.aspx?action=ChangePWD", Fields("Password", "ftp2", "Pwd1", "ftp3"));
        Assert.Contains("两次输入的密码不符合", b.Message());
        // Core changes FTP passwords in Serv-U (OleDb), which does not run here: its error is shown and the row keeps the old password
        b.Post("/manage/host/ftp.aspx?action=ChangePWD", Fields("Password", "ftp2", "Pwd1", "ftp2"));
        Assert.Contains(((int)ErrorCode.RESTPWD_FIAL).ToString(), b.Message());
        Assert.Equal("ftp1", Helper.DecryptDES(new BLL.HostUser().GetModel("FtpUser='" + name + "'").FtpPass));

        b.Get("/manage/host/logout.aspx");
        Assert.Contains(Web.Lib.WebErr.退出成功.ToString(), b.Message());
    }

    [Fact]
    public void HostPanelSetsDefaultDocumentsAndErrorPagesOnTheIISSite()
    {
        web.Licence();
        string name = Unique("p");
        HostOrder(name, "ftp1");
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        Assert.Contains("defaultDOC: index.htm", b.Get("/manage/host/pageset.aspx"));
        b.Post("/manage/host/pageset.aspx?pagename=pageset", Fields("defaultDOC", "home.htm,index.php", "customErrors", "404.htm"));
        Assert.Contains("设置成功", b.Message());
        string config = File.ReadAllText(Path.Combine(web.Dir, name, "web.config"));
        Assert.Contains("value=\"home.htm\"", config);
        Assert.Contains("value=\"index.php\"", config);
        Assert.Matches("<httpErrors [^>]*errorMode=\"Custom\"", config);
        Model.HostUser row = new BLL.HostUser().GetModel("FtpUser='" + name + "'");
        Assert.Equal(new[] { "home.htm,index.php", "404.htm" }, new[] { row.defaultDOC, row.HttpErrors });
    }

    [Fact]
    public void PanelChooserLinksEveryControlPanel()
    {
        web.Licence();
        string body = new Browser(web.Url).Get("/manage/default.aspx");
        foreach (string panel in new[] { "host", "sql", "MySQL", "Mail" }) Assert.Contains("/manage/" + panel + "/default.aspx", body);
    }

    [Fact]
    public void OrderListShowsTheMembersOwnOrdersWithinTheDates()
    {
        web.Licence();
        string name = Unique("om");
        int member = web.AddMember(name, 100), other = web.AddMember(name + "x", 100);
        var orders = new BLL.Order();
        orders.Add(new Model.Order { SN = name + "old", OrderName = "host", ClassType = 1, UserId = member, BuyDate = new DateTime(2020, 1, 1), EndDate = new DateTime(2021, 1, 1) });
        orders.Add(new Model.Order { SN = name + "new", OrderName = "mysql", ClassType = 3, UserId = member, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
        orders.Add(new Model.Order { SN = name + "other", OrderName = "host", ClassType = 1, UserId = other, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        string body = b.Get("/User/order.aspx");
        Assert.Contains(name + "old", body);
        Assert.Contains(name + "new", body);
        Assert.DoesNotContain(name + "other", body);
        body = b.Get("/User/order.aspx?day1=2024-01-01");
        Assert.DoesNotContain(name + "old", body);
        Assert.Contains(name + "new", body);
    }

    [Fact]
    public void MailPanelLogsInAddsAndDeletesMailboxesOnTheMailServer()
    {
        web.Licence();
        string domain = Unique("m") + ".test";
        // OrderControl.Mail uses the Core host's password as the mail API key: a mail server of its own with that key
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/";
        var mailServer = new MailServer.MailApiServer(url, CoreFixture.Password, Path.Combine(web.Dir, domain + ".json"));
        mailServer.Start();
        try
        {
            var servers = new BLL.Servers();
            int server = web.AddServer("mail-" + domain);
            Model.Servers s = servers.GetModel(server);
            s.Server_MailUrl = url;
            servers.Update(s);
            Assert.True(web.Core.Send(ActionClass.CLASS_MAIL, ActionMail.AddDomain, url, web.Dir, CoreFixture.Password, domain, "10", "admin@" + domain, "adminpass", "100", "2030-01-01").ReturnState);
            new BLL.MailUser().Add(new Model.MailUser { Domain = domain, PassWord = Helper.EncryptDES("dompass"), Size = 100, Num = 10, ServerId = server });

            Browser b = new Browser(web.Url);
            b.Post("/manage/Mail/default.aspx", Fields("domain", domain, "password", "wrong"));
            Assert.Contains("密码错误", b.Message());
            b.Post("/manage/Mail/default.aspx", Fields("domain", domain, "password", ""));
            Assert.Contains("请输入密码", b.Message());
            b.Post("/manage/Mail/default.aspx", Fields("domain", domain, "password", "dompass"));
            Assert.Contains("admin@" + domain, b.Body);

            b.Post("/manage/Mail/mailuser.aspx?action=add", Fields("to", "bob", "pass", "bobpass", "passrep", "bobpass", "space", "20"));
            Assert.Contains("创建邮箱成功", b.Message());
            b.Post("/manage/Mail/mailuser.aspx?action=add", Fields("to", "bob", "pass", "bobpass", "passrep", "bobpass", "space", "20"));
            Assert.Contains("用户已经存在", b.Message());
            b.Post("/manage/Mail/mailuser.aspx?action=add", Fields("to", "eve", "pass", "", "passrep", "", "space", "20"));
            Assert.Contains("密码不能为空", b.Message());
            Assert.Contains("bob@" + domain, b.Get("/manage/Mail/default.aspx"));

            b.Get("/manage/Mail/mailuser.aspx?action=del&to=bob@" + domain);
            Assert.Contains("删除邮箱成功", b.Message());
            b.Get("/manage/Mail/mailuser.aspx?action=del&to=bob@" + domain);
            Assert.Contains("该邮箱地址并不存在", b.Message());
            Assert.DoesNotContain("bob@" + domain, b.Get("/manage/Mail/default.aspx"));

            b.Post("/manage/Mail/pwd.aspx", Fields("pwd1", "dompass2", "pwd2", "dompass2"));
            Assert.Contains(Web.Lib.WebErr.UpdateOK.ToString(), b.Message());
            Assert.Equal("dompass2", Helper.DecryptDES(new BLL.MailUser().GetModel("Domain='" + domain + "'").PassWord));
        }
        finally
        {
            mailServer.Stop();
        }
    }

    [Fact]
    public void CommentOnTheMembersOwnOrderIsStoredAndOthersOrdersAreNotFound()
    {
        web.Licence();
        string name = Unique("cm");
        int member = web.AddMember(name, 100), other = web.AddMember(name + "x", 100);
        var orders = new BLL.Order();
        int own = orders.Add(new Model.Order { SN = name + "sn", OrderName = "host", ClassType = 1, ProductId = 7, UserId = member, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
        int others = orders.Add(new Model.Order { SN = name + "sn2", OrderName = "host", ClassType = 1, ProductId = 7, UserId = other, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        Assert.Contains(name + "sn", b.Get("/User/ProComment.aspx?OID=" + own));
        b.Post("/User/ProComment.aspx?OID=" + own, Fields("CommentContent", "fast & good", "StarNum", "5", "SiteUrl", "javascript:alert(1)"));
        Assert.Contains("操作成功", b.Message());
        // its link: the member's orders of that type
        b.Continue();
        var row = web.Rows("select CommentContent, StarNum, SiteUrl, ProductId from brabenix_Comment where OrderId=" + own)[0];
        Assert.Equal(new object[] { "fast &amp; good", 5, "", 7 }, row.ItemArray);
        b.Get("/User/ProComment.aspx?OID=" + others);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
    }

    [Fact]
    public void MyProductsListsTheMembersServicesOfOneClassAndEndingWithinDays()
    {
        web.Licence();
        string name = Unique("pm");
        int member = web.AddMember(name, 100), other = web.AddMember(name + "x", 100);
        var orders = new BLL.Order();
        var mysql = new BLL.MySQLUser();
        Action<int, string, int> order = (user, db, days) => orders.Add(new Model.Order { SN = db + "sn", OrderName = "mysql", ClassType = 5, UserId = user, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddDays(days),
            ControlId = mysql.Add(new Model.MySQLUser { LoginName = db, DBName = db, LoginPass = Helper.EncryptDES("x"), ServerId = 1 }) });
        order(member, name + "a", 5);
        order(member, name + "b", 300);
        order(other, name + "c", 5);
        orders.Add(new Model.Order { SN = name + "hostsn", OrderName = "host", ClassType = 1, UserId = member, ControlId = new BLL.HostUser().Add(new Model.HostUser { HostName = name + "h" }), BuyDate = DateTime.Now, EndDate = DateTime.Now.AddDays(5) });
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        string body = b.Get("/User/pro.aspx?Action=5");
        Assert.Contains(name + "a", body);
        Assert.Contains(name + "b", body);
        Assert.DoesNotContain(name + "c", body);
        Assert.DoesNotContain(name + "hostsn", body);
        body = b.Get("/User/pro.aspx?Action=5&Days=30");
        Assert.Contains(name + "a", body);
        Assert.DoesNotContain(name + "b", body);
        Assert.Contains(name + "h", b.Get("/User/pro.aspx?Action=1"));
        // without a product type the page shows no list
        Assert.DoesNotContain(name + "a", b.Get("/User/pro.aspx"));
        Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
        // past one page, the paging links keep an afternoon start time
        for (int i = 0; i < 19; i++)
            order(member, name + "p" + i, 300);
        Assert.Contains("STime=2000-01-01+13%3a00%3a00", b.Get("/User/pro.aspx?Action=5&STime=2000-01-01+13:00:00"));
    }

    [Fact]
    public void ProductControlOpensThePanelSignedInWithTheServicesLogin()
    {
        web.Licence();
        string name = Unique("pc");
        int member = web.AddMember(name, 100), agent = (int)web.Rows("select AgentUserId from brabenix_Setting")[0][0];
        Model.MySQLUser db = MySQLOrder(name, "pcpass");
        int oid = new BLL.Order().Add(new Model.Order { SN = name + "sn", OrderName = "mysql", ClassType = 5, UserId = member, AgentUserId = agent, ControlId = db.id, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        string form = b.Get("/User/procontrol.aspx?OID=" + oid);
        var fields = System.Text.RegularExpressions.Regex.Matches(form, "name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"");
        Assert.Equal(new[] { "username=" + name, "pwd1=pcpass" }, fields.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value));
        string action = System.Text.RegularExpressions.Regex.Match(form, "action=\"([^\"]*)\"").Groups[1].Value;
        Assert.EndsWith("/manage/MySQL/default.aspx", action);
        b.Post(new Uri(action).AbsolutePath, Fields("username", name, "pwd1", "pcpass"));
        Assert.Contains("DBName: " + name, b.Body);

        b.Get("/User/procontrol.aspx?OID=" + (oid + 1000));
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
    }

    [Fact]
    public void HostPanelInstallsAnExpansionPackFromCoresDefaultSites()
    {
        web.Licence();
        string name = Unique("x"), pack = "pack_" + name;
        Model.HostUser host = HostOrder(name, "ftp1");
        Directory.CreateDirectory(Path.Combine(web.Dir, name, "wwwSite"));
        Directory.CreateDirectory(Path.Combine(CommonLib.Common.GetAppPath(), "DefaultSite", pack));
        File.WriteAllText(Path.Combine(CommonLib.Common.GetAppPath(), "DefaultSite", pack, "index.htm"), "pack page");
        int ex = new BLL.DefaultExTemp().Add(new Model.DefaultExTemp { ExName = "blog" + name, ExInfo = "a blog", ExFloder = pack });
        host = new BLL.HostUser().GetModel(host.id);
        host.DefaultExIds = ex.ToString();
        new BLL.HostUser().Update(host);

        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        Assert.Contains("blog" + name, b.Get("/manage/host/defaultex.aspx"));
        b.CheckCode();
        b.Post("/manage/host/defaultex.aspx", Fields("id", ex.ToString(), "CheckCode", "wrong"));
        Assert.Contains("验证码错误！", b.Message());
        b.Post("/manage/host/defaultex.aspx", Fields("id", ex.ToString(), "CheckCode", b.CheckCode()));
        Assert.Contains("扩容成功！", b.Message());
        Assert.Equal("pack page", File.ReadAllText(Path.Combine(web.Dir, name, "wwwSite", "index.htm")));
    }
    /// <summary>A product as the admin catalogue stores it, with its month, quarter and year price for grade 0.</summary>
    private int Product(ClassType type, int tempId, int placeId, decimal month, decimal quarter, decimal year)
    {
        int id = new BLL.Product().Add(new Model.Product { ProductName = type + " product", ClassType = (int)type, ClassId = 1, TempId = tempId, PlaceIds = placeId.ToString(), ProductSN = "PI1" });
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = id, PlaceId = placeId, UserGrade = 0, AgentUserId = 1, ArtType = (int)Web.Lib.ArtType.ProductPrice, PriceType = (int)Web.Lib.PriceType.产品, MonPrice = month, ThPrice = quarter, HfPrice = -1, YearPrice = year });
        return id;
    }

    private decimal Money(int member)
    {
        return new BLL.Member().GetModel(member).UserMoney;
    }

    [Fact]
    public void RenewFromTheBalanceChargesThePeriodAndMovesTheEndDate()
    {
        web.Licence();
        string name = Unique("rn");
        int member = web.AddMember(name, 50), other = web.AddMember(name + "x", 50), agent = (int)web.Rows("select AgentUserId from brabenix_Setting")[0][0];
        int product = Product(ClassType.TTS, 0, 0, 10, 25, 100);
        Func<int, Model.Order> order = user => { var o = new Model.Order { SN = Unique("rs"), OrderName = "tts", ClassType = (int)ClassType.TTS, ProductId = product, UserId = user, AgentUserId = agent, DiyPar = "0", BuyDate = DateTime.Today, EndDate = DateTime.Today.AddMonths(1) }; o.id = new BLL.Order().Add(o); return o; };
        Model.Order own = order(member), others = order(other);
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        Assert.Contains("MonPrice: 10", b.Get("/User/ProPay.aspx?OID=" + own.id));
        b.Post("/User/ProPay.aspx?OID=" + own.id, Fields("ippotcont", "2", "timetype", "1"));
        Assert.Contains("提交成功", b.Message());
        Assert.Equal(new object[] { 30m, own.EndDate.AddMonths(2) }, new object[] { Money(member), new BLL.Order().GetModel(own.id).EndDate });
        b.Post("/User/ProPay.aspx?OID=" + own.id, Fields("ippotcont", "1", "timetype", "2"));
        Assert.Contains("提交成功", b.Message());
        Assert.Equal(new object[] { 5m, own.EndDate.AddMonths(5) }, new object[] { Money(member), new BLL.Order().GetModel(own.id).EndDate });
        Assert.Equal(2, web.Rows("select count(*) from brabenix_OrderRenew where OrderSN='" + own.SN + "' and Success=1")[0][0]);
        // a year costs more than the balance left: refused, nothing charged
        b.Post("/User/ProPay.aspx?OID=" + own.id, Fields("ippotcont", "1", "timetype", "4"));
        Assert.Contains("balanceAvailable.notEnough", b.Message());
        Assert.Equal(new object[] { 5m, own.EndDate.AddMonths(5) }, new object[] { Money(member), new BLL.Order().GetModel(own.id).EndDate });
        b.Get("/User/ProPay.aspx?OID=" + others.id);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
    }
    [Fact]
    public void UpgradeRaisesTheSQLServerAndMailLimitsOnCoreAndTheMySQLSizeAndChargesTheBalance()
    {
        web.Licence();
        string name = Unique("up"), domain = name + ".test", files = Path.Combine(web.Dir, "sqlfiles") + "/";
        Directory.CreateDirectory(files);
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/", store = Path.Combine(web.Dir, domain + ".json");
        var mailServer = new MailServer.MailApiServer(url, CoreFixture.Password, store);
        mailServer.Start();
        try
        {
            int member = web.AddMember(name, 30), agent = (int)web.Rows("select AgentUserId from brabenix_Setting")[0][0];
            int server = web.AddServer("up-" + name);
            DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MailUrl='" + url + "' where id=" + server);
            // the upgrade price of the server: 36.5 a year (0.1 a day) per MB or user
            new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = server, PlaceId = 0, UserGrade = 0, AgentUserId = 1, ArtType = (int)Web.Lib.ArtType.HostSpacePrice, PriceType = (int)Web.Lib.PriceType.服务器, MonPrice = -1, ThPrice = -1, HfPrice = -1, YearPrice = 36.5m });
            Func<ClassType, int, int> order = (type, control) => new BLL.Order().Add(new Model.Order { SN = Unique("us"), OrderName = type.ToString(), ClassType = (int)type, ProductId = Product(type, 0, server, 8, -1, 80), PlaceId = server, UserId = member, AgentUserId = agent,
                ControlId = control, CanUpdate = true, DiyPar = "0", BuyDate = DateTime.Now, EndDate = DateTime.Now.AddDays(10).AddHours(1) });
            Assert.True(web.Core.Send(ActionClass.Control, ActionSQL.CreateSQL, "20", name, "2", "5", "Adm1n!", "sa", web.Sql.Port.ToString(), files, "sqpass1", name).ReturnState);
            int sqlOrder = order(ClassType.SQL, new BLL.SQLUser().Add(new Model.SQLUser { LoginName = name, DBName = name, LoginPass = Helper.EncryptDES("sqpass1"), db_MaxSize = 20, lg_MaxSize = 5, ServerId = server, SQLEdition = 2 }));
            Assert.True(web.Core.Send(ActionClass.CLASS_MAIL, ActionMail.AddDomain, url, web.Dir, CoreFixture.Password, domain, "10", "admin@" + domain, "adminpass", "100", "2030-01-01").ReturnState);
            int mailOrder = order(ClassType.Mail, new BLL.MailUser().Add(new Model.MailUser { Domain = domain, PassWord = Helper.EncryptDES("dompass"), Size = 100, Num = 10, ServerId = server }));
            Func<string, int> fileSize = file =>
            {
                using (var c = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + web.Sql.Port + ";User ID=sa;Password=Adm1n!;Pooling=false"))
                {
                    c.Open();
                    return (int)new System.Data.SqlClient.SqlCommand("select size from [" + name + "].sys.database_files where name='" + file + "'", c).ExecuteScalar();
                }
            };

            Browser b = new Browser(web.Url);
            b.MemberCookie(name);
            Assert.Contains("db_MaxSize: 20", b.Get("/User/proupdate.aspx?OrderId=" + sqlOrder));
            // SQL Server: 10 MB more data and 5 MB more log for the 10 days left cost 15; Core grows both files
            b.Post("/User/proupdate.aspx?OrderId=" + sqlOrder, Fields("UpService", "10", "UpLog", "5"));
            Assert.Contains("产品升级成功", b.Message());
            Model.SQLUser sql = new BLL.SQLUser().GetModel("LoginName='" + name + "'");
            Assert.Equal(new object[] { 30, 10, 15m }, new object[] { sql.db_MaxSize, sql.lg_MaxSize, Money(member) });
            Assert.Equal(new[] { 30 * 128, 10 * 128 }, new[] { fileSize(name), fileSize(name + "_log") });
            // mail: 5 users and 10 MB more cost 10; the mail server's domain takes both limits
            Assert.Contains("Num: 10", b.Get("/User/proupdate.aspx?OrderId=" + mailOrder));
            b.Post("/User/proupdate.aspx?OrderId=" + mailOrder, Fields("UpNum", "5", "UpSize", "10"));
            Assert.Contains("产品升级成功", b.Message());
            Assert.Equal(5m, Money(member));
            var stored = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(store)).First(d => (string)d["Name"] == domain);
            Assert.Equal(new[] { 15, 110 }, new[] { (int)stored["MaxUsers"], (int)stored["MaxSizeMB"] });
            // MySQL: the row's size only, as the code has it (no Core call); 5 MB cost the last 5
            int mysqlOrder = order(ClassType.MySQL, new BLL.MySQLUser().Add(new Model.MySQLUser { LoginName = name, DBName = name, LoginPass = Helper.EncryptDES("x"), db_MaxSize = 50, ServerId = server }));
            b.Post("/User/proupdate.aspx?OrderId=" + mysqlOrder, Fields("UpService", "5"));
            Assert.Contains("产品升级成功", b.Message());
            Assert.Equal(new object[] { 55, 0m }, new object[] { new BLL.MySQLUser().GetModel("LoginName='" + name + "'").db_MaxSize, Money(member) });
            // nothing asked for; then more than the balance left
            b.Post("/User/proupdate.aspx?OrderId=" + sqlOrder, Fields("UpService", "0", "UpLog", "0"));
            Assert.Contains("没有指定升级的大小", b.Message());
            b.Post("/User/proupdate.aspx?OrderId=" + sqlOrder, Fields("UpService", "10", "UpLog", "0"));
            Assert.Contains("balanceAvailable.notEnough", b.Message());
            Assert.Equal(new object[] { 30, 0m }, new object[] { new BLL.SQLUser().GetModel(sql.id).db_MaxSize, Money(member) });
        }
        finally
        {
            mailServer.Stop();
        }
    }
    [Fact]
    public void TransferInIsAppliedForAndPaidAtTheRenewalPriceAndMailed()
    {
        web.Licence();
        string name = Unique("ti");
        if (new BLL.APISetting().GetRecordCount("UseType=2 and UseThis=1") == 0)
            new BLL.APISetting().Add(new Model.APISetting { APIType = 4, UseType = 2, AgentUserId = 1, APIUser = "qzuser", APIPassWord = Helper.EncryptDES("qzpass"), UseThis = true });
        int api = (int)web.Rows("select APIType from brabenix_APISetting where UseType=2 and UseThis=1")[0][0];
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = api, Price = 50, UpdatePrice = 20, UserGrade = 0, DomainRoot = ".com", AgentUserId = 1, DomainType = (int)DomainType.NET });
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = api, Price = 40, UpdatePrice = 15, UserGrade = 0, DomainRoot = ".net", AgentUserId = 1, DomainType = (int)DomainType.NET });
        int member = web.AddMember(name, 60);
        web.AddMember(name + "x", 60);
        Browser b = new Browser(web.Url), other = new Browser(web.Url);
        b.MemberCookie(name);
        other.MemberCookie(name + "x");
        Assert.Contains("name=\"IntoPassword\"", b.Get("/User/intodomain.aspx?action=add"));
        b.Post("/User/intodomain.aspx?action=add", Fields("DomainName", name + ".com", "IntoPassword", "code1"));
        Assert.Contains("提交成功", b.Message());
        b.Post("/User/intodomain.aspx?action=add", Fields("DomainName", name + ".net", "IntoPassword", "code2"));
        Assert.Contains("提交成功", b.Message());
        Assert.Equal(25m, Money(member));
        Assert.Equal(2, web.Rows("select count(*) from brabenix_Order o join brabenix_DomainUser d on d.id = o.ControlId and o.ClassType = 2 where o.UserId=" + member)[0][0]);
        Assert.Contains(web.Mails("admin@example.com", "transfer of " + name + ".net"), m => m.Contains("admin@example.com") && m.Contains("transfer of " + name + ".net"));
        string list = b.Get("/User/intodomain.aspx");
        Assert.Contains(name + ".com", list);
        Assert.Contains(name + ".net", list);
        int id = (int)web.Rows("select id from brabenix_DomainInto where DomainName='" + name + ".com'")[0][0];
        Assert.Contains(name + ".com", b.Get("/User/intodomain.aspx?action=info&id=" + id));
        other.Get("/User/intodomain.aspx?action=info&id=" + id);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, other.Status);
        // a request paid on applying is not paid again; one the admin sets back to 待付款 is paid once at the renewal price
        b.Get("/User/intodomain.aspx?action=pay&id=" + id);
        Assert.Contains("非法请求", b.Message());
        Assert.Equal(25m, Money(member));
        web.Admin.Post("/AdminManager/Product/DomainInto.aspx?Action=Info&id=" + id, new Dictionary<string, string> { { "IntoState", "1" }, { "Remark", "pay again" } });
        b.Get("/User/intodomain.aspx?action=pay&id=" + id);
        Assert.Contains("提交成功", b.Message());
        Assert.Equal(5m, Money(member));
        b.Get("/User/intodomain.aspx?action=pay&id=" + id);
        Assert.Contains("非法请求", b.Message());
        Assert.Equal(1, web.Rows("select count(*) from brabenix_DomainInto where DomainName='" + name + ".com'")[0][0]);
        b.Post("/User/intodomain.aspx?action=add", Fields("DomainName", name + "b.com", "IntoPassword", "code3"));
        Assert.Contains("余额不足", b.Message());
        Assert.Equal(0, web.Rows("select count(*) from brabenix_DomainInto where DomainName='" + name + "b.com'")[0][0]);
    }
    [Fact]
    public void FreeAddOnsListTheDiskAndBandwidthProductsForTheMembersOwnHost()
    {
        web.Licence();
        string name = Unique("fr");
        int member = web.AddMember(name, 0), other = web.AddMember(name + "x", 0);
        Func<int, int> host = user =>
        {
            int id = new BLL.HostUser().Add(new Model.HostUser { HostName = name + user, FtpUser = name + user, Space = 500 });
            new BLL.Order().Add(new Model.Order { SN = Unique("fs"), OrderName = "host", ClassType = (int)ClassType.虚拟主机, UserId = user, ControlId = id, BuyDate = DateTime.Now, EndDate = DateTime.Now.AddYears(1) });
            return id;
        };
        int own = host(member), others = host(other);
        foreach (var p in new[] { Tuple.Create(ClassType.SSD, "ssd" + name), Tuple.Create(ClassType.硬盘, "disk" + name), Tuple.Create(ClassType.带宽, "band" + name) })
            new BLL.Product().Add(new Model.Product { ProductName = p.Item2, ClassType = (int)p.Item1, ClassId = 1, PlaceIds = "", ProductSN = "PI1" });
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        string body = b.Get("/User/free.aspx?ProType=1&id=" + own);
        Assert.Contains("HostName: " + name + member, body);
        foreach (string p in new[] { "ssd", "disk", "band" }) Assert.Matches(p + ": [0-9]+ " + p + name, body);
        b.Get("/User/free.aspx?ProType=1&id=" + others);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
    }
    [Fact]
    public void HostPanelBindsDomainsAndSetsMIMEAndISAPIMapsOnTheIISSite()
    {
        web.Licence();
        string name = Unique("ac"), iis = Path.Combine(web.Core.Dir, "applicationHost.xml"), config = Path.Combine(web.Dir, name, "web.config");
        Model.HostUser host = HostOrder(name, "ftp1");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set DomainBindCheckBeian=0 where id=" + host.ServerId);
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        Assert.Contains("Domains: " + name + ".test", b.Get("/manage/host/access.aspx"));

        b.Post("/manage/host/access.aspx?action=Default", Fields("DomainName", "www." + name + ".test"));
        Assert.Contains("添加成功", b.Message());
        Assert.Contains("*:80:www." + name + ".test", File.ReadAllText(iis));
        Assert.Equal(name + ".test,www." + name + ".test", new BLL.HostUser().GetModel(host.id).Domains);
        b.Post("/manage/host/access.aspx?action=Default", Fields("DomainName", "bad_domain"));
        Assert.Contains("请输入正确的域名", b.Message());
        b.Get("/manage/host/access.aspx?action=DelDomain&DomainName=www." + name + ".test");
        Assert.Contains("删除成功", b.Message());
        Assert.DoesNotContain("www." + name + ".test", File.ReadAllText(iis));
        Assert.Contains("*:80:" + name + ".test", File.ReadAllText(iis));

        b.Post("/manage/host/access.aspx?action=MIMEAdd", Fields("extension", ".mp4", "value", "video/mp4"));
        Assert.Contains("添加成功", b.Message());
        b.Post("/manage/host/access.aspx?action=MIMEAdd", Fields("extension", ".flv", "value", "video/x-flv"));
        Assert.Contains("添加成功", b.Message());
        Assert.Contains("fileExtension=\".flv\" mimeType=\"video/x-flv\"", File.ReadAllText(config));
        b.Post("/manage/host/access.aspx?action=MIMEAdd", Fields("extension", ".mp4", "value", "video/mp4"));
        Assert.Contains("请勿重复添加", b.Message());
        b.Get("/manage/host/access.aspx?action=MIMEDel&extension=.mp4");
        Assert.Contains("删除成功", b.Message());
        Assert.DoesNotContain(".mp4", File.ReadAllText(config));
        Assert.Equal(".flv&video/x-flv", new BLL.HostUser().GetModel(host.id).MIME);

        b.Post("/manage/host/access.aspx?action=ISAPIAdd", Fields("name", "php", "path", "cgi/php"));
        Assert.Contains("添加成功", b.Message());
        b.Post("/manage/host/access.aspx?action=ISAPIAdd", Fields("name", "asp", "path", "cgi/asp"));
        Assert.Contains("添加成功", b.Message());
        Assert.Contains("fileExtension=\"asp\"", File.ReadAllText(iis));
        b.Post("/manage/host/access.aspx?action=ISAPIAdd", Fields("name", "php", "path", "cgi/php"));
        Assert.Contains("已存在", b.Message());
        b.Get("/manage/host/access.aspx?action=ISAPIDel&name=php");
        Assert.Contains("删除成功", b.Message());
        Assert.DoesNotContain("fileExtension=\"php\"", File.ReadAllText(iis));
        Assert.Equal("asp,cgi/asp", new BLL.HostUser().GetModel(host.id).ISAPI);
    }

    [Fact]
    public void HostDomainsOnACheckedServerWaitInTheQueueUntilTheAdminPassesThem()
    {
        web.Licence();
        string name = Unique("aq"), iis = Path.Combine(web.Core.Dir, "applicationHost.xml");
        Model.HostUser host = HostOrder(name, "ftp1");
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        foreach (string d in new[] { "a", "b" })
        {
            b.Post("/manage/host/access.aspx?action=Default", Fields("DomainName", d + "." + name + ".test"));
            Assert.Contains("绑定成功，我们将会在3个工作日内完成绑定", b.Message());
        }
        b.Post("/manage/host/access.aspx?action=Default", Fields("DomainName", "a." + name + ".test"));
        Assert.Contains("请等待审核", b.Message());
        Assert.DoesNotContain("a." + name + ".test", File.ReadAllText(iis));
        string page = b.Get("/manage/host/access.aspx");
        Assert.Contains("b." + name + ".test", page);
        var queued = new BLL.HostDomainBindVerify().GetModelList("PlaceId=" + host.id + " and BindType=1").ToDictionary(v => v.BindDomain, v => v.id);

        b.Get("/manage/host/access.aspx?action=DelVerify&id=" + queued["b." + name + ".test"]);
        Assert.Contains("删除成功", b.Message());
        Assert.Contains("a." + name + ".test", web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx"));
        web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx?Action=Pass&id=" + queued["a." + name + ".test"]);
        Assert.Contains("操作已完成", web.Admin.Message());
        Assert.Contains("*:80:a." + name + ".test", File.ReadAllText(iis));
        Assert.Equal(name + ".test,a." + name + ".test", new BLL.HostUser().GetModel(host.id).Domains);
        Assert.Equal(0, new BLL.HostDomainBindVerify().GetRecordCount("PlaceId=" + host.id + " and BindType=1"));
    }
    /// <summary>A sub-site as CreateVPath leaves it: its own IIS site on Core's host and the VPath row.</summary>
    private int SubSite(Model.HostUser host, string sub)
    {
        string folder = Path.Combine(web.Dir, host.FtpUser, "sub");
        Directory.CreateDirectory(folder);
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateSite, sub, "0", ":80:" + sub, "index.htm", host.FtpUser, "ftp1", "0", "", folder, host.FtpUser, "").ReturnState);
        return new BLL.VPath().Add(new Model.VPath { PathName = sub, BindDomain = sub, BindPath = "sub", HostUserId = host.id });
    }

    [Fact]
    public void HostPanelSubSitesTakeDomainsOnTheirIISSiteAndGoWithIt()
    {
        web.Licence();
        string name = Unique("vp"), sub = "sub." + name + ".test", iis = Path.Combine(web.Core.Dir, "applicationHost.xml");
        Model.HostUser host = HostOrder(name, "ftp1");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set DomainBindCheckBeian=0 where id=" + host.ServerId);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_HostUser set vPath=2 where id=" + host.id);
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        // Core makes a sub-site in an existing folder only: its error is the page's failure reason
        b.Post("/manage/host/vpath.aspx?action=addvpath", Fields("txtBindDomain", sub, "txtBindPath", "sub"));
        Assert.Contains("操作失败！错误原因：" + (int)ErrorCode.APP_FOLDER_NOTEXISTS, b.Message());
        b.Post("/manage/host/vpath.aspx?action=addvpath", Fields("txtBindDomain", "bad_domain", "txtBindPath", "sub"));
        Assert.Contains(((int)Web.Lib.WebErr.域名格式不正确).ToString(), b.Message());

        int vp = SubSite(host, sub);
        Assert.Contains("sub: " + vp + " " + sub, b.Get("/manage/host/vpath.aspx"));
        foreach (string d in new[] { "www." + sub, "img." + sub })
        {
            b.Get("/manage/host/vpath.aspx?action=addbind&You_Id=" + vp + "&BindDomain=" + d);
            Assert.Equal("操作提示", b.Body);
            Assert.Contains("*:80:" + d, File.ReadAllText(iis));
        }
        Assert.Equal(sub + ",www." + sub + ",img." + sub, b.Get("/manage/host/vpath.aspx?action=getbindlist&You_Id=" + vp));
        b.Get("/manage/host/vpath.aspx?action=delbind&PathId=" + vp + "&BindDomain=www." + sub);
        Assert.Contains("操作成功", b.Message());
        Assert.DoesNotContain("www." + sub, File.ReadAllText(iis));
        b.Get("/manage/host/vpath.aspx?action=delbind&PathId=" + vp + "&BindDomain=" + sub);
        Assert.Contains("子站根目录域名无法取消绑定", b.Message());

        b.Get("/manage/host/vpath.aspx?action=delvpath&You_Id=" + vp);
        Assert.Contains("操作成功", b.Message());
        Assert.DoesNotContain("img." + sub, File.ReadAllText(iis));
        Assert.Null(new BLL.VPath().GetModel(vp));
        b.Get("/manage/host/vpath.aspx?action=getbindlist&You_Id=" + vp);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);
    }

    [Fact]
    public void SubSitesAndTheirDomainsOnACheckedServerWaitInTheQueue()
    {
        web.Licence();
        string name = Unique("vq"), sub = "sub." + name + ".test", iis = Path.Combine(web.Core.Dir, "applicationHost.xml");
        Model.HostUser host = HostOrder(name, "ftp1");
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_HostUser set vPath=2 where id=" + host.id);
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        foreach (string d in new[] { "a", "b" })
        {
            b.Post("/manage/host/vpath.aspx?action=addvpath", Fields("txtBindDomain", d + "." + name + ".test", "txtBindPath", d));
            Assert.Contains("操作成功", b.Message());
        }
        // the queued sub-sites count against the host's limit of two
        b.Post("/manage/host/vpath.aspx?action=addvpath", Fields("txtBindDomain", "c." + name + ".test", "txtBindPath", "c"));
        Assert.Contains(((int)Web.Lib.WebErr.子站个数超出数量限制).ToString(), b.Message());
        var sites = new BLL.HostDomainBindVerify().GetModelList("PlaceId=" + host.id + " and BindType=3").ToDictionary(v => v.BindDomain, v => v.id);
        Assert.Contains("verify: " + sites["b." + name + ".test"], b.Get("/manage/host/vpath.aspx"));
        b.Get("/manage/host/vpath.aspx?action=delverify&You_Id=" + sites["b." + name + ".test"]);
        Assert.Contains("操作成功", b.Message());
        Assert.Equal(1, new BLL.HostDomainBindVerify().GetRecordCount("PlaceId=" + host.id + " and BindType=3"));

        // a domain for a sub-site waits too; the admin's pass binds it on the sub-site's IIS site
        int vp = SubSite(host, sub);
        foreach (string d in new[] { "www." + sub, "img." + sub })
        {
            b.Get("/manage/host/vpath.aspx?action=addbind&You_Id=" + vp + "&BindDomain=" + d);
            Assert.Contains("需要进行审核操作", b.Message());
        }
        var domains = new BLL.HostDomainBindVerify().GetModelList("PlaceId=" + vp + " and BindType=2").ToDictionary(v => v.BindDomain, v => v.id);
        Assert.EndsWith("#" + domains["img." + sub], b.Get("/manage/host/vpath.aspx?action=getbindlist&You_Id=" + vp));
        b.Get("/manage/host/vpath.aspx?action=delpathverify&You_Id=" + domains["img." + sub]);
        Assert.Contains("操作成功", b.Message());
        web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx?Action=Pass&id=" + domains["www." + sub]);
        Assert.Contains("操作已完成", web.Admin.Message());
        Assert.Contains("*:80:www." + sub, File.ReadAllText(iis));
        Assert.DoesNotContain("img." + sub, File.ReadAllText(iis));
        Assert.Equal(sub + ",www." + sub, new BLL.VPath().GetModel(vp).BindDomain);
    }
    private static Registrar.RegistrarServer registrar;

    [Fact]
    public void RenewingADomainOrderFromTheBalanceExtendsItAtTheRegistrar()
    {
        web.Licence();
        lock (typeof(WebPanelTests))
        {
            if (registrar == null || registrar.Port != web.RegistrarPort)
            {
                registrar = new Registrar.RegistrarServer(web.RegistrarPort, Path.Combine(web.Dir, "registrar.txt"));
                registrar.Start();
            }
        }
        if (new BLL.APISetting().GetRecordCount("UseType=2 and UseThis=1 and APIType=4") == 0)
            new BLL.APISetting().Add(new Model.APISetting { APIType = 4, UseType = 2, AgentUserId = 1, APIUser = "qzuser", APIPassWord = Helper.EncryptDES("qzpass"), UseThis = true });
        string name = Unique("rd");
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = 4, Price = 30, UpdatePrice = 20, UserGrade = 0, DomainRoot = ".org", AgentUserId = 1, DomainType = (int)DomainType.NET });
        int member = web.AddMember(name, 50), agent = (int)web.Rows("select AgentUserId from brabenix_Setting")[0][0];
        // a domain order as registering leaves it: the registrar's record, DomainUser and Order
        new System.Net.WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/qzsys/partner/domains/create?years=1&domainname=" + name + "&extension=.org");
        string expiry = registrar.Domains[name + ".org"][1];
        int du = new BLL.DomainUser().Add(new Model.DomainUser { Domain = name, DomainRoot = ".org", DomainType = (int)DomainType.NET, APIType = 4, State = (int)OrderState.已支付, BuyTime = 1, PassWord = Helper.EncryptDES("first1"), AddDate = DateTime.Now, RegDate = DateTime.Now });
        var o = new Model.Order { SN = Unique("ds"), OrderName = name + ".org", ClassType = (int)ClassType.Domain, UserId = member, AgentUserId = agent, ControlId = du, DiyPar = "", BuyDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) };
        o.id = new BLL.Order().Add(o);
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        Assert.Contains("YearPrice: 20", b.Get("/User/ProPay.aspx?OID=" + o.id));
        b.Post("/User/ProPay.aspx?OID=" + o.id, Fields("ippotcont", "2", "timetype", "1"));
        Assert.Contains("提交成功", b.Message());
        Assert.Equal(new object[] { 10m, o.EndDate.AddYears(2), DateTime.Parse(expiry).AddYears(2).ToString("yyyy-MM-dd") },
            new object[] { Money(member), new BLL.Order().GetModel(o.id).EndDate, registrar.Domains[name + ".org"][1] });
        b.Post("/User/ProPay.aspx?OID=" + o.id, Fields("ippotcont", "1", "timetype", "1"));
        Assert.Contains("余额不足", b.Message());
        Assert.Equal(new object[] { 10m, o.EndDate.AddYears(2) }, new object[] { Money(member), new BLL.Order().GetModel(o.id).EndDate });
    }
}
