using System;
using System.Text.RegularExpressions;
using Xunit;
using static Browser;

/// <summary>Front-end content pages: articles, downloads, success cases, product search.
/// Classes are made on the admin's class page; articles, downloads and success cases are rows as the admin's saves
/// store them (those saves read their class through hidden strings).</summary>
[Collection("web")]
public class WebContentTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebContentTests(WebFixture web)
    {
        this.web = web;
        web.Licence();
        DBUtility.DbHelperSQL.connectionString = web.ConnectionString;
    }

    /// <summary>A class of the given type made on /AdminManager/Setting/Class.aspx; returns its id.</summary>
    private int AddClass(string name, CommonLib.Enums.ClassType type)
    {
        web.Admin.Post("/AdminManager/Setting/Class.aspx?Action=NewReParentId&ClassType=" + (int)type, Fields("ClassName", name, "ParentId", "0", "Info", "", "LinkUrl", "", "Target", "0"));
        return (int)web.Rows("select id from brabenix_AllClass where ClassName='" + name + "'")[0][0];
    }

    private static int Count(string body, string text)
    {
        return Regex.Matches(body, Regex.Escape(text)).Count;
    }

    [Fact]
    public void ArticlesAreListedSearchedPagedAndReadCounted()
    {
        int news = AddClass("News16", CommonLib.Enums.ClassType.文章);
        Func<string, string, int> add = (title, sname) => new BLL.Article().Add(new Model.Article { ClassId = news, Title = title, SName = sname, ArtContent = "body of " + title, AgentUserId = 1, AddTime = DateTime.Now });
        int first = add("hosting news one", "first16");
        add("hosting news two", "");
        add("mail notice", "");
        Browser b = new Browser(web.Url);

        string list = b.Get("/Article/default.aspx?Id=" + news);
        Assert.Contains("News16", list);
        Assert.Equal(3, Count(list, "/Article/show.aspx?Id="));
        list = b.Get("/Article/default.aspx?Id=" + news + "&Keyword=hosting");
        Assert.Contains("hosting news two", list);
        Assert.DoesNotContain("mail notice", list);
        list = b.Get("/Article/default.aspx?Id=" + news + "&PageSize=1&page=2");
        Assert.Equal(1, Count(list, "/Article/show.aspx?Id="));
        Assert.Contains("hosting news two", list);

        Assert.Contains("body of hosting news one", b.Get("/Article/show.aspx?Id=" + first));
        Assert.Contains("body of hosting news one", b.Get("/Article/show.aspx?Id=first16"));
        Assert.Equal(2, web.Rows("select ReadCount from brabenix_Article where id=" + first)[0][0]);
        b.Get("/Article/show.aspx?Id=99999");
        Assert.Contains("参数错误", b.Message());
    }

    [Fact]
    public void DownloadsAreListedByClassAndShownWithTheirCount()
    {
        int tools = AddClass("Tools16", CommonLib.Enums.ClassType.下载);
        int other = AddClass("Other16", CommonLib.Enums.ClassType.下载);
        int id = new BLL.Download().Add(new Model.Download { ClassId = tools, DownloadName = "ftp client", FileUrl = "/uploadfiles/ftp.zip", DownInfo = "an ftp client", AgentUserId = 1, AddTime = DateTime.Now });
        new BLL.Download().Add(new Model.Download { ClassId = other, DownloadName = "mail client", FileUrl = "/uploadfiles/mail.zip", AgentUserId = 1, AddTime = DateTime.Now });
        Browser b = new Browser(web.Url);

        string list = b.Get("/Download/default.aspx?id=" + tools);
        Assert.Contains("ftp client", list);
        Assert.DoesNotContain("mail client", list);
        Assert.Contains("Other16", list);
        Assert.Contains("mail client", b.Get("/Download/default.aspx"));

        string show = b.Get("/Download/show.aspx?id=" + id);
        Assert.Contains("an ftp client", show);
        Assert.Contains("/uploadfiles/ftp.zip", show);
        Assert.Equal(1, web.Rows("select DownNum from brabenix_Download where id=" + id)[0][0]);
    }

    [Fact]
    public void SuccessCasesAreListedByClassAndShown()
    {
        int cases = AddClass("Cases16", CommonLib.Enums.ClassType.成功案例);
        int id = new BLL.Success().Add(new Model.Success { ClassId = cases, SiteName = "shop site", SiteUrl = "http://shop.example.com", PicUrl = "/uploadfiles/shop.gif", Info = "a shop on our hosting", AgentUserId = 1 });
        new BLL.Success().Add(new Model.Success { ClassId = cases, SiteName = "blog site", SiteUrl = "http://blog.example.com", AgentUserId = 2 });
        Browser b = new Browser(web.Url);

        string list = b.Get("/success/default.aspx?id=" + cases);
        Assert.Contains("shop site", list);
        Assert.DoesNotContain("blog site", list);
        string show = b.Get("/success/show.aspx?id=" + id);
        Assert.Contains("a shop on our hosting", show);
        Assert.Contains("Cases16", show);
        b.Get("/success/show.aspx?id=99999");
        Assert.Contains("参数错误", b.Message());
    }

    [Fact]
    public void ProductSearchFindsProductsByName()
    {
        new BLL.Product().Add(new Model.Product { ProductName = "Linux hosting 16", ProductInfo = "1G space", ClassType = 1, ClassId = 1, ProductSN = "PI16a" });
        new BLL.Product().Add(new Model.Product { ProductName = "MySQL 16", ClassType = 5, ClassId = 1, ProductSN = "PI16b" });
        Browser b = new Browser(web.Url);
        string list = b.Get("/Product/list.aspx?key=hosting");
        Assert.Contains("Linux hosting 16 1G space", list);
        Assert.DoesNotContain("MySQL 16", list);
        Assert.Contains("MySQL 16", b.Get("/Product/list.aspx"));
    }
}
