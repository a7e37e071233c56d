using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Enums;
using Microsoft.Web.Administration;
using Newtonsoft.Json.Linq;
using Xunit;
using static Browser;

/// <summary>The host and panel commands the Web sends to Core, in the form Core reads them.</summary>
[Collection("web")]
public class WebHostCommandTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebHostCommandTests(WebFixture web)
    {
        this.web = web;
    }

    private static string Unique(string prefix)
    {
        return prefix + DateTime.Now.Ticks % 1000000;
    }

    /// <summary>A host as OrderControl.Host leaves it: its pool and site on Core's IIS, its folder, the AppPoolUser and HostUser rows.</summary>
    private Model.HostUser Host(string name)
    {
        string folder = Path.Combine(web.Dir, name);
        Directory.CreateDirectory(folder);
        int server = web.AddServer("host-" + name);
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateApp, name, "1000", "0", "5", "0", "0", "0", "0", "", "true", "5", "true", "5", "5", "90", "90", "1", "v4.0", "false").ReturnState);
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateSite, name, "0", ":80:" + name + ".test", "index.htm", name, "ftp1", "0", "", folder, name, "").ReturnState);
        int pool = new BLL.AppPoolUser().Add(new Model.AppPoolUser { AppName = name, ServerId = server, PeriodicRestartSchedule = "" });
        var host = new Model.HostUser { FtpUser = name, FtpPass = Helper.EncryptDES("ftp1"), HostName = name, UserPath = folder, ServerId = server, AppPoolId = pool, Domains = name + ".test",
            defaultDOC = "index.htm", BindIp = "", Port = 80, Space = 100, vPath = 2, Scriptmaps = "", HttpErrors = "", MIME = "", ISAPI = "" };
        host.id = new BLL.HostUser().Add(host);
        return host;
    }

    private static string Root(string site)
    {
        return new ServerManager().Sites[site].Applications[0].VirtualDirectories[0].PhysicalPath;
    }

    /// <summary>GET as 001 QzTaskPlanService calls the CommAPI: query signed with FastLib.GetSign.</summary>
    private JObject CommApi(NameValueCollection pars)
    {
        pars.Add("sign", QzTaskPlanService.Helper.FastLib.GetSign(pars));
        return JObject.Parse(new Browser(web.Url).Get("/CommAPI/SYS/Host.ashx?" + Helper.NameValueCollectionToString(pars)));
    }

    [Fact]
    public void TaskServiceStopsAHostOnItsStopPageAndSetsItsRootBack()
    {
        Model.HostUser host = Host(Unique("ts"));
        // Core's stop page, where StopWebSite points a stopped site's root (Core writes the site's web.config under it)
        Directory.CreateDirectory(Path.Combine(Common.GetAppPath(), "WebErrorInfo", "html", "stopWeb.html"));
        Assert.True((bool)CommApi(new NameValueCollection { { "Action", "stopHost" }, { "HostName", host.HostName }, { "stopType", "1" } })["ReturnState"]);
        Assert.EndsWith("stopWeb.html", Root(host.HostName));
        JObject root = CommApi(new NameValueCollection { { "Action", "setWwwRoot" }, { "Id", host.id.ToString() } });
        Assert.True((bool)root["ReturnState"], root.ToString());
        Assert.Equal(host.UserPath, Root(host.HostName));

        // over its space the host is stopped; Serv-U, which measures it, does not run here, so the host is not over and its root is set back
        CommApi(new NameValueCollection { { "Action", "stopHost" }, { "HostName", host.HostName }, { "stopType", "1" } });
        Assert.Equal("Del", (string)CommApi(new NameValueCollection { { "Action", "stopOutSpace" }, { "Id", host.id.ToString() } })["BackInfo"]);
        Assert.Equal(host.UserPath, Root(host.HostName));
        Assert.Equal((long)ErrorCode.命令失败, (long)CommApi(new NameValueCollection { { "Action", "getSpace" }, { "HostName", host.HostName }, { "Pass", "1" } })["BackInfo"]);
    }

    /// <summary>Signs in on /Tools/ReCreateIIS.aspx with its own login.</summary>
    private Browser ReCreateIIS()
    {
        Browser b = new Browser(web.Url);
        b.Post("/Tools/ReCreateIIS.aspx?action=Login", new Dictionary<string, string> { { "username", WebFixture.AdminName }, { "userpwd", WebFixture.AdminPass }, { "CheckCode", b.CheckCode() } });
        return b;
    }

    [Fact]
    public void ReCreateIISBindsTheDomainsAndMimeMapsOfASiteAndItsSubSites()
    {
        string name = Unique("rb");
        int server = web.AddServer("rebind-" + name);
        string folder = Path.Combine(web.Dir, name);
        var host = new Model.HostUser { ServerId = server, HostName = name, BindIp = "127.0.0.1", Port = 8124, defaultDOC = "index.html", FtpUser = name, FtpPass = Helper.EncryptDES("ftppass"), UserPath = folder,
            Domains = "a." + name + ".test,b." + name + ".test", Scriptmaps = "", HttpErrors = "", MIME = ".flv&video/x-flv", ISAPI = "" };
        host.id = new BLL.HostUser().Add(host);
        new BLL.VPath().Add(new Model.VPath { PathName = "s." + name + ".test", BindDomain = "s." + name + ".test,t." + name + ".test", BindPath = "\\wwwroot", HostUserId = host.id });

        ReCreateIIS().Get("/Tools/ReCreateIIS.aspx?action=CreateSite&ServerId=" + server);
        var sites = new ServerManager().Sites;
        Assert.Equal(new[] { "http://127.0.0.1:8124:a." + name + ".test", "http://127.0.0.1:8124:b." + name + ".test" }, sites[name].Bindings.Select(x => x.ToString()));
        Assert.Contains("video/x-flv", File.ReadAllText(Path.Combine(folder, "web.config")));
        Assert.Equal(new[] { "http://127.0.0.1:8124:s." + name + ".test", "http://127.0.0.1:8124:t." + name + ".test" }, sites["s." + name + ".test"].Bindings.Select(x => x.ToString()));
    }

    [Fact]
    public void SubSiteFromThePanelIsASiteOfItsOwnOnCore()
    {
        web.Licence();
        string name = Unique("sv"), sub = "sub." + name + ".test";
        Model.HostUser host = Host(name);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set DomainBindCheckBeian=0 where id=" + host.ServerId);
        Directory.CreateDirectory(Path.Combine(host.UserPath, "sub"));
        Browser b = new Browser(web.Url);
        b.Post("/manage/host/default.aspx", Fields("UserName", name, "Password", "ftp1"));
        b.Post("/manage/host/vpath.aspx?action=addvpath", Fields("txtBindDomain", sub, "txtBindPath", "/sub"));
        Assert.Contains("操作成功", b.Message());
        Site site = new ServerManager().Sites[sub];
        Assert.Equal(new[] { "http://*:80:" + sub }, site.Bindings.Select(x => x.ToString()));
        Assert.Equal(new[] { name, host.UserPath + "\\sub" }, new[] { site.Applications[0].ApplicationPoolName, Root(sub) });
        Model.VPath row = new BLL.VPath().GetModel("HostUserId=" + host.id);
        Assert.Equal(new[] { sub, sub, "/sub" }, new[] { row.PathName, row.BindDomain, row.BindPath });
    }

    [Fact]
    public void MailboxEditShowsItsSizeAndBackupStateFromTheMailServer()
    {
        web.Licence();
        string domain = Unique("mb") + ".test", url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/";
        var mailServer = new MailServer.MailApiServer(url, CoreFixture.Password, Path.Combine(web.Dir, domain + ".json"));
        mailServer.Start();
        try
        {
            int server = web.AddServer("mail-" + domain);
            DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MailUrl='" + url + "' where id=" + server);
            Assert.True(web.Core.Send(ActionClass.CLASS_MAIL, ActionMail.AddDomain, url, web.Dir, CoreFixture.Password, domain, "10", "admin@" + domain, "adminpass", "100", "2030-01-01").ReturnState);
            Assert.True(web.Core.Send(ActionClass.Mail, ActionMail.AddMailUser, url, CoreFixture.Password, "bob@" + domain, "bobpass", "20").ReturnState);
            new BLL.MailUser().Add(new Model.MailUser { Domain = domain, PassWord = Helper.EncryptDES("dompass"), Size = 100, Num = 10, ServerId = server });
            Browser b = new Browser(web.Url);
            b.Post("/manage/Mail/default.aspx", Fields("domain", domain, "password", "dompass"));
            string edit = "/manage/Mail/mailuser.aspx?action=edit&to=bob@" + domain;
            Assert.Contains("name=\"space\" value=\"20\"", b.Get(edit));
            Assert.Contains("name=\"Backup\" value=\"true\"", b.Body);
            b.Post(edit, Fields("pass", "", "space", "30", "Backup", "false"));
            Assert.Contains("设置用户属性成功", b.Message());
            Assert.Contains("name=\"space\" value=\"30\"", b.Get(edit));
            Assert.Contains("name=\"Backup\" value=\"false\"", b.Body);
        }
        finally
        {
            mailServer.Stop();
        }
    }

    /// <summary>A host order of the member on the host's server, with its product and period price.</summary>
    private Model.Order HostOrder(Model.HostUser host, int member)
    {
        int product = new BLL.Product().Add(new Model.Product { ProductName = "host product", ClassType = (int)ClassType.虚拟主机, ClassId = 1, PlaceIds = host.ServerId.ToString(), ProductSN = "PH1" });
        new BLL.ProductPrice().Add(new Model.ProductPrice { PriceId = product, PlaceId = host.ServerId, UserGrade = 0, AgentUserId = 1, ArtType = (int)Web.Lib.ArtType.ProductPrice, PriceType = (int)Web.Lib.PriceType.产品, MonPrice = 10, ThPrice = -1, HfPrice = -1, YearPrice = 100 });
        var order = new Model.Order { SN = Unique("hs"), OrderName = host.HostName, ClassType = (int)ClassType.虚拟主机, ProductId = product, PlaceId = host.ServerId, UserId = member, AgentUserId = 1,
            ControlId = host.id, CanUpdate = true, DiyPar = "0", BuyDate = DateTime.Now, EndDate = DateTime.Now.AddDays(10) };
        order.id = new BLL.Order().Add(order);
        return order;
    }

    [Fact]
    public void HostUpgradeRaisesTheSitesBandwidthAndConnectionsOnCore()
    {
        web.Licence();
        string name = Unique("hu");
        Model.HostUser host = Host(name);
        Model.Order order = HostOrder(host, web.AddMember(name, 0));
        Browser b = new Browser(web.Url);
        b.MemberCookie(name);
        Assert.Contains("name=\"UpBandWidth\"", b.Get("/User/proupdate.aspx?OrderId=" + order.id));
        b.Post("/User/proupdate.aspx?OrderId=" + order.id, Fields("UpBandWidth", "512", "UpIIS", "50"));
        Assert.Contains("产品升级成功", b.Message());
        Site site = new ServerManager().Sites[name];
        Assert.Equal(new[] { 512 * 1024L, 50L }, new[] { site.Limits.MaxBandwidth, site.Limits.MaxConnections });
        Assert.Equal(host.UserPath, Root(name));
        Model.HostUser row = new BLL.HostUser().GetModel(host.id);
        Assert.Equal(new[] { 512L, 50L }, new[] { (long)row.BandWidth, row.IIS });
    }

    [Fact]
    public void DeletingAHostOrderRemovesItsSitesAndPoolAndMovesItsFolderAside()
    {
        string name = Unique("hd"), sub = "sub." + name + ".test";
        Model.HostUser host = Host(name);
        Directory.CreateDirectory(Path.Combine(host.UserPath, "sub"));
        Assert.True(web.Core.Send(ActionClass.Create, ActionHost.Host_CreateSite, sub, "0", ":80:" + sub, "index.htm", name, "ftp1", "0", "", Path.Combine(host.UserPath, "sub"), name, "").ReturnState);
        int vpath = new BLL.VPath().Add(new Model.VPath { PathName = sub, BindDomain = sub, BindPath = "sub", HostUserId = host.id });
        Model.Order order = HostOrder(host, web.AddMember(name, 0));

        web.Admin.Get("/AdminManager/Product/Orders.aspx?action=del&id=" + order.id);
        Assert.Contains("操作成功", web.Admin.Message());
        var iis = new ServerManager();
        Assert.Equal(new object[] { null, null, null }, new object[] { iis.Sites[name], iis.Sites[sub], iis.ApplicationPools[name] });
        Assert.False(Directory.Exists(host.UserPath));
        Assert.True(Directory.Exists(host.UserPath + "_del" + DateTime.Now.ToString("yyyyMMdd")));
        Assert.Null(new BLL.VPath().GetModel(vpath));
        Assert.Null(new BLL.HostUser().GetModel(host.id));
    }
}
