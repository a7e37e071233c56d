using System.Collections.Generic;
using Xunit;
using static Browser;

/// <summary>Site start: install, SN, admin login, message page, front-end base.</summary>
[Collection("web")]
public class WebSiteTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebSiteTests(WebFixture web)
    {
        this.web = web;
    }

    [Fact]
    public void InstallCreatesTablesAndSeedsTheSiteAndTheAdmin()
    {
        Assert.Equal(64, web.Rows("select count(*) from INFORMATION_SCHEMA.TABLES where TABLE_NAME like 'brabenix_%'")[0][0]);
        var admin = web.Rows("select UserName, PassWord from brabenix_Member where id=1")[0];
        Assert.Equal(new object[] { WebFixture.AdminName, CommonLib.Helper.md5(WebFixture.AdminPass, 32) }, admin.ItemArray);
        Assert.Equal("html", web.Rows("select t.FloderName from brabenix_Setting s join brabenix_Template t on t.id = s.TemplateId")[0][0]);
        Assert.Equal(20, web.Rows("select count(*) from brabenix_AllClass")[0][0]);
        Assert.Equal(10, web.Rows("select count(*) from brabenix_AdPlace")[0][0]);
        Assert.True((int)web.Rows("select count(*) from brabenix_CT")[0][0] > 0);
        // a second install is refused once the admin is set
        Browser b = new Browser(web.Url);
        b.Get("/Install/default.aspx");
        Assert.Contains("您已安装过该程序", b.Message());
    }

    [Fact]
    public void SetupStoresTheSNTheUserTyped()
    {
        string sn = (string)web.Rows("select SN from brabenix_SystemSN")[0][0];
        string[] parts = CommonLib.Helper.DecryptDES(sn).Split('|');
        Assert.Equal("tester", parts[0]);
        Assert.Equal("2030-01-01", CommonLib.Helper.DecryptDES(CommonLib.Helper.Base64StringToString(parts[1])));
        Assert.Equal("1", parts[2]);
    }

    [Fact]
    public void AdminLoginRefusesWrongPasswordAndCaptchaAndInitClearsTheCookies()
    {
        Browser b = new Browser(web.Url);
        string used = b.CheckCode();
        b.Post("/AdminManager/Login.aspx", new Dictionary<string, string> { { "UserName", WebFixture.AdminName }, { "PassWord", "wrongpass" }, { "CheckCode", used } });
        Assert.Contains(Web.Lib.WebErr.密码错误.ToString(), b.Message());
        b.Post("/AdminManager/Login.aspx", new Dictionary<string, string> { { "UserName", WebFixture.AdminName }, { "PassWord", WebFixture.AdminPass }, { "CheckCode", used } });
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), b.Message());
        b.Post("/AdminManager/Login.aspx", new Dictionary<string, string> { { "UserName", WebFixture.AdminName }, { "PassWord", WebFixture.AdminPass }, { "CheckCode", "zzzz" } });
        Assert.Contains(Web.Lib.WebErr.验证码错误.ToString(), b.Message());
        b.Get("/AdminManager/Default.aspx");
        Assert.Equal(System.Net.HttpStatusCode.Redirect, b.Status);

        b.LogInAdmin(WebFixture.AdminName, WebFixture.AdminPass);
        Assert.Equal("/AdminManager/Default.aspx", b.Location);
        Assert.Contains(WebFixture.AdminName, b.Get("/AdminManager/Default.aspx"));
        b.Get("/AdminManager/Login.aspx?action=init");
        Assert.Contains("系统初始化完成", b.Message());
        b.Get("/AdminManager/Default.aspx");
        Assert.Equal(System.Net.HttpStatusCode.Redirect, b.Status);
        foreach (string page in new[] { "Setting/ServiceContact.aspx", "Setting/SendMsg.aspx", "Setting/setting_edit.aspx" })
        {
            b.Get("/AdminManager/" + page);
            Assert.Contains("未登录", b.Message());
        }
    }

    [Fact]
    public void FrontEndPageOpensWithItsTemplateFolderBehindTheLicenceCheck()
    {
        web.Licence();
        Browser b = new Browser(web.Url);
        b.Get("/About/show.aspx?typeid=999");
        Assert.Contains("您正在尝试访问的页面不存在", b.Body);
        Assert.Equal("text/html; charset=utf-8", b.ContentType);
    }

    [Fact]
    public void AMailThatCannotBeSentDoesNotStopThePage()
    {
        // the site as installed has no mail sender yet
        web.Licence();
        web.AddMember("m23nomail", 0);
        Browser b = new Browser(web.Url);
        b.Post("/User/getpwd.aspx", Fields("CheckCode", b.CheckCode(), "UserName", "m23nomail"));
        Assert.Contains("密码重置邮件", b.Message());
    }
}
