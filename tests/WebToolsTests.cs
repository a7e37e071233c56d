using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Site helpers and tools: global.ashx, the mail and MySQL checks, the editor handlers, ReCreateIIS, upgrade tools.</summary>
[Collection("web")]
public class WebToolsTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebToolsTests(WebFixture web)
    {
        this.web = web;
    }

    private string Global(string query)
    {
        return new Browser(web.Url).Get("/Common/ashx/global.ashx?action=" + query);
    }

    /// <summary>
    /// Runs the body with Core on the edition of the site's SN: Core started without a setup.ini userkey is the Free
    /// edition while the fixture's SN has no module, and Core reads the edition once at start, as it would from that key.
    /// </summary>
    [Fact]
    public void GlobalChecksUserNamesEmailsAndMoneyCards()
    {
        web.AddMember("gcheck", 0);
        Assert.Equal("FLAG_TRUE:", Global("Check_UserName&username=gcheck"));
        Assert.Equal("FLAG_ERROR:" + Web.Lib.WebErr.帐号不存在, Global("Check_UserName&username=nobody19"));
        Assert.Equal("FLAG_ERROR:" + Web.Lib.WebErr.用户名错误, Global("Check_UserName&username=a"));
        Assert.Equal("FLAG_ERROR:" + Web.Lib.WebErr.该邮箱已经存在, Global("Check_Email&email=gcheck@example.com"));
        Assert.Equal("FLAG_TRUE:", Global("Check_Email&email=free19@example.com"));
        Assert.Equal("FLAG_ERROR:" + Web.Lib.WebErr.邮箱错误, Global("Check_Email&email=bad"));
        Assert.Equal("FLAG_ERROR:" + Web.Lib.WebErr.该用户名已经存在, Global("Check_BuyUserName&username=gcheck"));
        Assert.Equal("FLAG_TRUE:", Global("Check_BuyUserName&username=free19"));

        new BLL.MoneyCard().Add(new Model.MoneyCard { CardNO = "CARD000000000019", CardMoney = 50, AddTime = DateTime.Now, ExpireTime = DateTime.Now.AddDays(30), UsedTime = DateTime.Now, AgentUserId = 1 });
        new BLL.MoneyCard().Add(new Model.MoneyCard { CardNO = "USED000000000019", CardMoney = 50, IsUsed = true, AddTime = DateTime.Now, ExpireTime = DateTime.Now.AddDays(30), UsedTime = DateTime.Now, AgentUserId = 1 });
        new BLL.MoneyCard().Add(new Model.MoneyCard { CardNO = "OLDC000000000019", CardMoney = 50, AddTime = DateTime.Now, ExpireTime = DateTime.Now.AddDays(-1), UsedTime = DateTime.Now, AgentUserId = 1 });
        Assert.Equal("FLAG_TRUE:充值卡金额为50.00元", Global("CheckMoneyCard&MoneyKey=CARD000000000019"));
        Assert.Equal("FLAG_ERROR:充值卡已被使用", Global("CheckMoneyCard&MoneyKey=USED000000000019"));
        Assert.Equal("FLAG_ERROR:充值卡已过期", Global("CheckMoneyCard&MoneyKey=OLDC000000000019"));
        Assert.Equal("FLAG_ERROR:充值卡不存在", Global("CheckMoneyCard&MoneyKey=NONE000000000019"));
        Assert.Equal("FLAG_ERROR:充值卡号不符合规则", Global("CheckMoneyCard&MoneyKey=short"));
    }

    [Fact]
    public void GlobalGivesSelectsMessagesAndProductFormsFromDisk()
    {
        int server = web.AddServer("sel19");
        Model.Servers row = new BLL.Servers().GetModel(server);
        row.BindIp = "10.0.0.1" + Environment.NewLine + "10.0.0.2";
        new BLL.Servers().Update(row);
        string ips = Global("GetBindIpSelect&classid=" + server);
        Assert.Contains("<option value=\"10.0.0.1\">", ips);
        Assert.Contains("<option value=\"10.0.0.2\">", ips);
        Assert.Equal("<select name=\"bindip\"><option>不使用IP</option></select>", Global("GetBindIpSelect&classid=0"));
        Assert.Equal("10.0.0.1<br>10.0.0.2", Global("GetServerIps&id=" + server));

        int temp = new BLL.MySqlTemp().Add(new Model.MySqlTemp { ModelName = "my19" });
        DBUtility.DbHelperSQL.ExecuteSql("insert into Service_Range (TempId, Category, TempType) values (" + temp + ", 7, 5)");
        Assert.Equal("<option value=\"" + temp + "\">my19</option>", Global("GetMySqlTempAboutIds&classid=5&selectid=7"));
        Assert.Equal("<option>请选择相关产品</option>", Global("GetMySqlTempAboutIds&classid=5&selectid=8"));

        int product = new BLL.Product().Add(new Model.Product { ProductName = "duli19", ClassType = (int)CommonLib.Enums.ClassType.独立服务器, TempId = 3 });
        Assert.Contains("<option value=\"" + product + "\">duli19</option>", Global("Check_Temp&classid=" + (int)CommonLib.Enums.ClassType.独立服务器));
        int domain = new BLL.DomainList().Add(new Model.DomainList { DomainRoot = "com19", ProductName = "com19" });
        Assert.Contains("r=\"com19\">com19</option>", Global("Check_Temp&classid=" + (int)CommonLib.Enums.ClassType.域名));

        // product forms: the static form of the class, read from /Template/buyas/static/
        int member = web.AddMember("form19", 0);
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = product, AgentUserId = 1, PriceType = (int)Web.Lib.PriceType.产品, ArtType = (int)Web.Lib.ArtType.ProductPrice, UserGrade = 0, MonPrice = 30, ThPrice = 80, HfPrice = 150, YearPrice = 280 });
        string form = Global("GetProdcutForm&classid=" + (int)CommonLib.Enums.ClassType.独立服务器 + "&id=" + product + "&username=form19");
        Assert.StartsWith("<form>", form);
        Assert.DoesNotContain("$$", form);
        string dform = Global("GetProdcutForm&classid=" + (int)CommonLib.Enums.ClassType.域名 + "&id=" + domain + "&username=form19");
        Assert.Contains("域名 com19", dform);
        Assert.DoesNotContain("dnsfont", dform);
        Assert.Equal(Web.Lib.WebErr.帐号不存在.ToString(), Global("GetProdcutForm&classid=12&id=" + product + "&username=nobody19"));

        // domain price: first year plus the renewal price of each further year, at the member's grade
        new BLL.DomainPrice().Add(new Model.DomainPrice { DomainRoot = ".xyz", DomainType = (int)CommonLib.Enums.DomainType.分销注册, APIType = 1, UserGrade = 0, AgentUserId = 1, Price = 60, UpdatePrice = 55 });
        Assert.Equal("170.00", Global("GetDomainRegMoney&domainroot=.xyz&isday=True&username=form19&layer=1&year=3"));
        Assert.Equal("", Global("GetDomainRegMoney&domainroot=-bad-&username=form19"));

        // messages and the service contacts of the agent
        new BLL.Message().Add(new Model.Message { MemberId = member, MsgTitle = "t", MsgContent = "c", AddTime = DateTime.Now });
        new BLL.Message().Add(new Model.Message { MemberId = member, MsgTitle = "t", MsgContent = "c", AddTime = DateTime.Now, IsRead = true });
        Browser b = new Browser(web.Url);
        Assert.Equal("2", b.Get("/Common/ashx/global.ashx?action=Open_Minute"));
        b.MemberCookie("form19");
        Assert.Equal("1", b.Get("/Common/ashx/global.ashx?action=Open_Minute"));
        new BLL.ServiceContact().Add(new Model.ServiceContact { AgentUserId = 1, ServiceName = "qq19", ServiceValue = "19" });
        new BLL.ServiceContact().Add(new Model.ServiceContact { AgentUserId = 2, ServiceName = "other19", ServiceValue = "20" });
        string contacts = Global("");
        Assert.Contains("qq19", contacts);
        Assert.DoesNotContain("other19", contacts);
    }

    [Fact]
    public void ConnectionChecksReachCoreTheMailApiAndMariaDB()
    {
        // the checks answer the signed-in admin alone
        Browser b = web.Admin, anonymous = new Browser(web.Url);
        Func<string, string> check = query => b.Get("/Common/ashx/global.ashx?action=Check_IpConn" + query);
        Assert.Contains("页面不存在", Global("Check_IpConn&ip=127.0.0.1&port=" + web.Core.Port + "&psw=" + CoreFixture.Password));
        Assert.Equal("1", check("&ip=127.0.0.1&port=" + web.Core.Port + "&psw=" + CoreFixture.Password));
        Assert.Equal(((int)CommonLib.Enums.ErrorCode.密码不正确).ToString(), check("&ip=127.0.0.1&port=" + web.Core.Port + "&psw=wrong"));
        Assert.Equal("IP错误", check("&ip=300.1.1.1"));

        // MySQL: the admin account of MariaDB, checked by Core
        Func<Browser, string, string, string> mysql = (by, user, pwd) => by.Post("/Common/ashx/MySQL.ashx", new Dictionary<string, string> { { "action", "SendData" }, { "serverIp", "127.0.0.1" }, { "serverPort", web.Core.Port.ToString() }, { "serverUser", CoreFixture.Password }, { "server", user }, { "port", "3306" }, { "serverPassword", pwd }, { "database", web.Core.Dir } });
        Assert.Equal("OK", mysql(b, "idcadmin", "idcadmin"));
        Assert.Equal(((int)CommonLib.Enums.ErrorCode.MySQL_Test_Error).ToString(), mysql(b, "idcadmin", "wrong"));
        Assert.Contains("页面不存在", mysql(anonymous, "idcadmin", "idcadmin"));

        // mail: the mail API stand-in, its access key being Core's password here
        string mailUrl = "http://127.0.0.1:" + CoreFixture.FreePort() + "/";
        MailServer.MailApiServer api = new MailServer.MailApiServer(mailUrl, CoreFixture.Password, Path.Combine(web.Core.Dir, "mail19.json"));
        api.Start();
        try
        {
            Func<Browser, string, string, string> mail = (by, url, pass) => by.Post("/Common/ashx/Mail.ashx", new Dictionary<string, string> { { "action", "SendMail" }, { "serverIp", "127.0.0.1" }, { "serverPort", web.Core.Port.ToString() }, { "serverUser", pass }, { "username", web.Core.Dir + "/" }, { "password", url } });
            Assert.Equal("OK", mail(b, mailUrl, CoreFixture.Password));
            Assert.Equal(((int)CommonLib.Enums.ErrorCode.Mail_MailServerErr).ToString(), mail(b, "http://127.0.0.1:1/", CoreFixture.Password));
            Assert.Equal(((int)CommonLib.Enums.ErrorCode.密码不正确).ToString(), mail(b, mailUrl, "wrong"));
            Assert.Contains("页面不存在", mail(anonymous, mailUrl, CoreFixture.Password));
        }
        finally { api.Stop(); }
    }

    [Fact]
    public void EditorHandlersUploadFetchAndPreview()
    {
        Browser b = new Browser(web.Url);
        b.PostFile("/Common/Ueditor/net/fileUp.ashx", new Dictionary<string, string>(), "upfile", "a.png", new byte[] { 1, 2, 3 });
        string url = Regex.Match(b.Body, "\"url\":\"([^\"]*)\"").Groups[1].Value;
        Assert.Contains("\"state\":\"SUCCESS\"", b.Body);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(web.Root, url)));
        b.PostFile("/Common/Ueditor/net/fileUp.ashx", new Dictionary<string, string>(), "upfile", "a.exe", new byte[] { 1 });
        Assert.Contains("不允许的文件类型", b.Body);
        b.PostFile("/Common/Ueditor/net/fileUp.ashx", new Dictionary<string, string>(), "upfile", "big.zip", new byte[101 * 1024]);
        Assert.Contains("文件大小超出限制", b.Body);

        // an image on this machine is fetched into the upload folder
        File.WriteAllBytes(Path.Combine(web.Root, "remote19.gif"), new byte[] { 71, 73, 70, 56, 57, 97 });
        b.Get("/Common/Ueditor/net/getRemoteImage.ashx?upfile=" + Uri.EscapeDataString(web.Url + "/remote19.gif" + "ue_separate_ue" + web.Url + "/remote19.txt"));
        string saved = Regex.Match(b.Body, "'url':'([^']*?)ue_separate_ue").Groups[1].Value;
        Assert.StartsWith("Web/Common/Ueditor/net/upload/", saved);
        Assert.Equal(new byte[] { 71, 73, 70, 56, 57, 97 }, File.ReadAllBytes(Path.Combine(web.Root, "Common/Ueditor/net", saved)));
        Assert.Contains("ue_separate_ueerror", b.Body);

        b.Post("/Common/Ueditor/net/getContent.ashx", new Dictionary<string, string> { { "myEditor", "<p>body19</p>" }, { "Title", "title19" } });
        Assert.Contains("<p>body19</p>", b.Body);
        Assert.Contains("title19", b.Body);

        // the video search asks an outside server, which does not answer here
        b.Post("/Common/Ueditor/net/getMovie.ashx", new Dictionary<string, string> { { "searchKey", "a" }, { "videoType", "1" } });
        Assert.Equal(System.Net.HttpStatusCode.InternalServerError, b.Status);
    }

    [Fact]
    public void ReCreateIISRebuildsThePoolsAndSitesOfAServerOnCore()
    {
        int server = web.AddServer("iis19");
        foreach (string pool in new[] { "pool19a", "pool19b" })
            new BLL.AppPoolUser().Add(new Model.AppPoolUser { ServerId = server, AppName = pool, AppPoolQueueLength = 1000, CPUResetInterval = 5, PingingEnabled = true, PingInterval = 30, RapidFailProtection = true, RapidFailProtectionInterval = 5, RapidFailProtectionMaxCrashes = 5, ShutdownTimeLimit = 90, StartupTimeLimit = 90, PeriodicRestartSchedule = "", DotNetEdition = 2, enable32BitAppOnWin64 = true });
        string userPath = Path.Combine(web.Core.Dir, "site19");
        new BLL.HostUser().Add(new Model.HostUser { ServerId = server, HostName = "site19.test", BindIp = "127.0.0.1", Port = 8119, defaultDOC = "index.html", FtpUser = "ftp19", FtpPass = CommonLib.Helper.EncryptDES("ftppass"), UserPath = userPath, Domains = "www.site19.test", Scriptmaps = "", HttpErrors = "", MIME = "", ISAPI = "" });

        Browser b = new Browser(web.Url);
        b.Get("/Tools/ReCreateIIS.aspx");
        Assert.Equal("/Tools/ReCreateIIS.aspx?action=Login", b.Location);
        string code = b.CheckCode();
        b.Post("/Tools/ReCreateIIS.aspx?action=Login", new Dictionary<string, string> { { "username", WebFixture.AdminName }, { "userpwd", "wrong" }, { "CheckCode", code } });
        Assert.Contains("登陆失败", b.Message());
        b.Post("/Tools/ReCreateIIS.aspx?action=Login", new Dictionary<string, string> { { "username", WebFixture.AdminName }, { "userpwd", WebFixture.AdminPass }, { "CheckCode", "zzzz" } });
        Assert.Contains("验证码错误", b.Message());
        b.Post("/Tools/ReCreateIIS.aspx?action=Login", new Dictionary<string, string> { { "username", WebFixture.AdminName }, { "userpwd", WebFixture.AdminPass }, { "CheckCode", b.CheckCode() } });
        // signed in here or on the admin site, the cookies hold no plain password
        foreach (Browser signedIn in new[] { b, web.Admin })
        {
            Assert.DoesNotContain(WebFixture.AdminPass, signedIn.Cookies.GetCookieHeader(new Uri(web.Url)));
            Assert.Contains("<option value=\"" + server + "\">iis19</option>", signedIn.Get("/Tools/ReCreateIIS.aspx"));
        }
        b.Post("/Tools/ReCreateIIS.aspx", new Dictionary<string, string> { { "serverid", server.ToString() } });
        Assert.Equal("ReCreateIIS.aspx?action=CreateApp&ServerId=" + server, b.Location.Substring(b.Location.LastIndexOf('/') + 1));

        Rebuild(b, server);
        string iis = File.ReadAllText(Path.Combine(web.Core.Dir, "applicationHost.xml"));

        Assert.Contains("pool19a", iis);
        Assert.Contains("pool19b", iis);
        Assert.Contains("site19.test", iis);
        Assert.True(Directory.Exists(Path.Combine(userPath, "wwwroot")));
        Assert.Contains("netsh http add urlacl url=http://+:8119/ user=\"ftp19\"", File.ReadAllText(Directory.GetFiles(Path.Combine(web.Root, "cache"), "*.bat")[0]));

        // without the tool's own login every action goes back to the login
        Browser other = new Browser(web.Url);
        other.Get("/Tools/ReCreateIIS.aspx?action=CreateApp&ServerId=" + server);
        Assert.Equal("/Tools/ReCreateIIS.aspx?action=Login", other.Location);
    }

    /// <summary>Follows the tool's refreshes as a browser does: the app pools, then the sites of the server.</summary>
    private void Rebuild(Browser b, int server)
    {
        // one row per refresh: the page sends one pool (then one site) to Core and refreshes to the next
        int rows = 0;
        for (string next = "/Tools/ReCreateIIS.aspx?action=CreateApp&ServerId=" + server; next != null; rows++)
        {
            Match refresh = Regex.Match(b.Get(next), "URL=(ReCreateIIS.aspx[^\"]*)\"");
            next = refresh.Success ? "/Tools/" + refresh.Groups[1].Value : null;
        }
        Assert.Equal(3, rows);
        Assert.Contains("应用程序池重建完毕", b.Body);
        b.Get("/Tools/ReCreateIIS.aspx?action=CreateSite&ServerId=" + server);
        Assert.Contains("site19.test", b.Body);
        b.Get("/Tools/" + Regex.Match(b.Body, "URL=(ReCreateIIS.aspx[^\"]*)\"").Groups[1].Value);
        Assert.Contains("资源分配不足.bat", b.Body);
    }

    [Fact]
    public void UpgradeToolsOpenAndStopAtTheirAbsentSources()
    {
        Browser b = new Browser(web.Url);
        Assert.Contains("操作行为不合法", b.Get("/Tools/5_7to5_8.aspx"));
        foreach (string page in new[] { "5.9to5.9.1", "5.9Update", "20140704_TO_20140707" })
        {
            b.Get("/Tools/" + page + ".aspx");
            Assert.Equal(System.Net.HttpStatusCode.OK, b.Status);
            Assert.Contains("__VIEWSTATE", b.Body);
        }
        // the sources the upgrades read are absent here: each stops at the first (the 5.7 import is not posted:
        // Mono has no OleDb, and the fastcgi server goes down after that request)
        b.Post("/Tools/5.9to5.9.1.aspx", new Dictionary<string, string>());
        Assert.Contains("Res5.3.5.9to5.9.1.txt", b.Body);
        b.Post("/Tools/5.9Update.aspx", new Dictionary<string, string>());
        Assert.Contains("T_NavSortMain", b.Body);
        b.Post("/Tools/20140704_TO_20140707.aspx", new Dictionary<string, string>());
        Assert.Contains("tb_Sites", b.Body);
    }
}
