using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Browser;

/// <summary>Admin pages that build what the site sells: money, IDC rooms, parts and products, servers, templates, shop templates.</summary>
[Collection("web")]
public class WebAdminCatalogueTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebAdminCatalogueTests(WebFixture web)
    {
        this.web = web;
    }


    private object One(string sql)
    {
        var rows = web.Rows(sql);
        return rows.Count == 0 ? null : rows[0][0];
    }

    /// <summary>A member grade of agent 1 (as Setting/Class leaves it); returns its id.</summary>
    private int Grade()
    {
        web.Rows("select 1");
        DBUtility.DbHelperSQL.ExecuteSql("insert into brabenix_AllClass (AgentUserId, ClassType, ClassName, Orders, ParentId, Depth) values (1, -5, 'grade', 1, 0, 0)");
        return System.Convert.ToInt32(One("select max(id) from brabenix_AllClass where ClassType=-5"));
    }

    /// <summary>The one input of the form whose name matches the pattern (a price input the page names per grade).</summary>
    private static string Named(Dictionary<string, string> form, string pattern)
    {
        return Assert.Single(form.Keys, k => Regex.IsMatch(k, pattern));
    }

    /// <summary>Posts an add from the page's form, then an edit of the first of two from its edit form, then deletes the second;
    /// prices maps a pattern of a price input's name to the value typed into it. Returns the kept id.</summary>
    private int Crud(string page, string table, string nameField, string column, string act, string add, string edit, string del, string idName,
        Dictionary<string, string> extra = null, Dictionary<string, string> prices = null)
    {
        Browser b = web.Admin;
        System.Func<string, Dictionary<string, string>> typed = path =>
        {
            var f = web.Admin.Form(path);
            foreach (var e in extra ?? new Dictionary<string, string>()) f[e.Key] = e.Value;
            foreach (var p in prices ?? new Dictionary<string, string>()) f[Named(f, p.Key)] = p.Value;
            return f;
        };
        var form = typed(page + "?" + act + "=" + add);
        form[nameField] = page + "-one";
        b.Post(page + "?" + act + "=" + add, form);
        Assert.Equal(System.Net.HttpStatusCode.Redirect, b.Status);
        form[nameField] = page + "-two";
        b.Post(page + "?" + act + "=" + add, form);
        int one = System.Convert.ToInt32(One("select id from " + table + " where " + column + "='" + page + "-one'"));
        int two = System.Convert.ToInt32(One("select id from " + table + " where " + column + "='" + page + "-two'"));
        Assert.Contains(page + "-one", b.Get(page));
        form = typed(page + "?" + act + "=" + edit + "&" + idName + "=" + one);
        Assert.True(form.ContainsKey(nameField));
        form[nameField] = page + "-edited";
        b.Post(page + "?" + act + "=" + edit + "&" + idName + "=" + one, form);
        Assert.Equal(page + "-edited", One("select " + column + " from " + table + " where id=" + one));
        b.Get(page + "?" + act + "=" + del + "&" + idName + "=" + two);
        Assert.Null(One("select id from " + table + " where id=" + two));
        return one;
    }

    [Fact]
    public void FinanceChangesABalanceListsTheLogAndMakesMoneyCards()
    {
        Browser b = web.Admin;
        int uid = web.AddMember("fin1", 10);
        b.Post("/AdminManager/Finance/default.aspx", Fields("username", "fin1", "money", "5", "pay", "2", "remark", "gift"));
        Assert.Contains("数据增加余额操作成功", b.Message());
        b.Post("/AdminManager/Finance/default.aspx", Fields("username", "fin1", "money", "3", "pay", "1", "remark", "fee"));
        Assert.Equal(12m, One("select UserMoney from brabenix_Member where id=" + uid));
        Assert.Equal(2, web.Rows("select id from brabenix_MoneyLog where UserId=" + uid).Count);
        b.Post("/AdminManager/Finance/default.aspx", Fields("username", "fin1", "money", "5", "pay", "2", "remark", ""));
        Assert.Contains("请检查参数是否完整", b.Message());

        string list = b.Post("/AdminManager/Finance/List.aspx?UserName=fin1", Fields("sType", "1"));
        Assert.Contains("gift", list);
        Assert.DoesNotContain("fee", list);
        // past one page, the pager's links carry the filter encoded
        int plus = web.AddMember("fin+2", 0);
        for (int i = 0; i < 21; i++)
            new BLL.MoneyLog().Add(new Model.MoneyLog { UserId = plus, LogMoney = 1, NowMoney = i, Info = "top-up", AddTime = System.DateTime.Now, AgentUserId = 1 });
        Assert.Contains("List.aspx?UserName=fin%2b2&sType=0&", b.Get("/AdminManager/Finance/List.aspx?UserName=fin%2B2"));

        b.Post("/AdminManager/Finance/MoneyCard.aspx?action=gadd", Fields("CardMoney", "50", "CardNum", "2", "ExpireTime", "2030-01-01"));
        Assert.Contains("操作成功", b.Message());
        var cards = web.Rows("select id, CardNO from brabenix_MoneyCard where CardMoney=50");
        Assert.Equal(2, cards.Count);
        Assert.Contains((string)cards[0][1], b.Get("/AdminManager/Finance/MoneyCard.aspx?action=info&Id=" + cards[0][0]));
        Assert.Contains((string)cards[1][1], b.Get("/AdminManager/Finance/MoneyCard.aspx"));
        Assert.Equal("FLAG_TRUE:充值卡金额为50.00元", new Browser(web.Url).Get("/Common/ashx/global.ashx?action=CheckMoneyCard&MoneyKey=" + cards[0][1]));
        b.Get("/AdminManager/Finance/MoneyCard.aspx?action=del&Id=" + cards[1][0]);
        Assert.Contains("删除成功", b.Message());
        Assert.Equal(1, web.Rows("select id from brabenix_MoneyCard where CardMoney=50").Count);
    }

    [Fact]
    public void IdcRoomKeepsOnePriceRowPerGradeAcrossSaves()
    {
        int g = Grade();
        string ipMon = "^IPPrice\\D*Mon\\D*" + g + "$";
        int room = Crud("/AdminManager/IDC/Default.aspx", "brabenix_IDC_ServerHome", "HomeName", "HomeName", "action", "add", "edit", "delete", "id",
            Fields("NetType", "BGP"), Fields(ipMon, "7", "^BWPrice\\D*Mon\\D*" + g + "$", "8", "^FlowPrice\\D*Mon\\D*" + g + "$", "9"));
        string rows = "select id from brabenix_ProductPrice where PriceType=" + (int)Web.Lib.PriceType.机房 + " and PriceId=" + room + " and UserGrade=" + g;
        var before = web.Rows(rows).Cast<System.Data.DataRow>().Select(r => r[0]).ToList();
        Assert.Equal(3, before.Count);
        var form = web.Admin.Form("/AdminManager/IDC/Default.aspx?action=edit&id=" + room);
        Assert.Equal(7m, decimal.Parse(form[Named(form, ipMon)]));
        form["HomeName"] = "again";
        form[Named(form, ipMon)] = "70";
        web.Admin.Post("/AdminManager/IDC/Default.aspx?action=edit&id=" + room, form);
        Assert.Equal(before, web.Rows(rows).Cast<System.Data.DataRow>().Select(r => r[0]).ToList());
        Assert.Equal(70m, One(rows.Replace("select id", "select MonPrice") + " and ArtType=1"));
    }

    [Fact]
    public void IdcPartsSaveTheirPricePerGrade()
    {
        int g = Grade();
        var pages = new[]
        {
            new[] { "BOX", "BoxName", "Action", "Add", "Edit", "Del", "ID" },
            new[] { "CPT", "CPTName", "Action", "Add", "Edit", "Del", "ID" },
            new[] { "CPU", "CPUName", "Action", "Add", "Edit", "Delete", "id" },
            new[] { "DDR", "DDRName", "Action", "Add", "Edit", "Delete", "id" },
            new[] { "MCT", "MCTName", "action", "add", "edit", "delete", "id" },
            new[] { "SATA", "SATAName", "Action", "Add", "Edit", "Delete", "Id" },
        };
        foreach (var p in pages)
        {
            int id = Crud("/AdminManager/IDC/" + p[0] + ".aspx", "brabenix_IDC_" + p[0], p[1], p[1], p[2], p[3], p[4], p[5], p[6], null, Fields("Mon\\D*" + g + "$", "12"));
            Assert.Equal(12m, One("select MonPrice from brabenix_ProductPrice where PriceId=" + id + " and UserGrade=" + g + " and ArtType=" + (int)System.Enum.Parse(typeof(Web.Lib.ArtType), p[0] + "Price")));
        }
    }

    [Fact]
    public void IdcProductsRentColocationAndVps()
    {
        int g = Grade();
        Crud("/AdminManager/IDC/Rent.aspx", "brabenix_IDC_Rent", "RentName", "RentName", "Action", "Add", "Edit", "Delete", "Id", Fields("Box", "1", "Diy", "True"));
        Crud("/AdminManager/IDC/TTS.aspx", "brabenix_IDC_TTS", "TTSName", "TTSName", "Action", "add", "edit", "del", "Id", Fields("MCT", "1", "Memo", "m"));
        int vps = Crud("/AdminManager/IDC/VPS.aspx", "brabenix_IDC_VPS", "VPSName", "VPSName", "Action", "add", "edit", "del", "Id", Fields("system", "1"), Fields("^VPSCPUPrice\\[1\\]" + g + "$", "4"));
        Assert.Equal(4m, One("select MonPrice from brabenix_ProductPrice where PriceId=" + vps + " and UserGrade=" + g + " and ArtType=" + (int)Web.Lib.ArtType.VPSCPUPrice));
    }

    [Fact]
    public void ServerAddedOnThePageReachesCore()
    {
        int g = Grade();
        var form = Fields("ServerIp", "127.0.0.1", "ServerPort", web.Core.Port.ToString(), "ServerPass", CoreFixture.Password, "ServerState", "启用", "BindIp", "127.0.0.1",
            "Extension[]", ".php", "ExtensionScriptProcessor[]", "php-cgi", "tfVerbs[]", "GET,POST");
        int id = Crud("/AdminManager/Servers/Default.aspx", "brabenix_Servers", "ServerName", "ServerName", "Action", "Add", "Edit", "Delete", "Id", form, Fields("^HostSpacePrice\\D*Mon\\D*" + g + "$", "3"));
        // saved again as its edit form shows it: the passwords stay
        web.Admin.Post("/AdminManager/Servers/Default.aspx?Action=Edit&Id=" + id, web.Admin.Form("/AdminManager/Servers/Default.aspx?Action=Edit&Id=" + id));
        Assert.Equal(CoreFixture.Password, CommonLib.Helper.DecryptDES((string)One("select ServerPass from brabenix_Servers where id=" + id)));
        Assert.Equal("php-cgi", One("select ScriptProcessor from brabenix_ScriptMaps where ServerId=" + id + " and Extension='.php'"));
        Assert.Equal(3m, One("select MonPrice from brabenix_ProductPrice where PriceId=" + id + " and UserGrade=" + g + " and ArtType=" + (int)Web.Lib.ArtType.HostSpacePrice));
        form.Remove("Extension[]");
        web.Admin.Post("/AdminManager/Servers/Default.aspx?Action=Add", form);
        Assert.Contains("未选任何脚本映射", web.Admin.Message());
    }

    [Fact]
    public void ProductTemplatesAddEditDeleteAndHostPlansAskForAnAppPoolFirst()
    {
        web.Admin.Get("/AdminManager/Servers/HostTemp.aspx");
        Assert.Contains("请先 添加应用服务器模板", web.Admin.Message());
        Crud("/AdminManager/Servers/MailTemp.aspx", "brabenix_MailTemp", "ModelName", "ModelName", "Action", "Add", "Edit", "Del", "Id");
        Crud("/AdminManager/Servers/MySqlTemp.aspx", "brabenix_MySqlTemp", "ModelName", "ModelName", "Action", "Add", "Edit", "Del", "Id");
        Crud("/AdminManager/Setting/SqlTemp.aspx", "brabenix_SqlTemp", "hint1", "ModelName", "Action", "Add", "Edit", "DEL", "id");
        Crud("/AdminManager/Servers/DefaultExTemp.aspx", "brabenix_DefaultExTemp", "ExName", "ExName", "action", "add", "show", "del", "id");
        Crud("/AdminManager/Servers/AppPoolTemp.aspx", "brabenix_AppPoolTemp", "ModelName", "ModelName", "action", "add", "edit", "del", "id");
        Crud("/AdminManager/Servers/HostTemp.aspx", "brabenix_HostTemp", "ModelName", "ModelName", "action", "add", "show", "del", "id", Fields("Space", "100", "DefaultExTempId", ""));
    }

    [Fact]
    public void ShopTemplateStoresProductAndUserAttributes()
    {
        int id = Crud("/AdminManager/Shop/Default.aspx", "brabenix_ShopTemp", "ModelName", "TempName", "Action", "add", "edit", "del", "id",
            Fields("Proname", "colour", "Provalue", "red", "Acctype", "qq", "Accvalue", "", "AccTypename", "", "GivesID", "False"));
        Assert.Contains("colour", (string)One("select Attr from brabenix_ShopTemp where id=" + id));
        Assert.Contains("value=\"red\"", web.Admin.Get("/AdminManager/Shop/Default.aspx?Action=edit&id=" + id));
    }

    [Fact]
    public void ProductPageAsksForAColumnListsShowsItsPricesAndDeletes()
    {
        Browser b = web.Admin;
        int g = Grade();
        b.PostFile("/AdminManager/Product/Default.aspx?Action=Add&clsType=1", Fields("sys_productname", "p1", "ClassId", ""), "FacePic", "", new byte[0]);
        Assert.Contains("您必须选择一个正确的栏目", b.Message());
        web.Rows("select 1");
        DBUtility.DbHelperSQL.ExecuteSql("insert into brabenix_Product (ProductName, ClassType, FacePic, PlaceIds) values ('catalogued', 1, '', ',')");
        int id = System.Convert.ToInt32(One("select id from brabenix_Product where ProductName='catalogued'"));
        DBUtility.DbHelperSQL.ExecuteSql("insert into brabenix_ProductPrice (AgentUserId, ArtType, PriceType, PriceId, UserGrade, PlaceId, MonPrice) values (1, "
            + (int)Web.Lib.ArtType.ProductPrice + ", " + (int)Web.Lib.PriceType.产品 + ", " + id + ", " + g + ", 0, 5)");
        var form = web.Admin.Form("/AdminManager/Product/Default.aspx?Action=Edit&clsType=1&Id=" + id);
        Assert.Equal(5m, decimal.Parse(form[Named(form, "^MonPrice_" + g + "_$")]));
        Assert.Contains("catalogued", b.Get("/AdminManager/Product/Default.aspx?clsType=1"));
        b.Get("/AdminManager/Product/Default.aspx?Action=del&clsType=1&Id=" + id);
        Assert.Contains("删除产品信息成功", b.Message());
        Assert.Null(One("select id from brabenix_Product where id=" + id));
    }

    [Fact]
    public void OtherAgentsCannotChangeBaseRecords()
    {
        Browser agent = web.AgentAdmin(2);
        web.Admin.Post("/AdminManager/IDC/BOX.aspx?Action=Add", Fields("BoxName", "ownerbox"));
        agent.Post("/AdminManager/IDC/BOX.aspx?Action=Add", Fields("BoxName", "agentbox"));
        Assert.Null(One("select id from brabenix_IDC_Box where BoxName='agentbox'"));
        string list = agent.Get("/AdminManager/IDC/BOX.aspx");
        Assert.Contains("ownerbox", list);
        Assert.DoesNotContain("Action=Del", list);
    }
}
