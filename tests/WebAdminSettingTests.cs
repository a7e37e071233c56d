using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Browser;

/// <summary>Admin settings pages: site settings and password, members, agreements, task plans, API settings, service contacts.</summary>
[Collection("web")]
public class WebAdminSettingTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebAdminSettingTests(WebFixture web)
    {
        this.web = web;
    }


    /// <summary>Posts the site settings form as the page shows it, with these fields changed and the logo (if any) in its file input.</summary>
    private void SaveSettings(Browser b, Dictionary<string, string> changes, byte[] logo = null)
    {
        var form = b.Form("/AdminManager/Setting/Default.aspx");
        string file = Regex.Match(b.Body, "<input type=\"file\" name=\"([^\"]+)\"").Groups[1].Value;
        foreach (var c in changes) form[c.Key] = c.Value;
        b.PostFile("/AdminManager/Setting/Default.aspx", form, file, logo == null ? "" : "logo.gif", logo ?? new byte[0]);
    }

    [Fact]
    public void SiteSettingsSaveTheLogoAndChangeTheAdminPassword()
    {
        Browser b = new Browser(web.Url);
        b.LogInAdmin(WebFixture.AdminName, WebFixture.AdminPass);
        SaveSettings(b, Fields("SiteName", "Shop", "FunctionSwitch", ""));
        Assert.Contains("整改配置错误", b.Message());
        byte[] gif = Encoding.ASCII.GetBytes("GIF89a");
        SaveSettings(b, Fields("SiteName", "Shop", "SmtpServer", "127.0.0.1", "FunctionSwitch", "1,2", "NewPassword", "newpass1", "ReNewPassword", "newpass2"), gif);
        Assert.Contains("新密码和确认密码 不相等", b.Message());
        SaveSettings(b, Fields("SiteName", "Shop", "SmtpServer", "127.0.0.1", "FunctionSwitch", "1,2", "NewPassword", "newpass1", "ReNewPassword", "newpass1"), gif);
        Assert.Contains("保存成功", b.Message());
        var row = web.Rows("select SiteName, SmtpServer, FunctionSwitch, SiteLogo from brabenix_Setting where AgentUserId=1")[0];
        Assert.Equal(new object[] { "Shop", "127.0.0.1", "1,2", "/uploadfiles/pic/Setting/1/logo_0.gif" }, row.ItemArray);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(web.Root, "uploadfiles/pic/Setting/1/logo_0.gif")));

        Browser again = new Browser(web.Url);
        again.LogInAdmin(WebFixture.AdminName, "newpass1");
        Assert.Equal("/AdminManager/Default.aspx", again.Location);
        SaveSettings(b, Fields("FunctionSwitch", "1", "NewPassword", WebFixture.AdminPass, "ReNewPassword", WebFixture.AdminPass));
        Assert.Contains("保存成功", b.Message());
    }

    [Fact]
    public void SavedSiteSettingsReachTheFrontEndPages()
    {
        web.Licence();
        web.AddMember("m23set", 0);
        Browser member = new Browser(web.Url);
        member.Get("/User/getpwd.aspx");
        SaveSettings(web.Admin, Fields("FunctionSwitch", "1", "SmtpServer", "127.0.0.1", "SmtpSender", "site@example.com", "OpenMail", "true", "MailTemplate", "Reset23 {$title}"));
        Assert.Contains("保存成功", web.Admin.Message());
        member.Post("/User/getpwd.aspx", Fields("CheckCode", member.CheckCode(), "UserName", "m23set"));
        Assert.Contains("密码重置邮件", member.Message());
        Assert.NotEmpty(web.Mails("Reset23", "m23set@example.com"));
    }

    [Fact]
    public void MembersAreAddedEditedDeletedAndSignedInAs()
    {
        Browser a = web.Admin;
        a.Post("/AdminManager/Setting/Member.aspx?Action=add", Fields("UserName", "alice", "PassWord", "secret1", "Email", "alice@example.com", "Name", "Alice", "Enabled", "true", "IsAgent", "false", "IsCompany", "false"));
        Assert.Contains("添加成功", a.Message());
        a.Post("/AdminManager/Setting/Member.aspx?Action=add", Fields("UserName", "alice", "PassWord", "secret3", "Email", "alice2@example.com", "IsAgent", "false"));
        Assert.Contains("已存在", a.Message());
        Assert.Equal(1, web.Rows("select id from brabenix_Member where UserName='alice'").Count);
        // bob is added through a proxy that names one address: it is his registration address
        a.ForwardedFor = "203.0.113.7";
        a.Post("/AdminManager/Setting/Member.aspx?Action=add", Fields("UserName", "bob", "PassWord", "secret2", "Email", "bob@example.com", "IsAgent", "false"));
        a.ForwardedFor = null;
        int alice = (int)web.Rows("select id from brabenix_Member where UserName='alice'")[0][0];
        int bob = (int)web.Rows("select id from brabenix_Member where UserName='bob'")[0][0];
        Assert.Equal("203.0.113.7", web.Rows("select RegIp from brabenix_Member where id=" + bob)[0][0]);
        Assert.Contains("?Action=edit&Id=" + alice, a.Get("/AdminManager/Setting/Member.aspx"));

        // the edit form as the page shows alice's row, two fields changed: the others stay
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set AddTime='2020-01-02' where id=" + alice);
        var form = a.Form("/AdminManager/Setting/Member.aspx?Action=edit&Id=" + alice);
        form["Email"] = "alice@example.org";
        form["Tel"] = "123";
        a.Post("/AdminManager/Setting/Member.aspx?Action=edit&Id=" + alice, form);
        Assert.Contains("修改成功", a.Message());
        var row = web.Rows("select Email, Tel, PassWord, Name, IsCompany from brabenix_Member where id=" + alice)[0];
        Assert.Equal(new object[] { "alice@example.org", "123", CommonLib.Helper.md5("secret1", 32), "Alice", false }, row.ItemArray);
        Assert.Equal(2020, ((System.DateTime)web.Rows("select AddTime from brabenix_Member where id=" + alice)[0][0]).Year);

        a.Get("/AdminManager/Setting/Member.aspx?Action=Delete&Id=" + bob);
        Assert.Equal(0, web.Rows("select id from brabenix_Member where id=" + bob).Count);

        // sign in as the member: the admin's link lands on the member login's act=go form
        a.Get("/AdminManager/Setting/Member.aspx?Action=logintouser&Id=" + alice);
        Browser member = new Browser(web.Url);
        member.Get(new System.Uri(a.Location).PathAndQuery);
        Assert.Contains("登录成功", member.Message());
        Assert.Equal("alice", member.Cookies.GetCookies(new System.Uri(web.Url))["User_UserName"].Value);
    }

    [Fact]
    public void AgreementsAndServiceContactsAreAddedEditedAndDeleted()
    {
        Browser a = web.Admin;
        a.Post("/AdminManager/Setting/Agreement.aspx?action=Add", Fields("AgreeName", "Terms", "Contect", "text one"));
        a.Post("/AdminManager/Setting/Agreement.aspx?action=Add", Fields("AgreeName", "Privacy", "Contect", "text two"));
        int terms = (int)web.Rows("select id from brabenix_Agreement where AgreeName='Terms'")[0][0];
        a.Post("/AdminManager/Setting/Agreement.aspx?action=Update&AgreeId=" + terms, Fields("AgreeName", "Terms 2", "Contect", "changed"));
        Assert.Equal("changed", web.Rows("select Contect from brabenix_Agreement where id=" + terms)[0][0]);
        a.Get("/AdminManager/Setting/Agreement.aspx?action=Delete&AgreeId=" + terms);
        Assert.Equal(new object[] { "Privacy" }, web.Rows("select AgreeName from brabenix_Agreement")[0].ItemArray);

        Browser anyone = new Browser(web.Url);
        anyone.Post("/AdminManager/Setting/ServiceContact.aspx?ac=add", Fields("ServiceName", "QQ", "ServiceType", "1", "ServiceValue", "10001"));
        anyone.Post("/AdminManager/Setting/ServiceContact.aspx?ac=add", Fields("ServiceName", "Tel", "ServiceType", "2", "ServiceValue", "555"));
        int qq = (int)web.Rows("select id from brabenix_ServiceContact where ServiceName='QQ'")[0][0];
        anyone.Post("/AdminManager/Setting/ServiceContact.aspx?ac=edit&id=" + qq, Fields("ServiceName", "QQ", "ServiceType", "1", "ServiceValue", "10002"));
        Assert.Equal("10002", web.Rows("select ServiceValue from brabenix_ServiceContact where id=" + qq)[0][0]);
        anyone.Get("/AdminManager/Setting/ServiceContact.aspx?ac=del&id=" + qq);
        Assert.Equal(1, web.Rows("select id from brabenix_ServiceContact").Count);
    }

    [Fact]
    public void TaskPlansAreAddedEditedAndDeletedBehindTheAdminCheck()
    {
        Browser a = web.Admin;
        a.Post("/AdminManager/Setting/TaskPlan.aspx?Action=Add", Fields("PlanName", "expire", "RunTime", "01:00:00", "PlanType", "1", "MeetNum", "3", "intevalDay", "1"));
        a.Post("/AdminManager/Setting/TaskPlan.aspx?Action=Add", Fields("PlanName", "notice", "RunTime", "02:00:00", "PlanType", "2", "MeetNum", "1", "intevalDay", "7"));
        int expire = (int)web.Rows("select id from brabenix_TaskPlan where PlanName='expire'")[0][0];
        Assert.Contains("planid=" + expire, a.Get("/AdminManager/Setting/TaskPlan.aspx"));
        a.Post("/AdminManager/Setting/TaskPlan.aspx?Action=Edit&planid=" + expire, Fields("PlanName", "expire", "RunTime", "03:00:00", "PlanType", "1", "MeetNum", "5", "intevalDay", "2"));
        Assert.Equal(new object[] { "03:00:00", 5 }, web.Rows("select RunTime, MeetNum from brabenix_TaskPlan where id=" + expire)[0].ItemArray);
        a.Get("/AdminManager/Setting/TaskPlan.aspx?Action=Del&planid=" + expire);
        Assert.Equal(1, web.Rows("select id from brabenix_TaskPlan").Count);

        Browser anyone = new Browser(web.Url);
        anyone.Get("/AdminManager/Setting/TaskPlan.aspx");
        Assert.Contains("您正在尝试访问的页面不存在", anyone.Body);
    }

    [Fact]
    public void APISettingsListARowPerInterfaceAndEditOne()
    {
        Browser a = web.Admin;
        a.Get("/AdminManager/Setting/APISetting.aspx?type=2");
        var rows = web.Rows("select APIType from brabenix_APISetting where UseType=2");
        Assert.True(rows.Count > 1);
        int apiType = (int)rows[0][0];
        a.Post("/AdminManager/Setting/APISetting.aspx?action=Update&type=2&APIType=" + apiType, Fields("APIUser", "reseller", "APIPassWord", "pw", "APIEmail", "r@example.com", "UseThis", "true", "DefaultAPI", "false"));
        var row = web.Rows("select APIUser, APIPassWord from brabenix_APISetting where UseType=2 and APIType=" + apiType)[0];
        Assert.Equal(new object[] { "reseller", CommonLib.Helper.EncryptDES("pw") }, row.ItemArray);
    }

    [Fact]
    public void MessagesAndMailGoToEveryMemberOnePerRequest()
    {
        web.AddMember("carol", 0);
        web.AddMember("dave", 0);
        Browser a = web.Admin;
        SaveSettings(a, Fields("FunctionSwitch", "1", "SmtpServer", "127.0.0.1", "SmtpSender", "site@example.com", "OpenMail", "true"));
        a.Post("/AdminManager/Setting/SendMsg.aspx?Action=SendMessage", Fields("SendMsgTarget", "1", "SendMail", "true", "Title", "", "MsgContent", "x"));
        Assert.Contains("标题不能为空", a.Message());
        a.Post("/AdminManager/Setting/SendMsg.aspx?Action=SendMessage", Fields("SendMsgTarget", "1", "SendMail", "true", "Title", "Notice", "MsgContent", "Maintenance tonight"));
        string start = a.Location;
        for (int i = 0; i < 20 && (i == 0 || a.Location == null); i++) a.Get(start);
        Assert.Contains("信息发送已经结束", a.Message());
        Assert.Equal(2, (int)web.Rows("select count(*) from brabenix_Message m join brabenix_Member u on u.id = m.MemberId where m.MsgTitle='Notice' and u.UserName in ('carol','dave')")[0][0]);
        foreach (string to in new[] { "carol@example.com", "dave@example.com" })
            Assert.Single(web.Mails("Maintenance tonight", to), m => m.Contains("Maintenance tonight") && m.Contains(to));
    }

    [Fact]
    public void SystemArticlesGetARowPerTypeAndAreEdited()
    {
        Browser a = web.Admin;
        a.Get("/AdminManager/Setting/SysArticle.aspx");
        int types = System.Enum.GetNames(typeof(CommonLib.Enums.SysArticleType)).Length;
        Assert.Equal(types, (int)web.Rows("select count(*) from brabenix_SysArticle where AgentUserId=1")[0][0]);
        int type = (int)web.Rows("select SysArticleType from brabenix_SysArticle")[0][0];
        a.Post("/AdminManager/Setting/SysArticle.aspx?ac=edit&id=" + type, Fields("ArtContent", "About us"));
        Assert.Contains("系统文章成功修改", a.Message());
        Assert.Equal("About us", web.Rows("select ArtContent from brabenix_SysArticle where SysArticleType=" + type)[0][0]);
        // the front-end page shows it
        web.Licence();
        int id = (int)web.Rows("select id from brabenix_SysArticle where SysArticleType=" + type)[0][0];
        Assert.Contains("About us", new Browser(web.Url).Get("/About/show.aspx?typeid=" + id));
    }

    [Fact]
    public void AdsOfTheSiteTemplateAreAddedWithTheirPictureEditedAndDeleted()
    {
        Browser a = web.Admin;
        int place = (int)web.Rows("select top 1 id from brabenix_AdPlace order by id")[0][0];
        a.PostFile("/AdminManager/Setting/Ad.aspx?Action=Add&AdPlaceId=" + place, Fields("AdInfo", "Banner", "Link", "http://127.0.0.1/"), "adpic", "b.gif", Encoding.ASCII.GetBytes("GIF89a"));
        Assert.Contains("增加成功", a.Message());
        a.PostFile("/AdminManager/Setting/Ad.aspx?Action=Add&AdPlaceId=" + place, Fields("AdInfo", "Second", "Link", "http://127.0.0.1/2"), "adpic", "", new byte[0]);
        var ad = web.Rows("select id, PicUrl from brabenix_Ad where AdInfo='Banner'")[0];
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(web.Root, ((string)ad["PicUrl"]).TrimStart('/'))));
        Assert.Contains("Second", a.Get("/AdminManager/Setting/Ad.aspx?AdPlaceId=" + place));
        a.PostFile("/AdminManager/Setting/Ad.aspx?Action=Edit&AdPlaceId=" + place + "&Id=" + ad["id"], Fields("AdInfo", "Banner 2", "Link", "http://127.0.0.1/"), "adpic", "", new byte[0]);
        Assert.Equal(new object[] { "Banner 2", ad["PicUrl"] }, web.Rows("select AdInfo, PicUrl from brabenix_Ad where id=" + ad["id"])[0].ItemArray);
        a.Get("/AdminManager/Setting/Ad.aspx?Action=Del&AdPlaceId=" + place + "&Id=" + ad["id"]);
        Assert.Equal(new object[] { "Second" }, web.Rows("select AdInfo from brabenix_Ad")[0].ItemArray);
    }

    [Fact]
    public void SiteTemplatesAreAddedFromTheirAdSettingAppliedAndDeleted()
    {
        string folder = System.IO.Path.Combine(web.Root, "Templates/blue");
        System.IO.Directory.CreateDirectory(folder);
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "ad_setting.ini"), "name=Blue\nplacelist=Top@1@825x100@0,Side@2@200x200@1\n");
        Browser a = web.Admin;
        a.Post("/AdminManager/Setting/setting_edit.aspx?Action=Add", Fields("tempname", "missing"));
        Assert.Contains("模板不存在", a.Message());
        a.Post("/AdminManager/Setting/setting_edit.aspx?Action=Add", Fields("tempname", "blue"));
        Assert.Contains("添加成功", a.Message());
        int blue = (int)web.Rows("select id from brabenix_Template where FloderName='blue'")[0][0];
        Assert.Equal(new object[] { "Top", "825x100", false, "Side", "200x200", true },
            System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(System.Linq.Enumerable.Cast<System.Data.DataRow>(web.Rows("select PlaceName, PicSizeInfo, IsPlural from brabenix_AdPlace where TemplateId=" + blue + " order by PlaceIndex")), r => r.ItemArray)));
        a.Get("/AdminManager/Setting/setting_edit.aspx?Action=SetTemp&tempid=" + blue);
        Assert.Equal(blue, web.Rows("select TemplateId from brabenix_Setting where AgentUserId=1")[0][0]);
        a.Get("/AdminManager/Setting/setting_edit.aspx?Action=SetTemp&tempid=1");
        a.Get("/AdminManager/Setting/setting_edit.aspx?Action=Del&tempid=" + blue);
        Assert.Equal(0, web.Rows("select id from brabenix_AdPlace where TemplateId=" + blue).Count);
        Assert.Equal(0, web.Rows("select id from brabenix_Template where id=" + blue).Count);
    }

    [Fact]
    public void ClassTreeGetsRootsAndChildrenEditsAndDeletes()
    {
        Browser a = web.Admin;
        // the new-class form as rendered: its parent list starts with the top level
        Dictionary<string, string> form = a.Form("/AdminManager/Setting/Class.aspx?Action=NewReParentId");
        form["ClassName"] = "News";
        a.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId", form);
        Assert.Contains("成功", a.Message());
        int news = (int)web.Rows("select id from brabenix_AllClass where ClassName='News' and ParentId=0")[0][0];
        a.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId", Fields("ClassName", "Notices", "ParentId", news.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        a.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId", Fields("ClassName", "Events", "ParentId", news.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        var child = web.Rows("select id, ParentId, ParentStr, Depth, RootId from brabenix_AllClass where ClassName='Notices'")[0];
        Assert.Equal(new object[] { news, news.ToString(), 1 }, new[] { child["ParentId"], child["ParentStr"], child["Depth"] });
        Assert.Equal(web.Rows("select RootId from brabenix_AllClass where id=" + news)[0][0], child["RootId"]);
        a.Get("/AdminManager/Setting/Class.aspx?Action=Del&Id=" + news);
        Assert.Contains("请删除分类下子类", a.Body);

        // another agent's admin can neither edit nor delete the site's classes
        Browser agent = web.AgentAdmin(999);
        agent.Post("/AdminManager/Setting/Class.aspx?Action=Edit&Id=" + child["id"], Fields("ClassName", "taken", "ParentId", news.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        agent.Get("/AdminManager/Setting/Class.aspx?Action=Del&Id=" + child["id"]);
        Assert.Equal("Notices", web.Rows("select ClassName from brabenix_AllClass where id=" + child["id"])[0][0]);

        a.Post("/AdminManager/Setting/Class.aspx?Action=Edit&Id=" + child["id"], Fields("ClassName", "Notices 2", "ParentId", news.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        Assert.Equal("Notices 2", web.Rows("select ClassName from brabenix_AllClass where id=" + child["id"])[0][0]);
        a.Get("/AdminManager/Setting/Class.aspx?Action=Del&Id=" + child["id"]);
        Assert.Equal(0, web.Rows("select id from brabenix_AllClass where id=" + child["id"]).Count);
        Assert.Equal(1, web.Rows("select id from brabenix_AllClass where ClassName='Events'").Count);

        // the reorder list offers no move among siblings of one order; moving a class with children up renumbers its children, not its siblings
        a.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId", Fields("ClassName", "Talks", "ParentId", news.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        int talks = (int)web.Rows("select id from brabenix_AllClass where ClassName='Talks'")[0][0];
        a.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId", Fields("ClassName", "Sub", "ParentId", talks.ToString(), "Info", "", "LinkUrl", "", "Target", "0"));
        Assert.DoesNotContain("&ParentId=" + talks + "'", a.Get("/AdminManager/Setting/Class.aspx?Action=New"));
        // a new class is in the ChildStr of each of its ancestors
        object sub = web.Rows("select id from brabenix_AllClass where ClassName='Sub'")[0][0];
        Assert.All(new[] { news, talks }, id => Assert.Contains("," + sub + ",", "," + web.Rows("select ChildStr from brabenix_AllClass where id=" + id)[0][0] + ","));
        object eventsOrder = web.Rows("select Orders from brabenix_AllClass where ClassName='Events'")[0][0];
        a.Get("/AdminManager/Setting/Class.aspx?Action=New&hsOrders=1&ParentId=" + talks);
        Assert.Equal(eventsOrder, web.Rows("select Orders from brabenix_AllClass where ClassName='Events'")[0][0]);
        // the root-id form sets the roots of this type and their children; a grandchild keeps its root
        object subRoot = web.Rows("select RootId from brabenix_AllClass where ClassName='Sub'")[0][0];
        a.Post("/AdminManager/Setting/Class.aspx?Action=Class", Fields("r" + news, "77"));
        Assert.Equal(new object[] { 77, 77, subRoot }, new[] { "News", "Talks", "Sub" }.Select(n => web.Rows("select RootId from brabenix_AllClass where ClassName='" + n + "'")[0][0]).ToArray());
        // the edit form of a top-level class, posted as rendered, keeps it at the top level
        form = a.Form("/AdminManager/Setting/Class.aspx?Action=Edit&Id=" + news);
        form["Info"] = "about news";
        a.Post("/AdminManager/Setting/Class.aspx?Action=Edit&Id=" + news, form);
        Assert.Equal(new object[] { "about news", 0 }, web.Rows("select Info, ParentId from brabenix_AllClass where id=" + news)[0].ItemArray);
    }

    [Fact]
    public void ServiceTicketsAreListedViewedRepliedClosedAndDeleted()
    {
        // a member's ticket as /User/service.aspx?action=add stores it (its class field goes through hidden strings)
        int member = web.AddMember("m12ticket", 0);
        DBUtility.DbHelperSQL.ExecuteSql("update brabenix_Member set Name='张十二' where id=" + member);
        int id = new BLL.Service().Add(new Model.Service { AgentUserId = 1, UserId = member, Title = "site down", Description = "please look", State = 1, ClassId = 1, AddTime = System.DateTime.Now, MastId = 0 });
        Browser a = web.Admin;
        string list = a.Get("/AdminManager/Setting/Service.aspx?stype=2&skey=m12tick&State=1");
        Assert.Contains("m12ticket", list);
        Assert.Contains("张十二", list);
        Assert.Contains("Action=DEL&id=" + id, list);
        Assert.Contains("service.aspx?Action=info&id=" + id + "\" title=\"处理服务单\"", list);
        // a second page: the pager links stay on this list
        for (int i = 0; i < 20; i++)
            new BLL.Service().Add(new Model.Service { AgentUserId = 1, UserId = member, Title = "more", Description = "", State = 1, ClassId = 1, AddTime = System.DateTime.Now, MastId = 0 });
        Assert.Contains("href='/AdminManager/Setting/Service.aspx?skey=m12tick&stype=2&State=1&first=2'", a.Get("/AdminManager/Setting/Service.aspx?stype=2&skey=m12tick&State=1"));
        Assert.DoesNotContain("m12ticket", a.Get("/AdminManager/Setting/Service.aspx?stype=2&skey=m12tick&State=3"));
        a.Post("/AdminManager/Setting/Service.aspx?Action=info&id=" + id, Fields("sContent", "restarted"));
        Assert.Contains("成功", a.Message());
        Assert.Equal(new object[] { 2, "restarted" }, new[] { web.Rows("select State from brabenix_Service where id=" + id)[0][0], web.Rows("select Description from brabenix_Service where MastId=" + id)[0][0] });
        string view = a.Get("/AdminManager/Setting/Service.aspx?Action=info&id=" + id);
        Assert.True(view.IndexOf("please look") < view.IndexOf("restarted") && view.IndexOf("please look") > 0);
        a.Get("/AdminManager/Setting/Service.aspx?Action=overservice&id=" + id);
        Assert.Equal(3, web.Rows("select State from brabenix_Service where id=" + id)[0][0]);
        a.Post("/AdminManager/Setting/Service.aspx?Action=info&id=" + id, Fields("sContent", "again"));
        Assert.Contains("已完结", a.Message());
        a.Get("/AdminManager/Setting/Service.aspx?Action=DEL&id=" + id);
        Assert.Equal(0, (int)web.Rows("select count(*) from brabenix_Service where id=" + id + " or MastId=" + id)[0][0]);
    }
}
