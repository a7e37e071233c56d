using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;
using DBUtility;
using Xunit;

/// <summary>CommAPI handlers (001's signed calls), OpenAPI domain handlers (partners) and the registrar clients through the registrar stand-in.</summary>
[Collection("web")]
public class WebDomainApiTests : IClassFixture<WebFixture>
{
    private static Registrar.RegistrarServer registrar;
    private readonly WebFixture web;

    public WebDomainApiTests(WebFixture web)
    {
        this.web = web;
        lock (typeof(WebDomainApiTests))
        {
            if (registrar == null || registrar.Port != web.RegistrarPort)
            {
                registrar = new Registrar.RegistrarServer(web.RegistrarPort, Path.Combine(web.Dir, "registrar.txt"));
                registrar.Start();
                DbHelperSQL.connectionString = web.ConnectionString;
                // the site's mail settings as the admin's Setting page saves them (order notices go to the SMTP stand-in)
                DbHelperSQL.ExecuteSql("update brabenix_Setting set OpenMail=1, SmtpServer='127.0.0.1', SmtpSender='site@example.com', SmtpUserName='site@example.com', SmtpPass='" + CommonLib.Helper.EncryptDES("smtppass") + "', AdminMail='admin@example.com'");
                new BLL.APISetting().Add(new Model.APISetting { APIType = 5, UseType = 2, AgentUserId = 1, APIUser = "zgsjuser", APIPassWord = CommonLib.Helper.EncryptDES("zgsjpass"), UseThis = true });
                new BLL.APISetting().Add(new Model.APISetting { APIType = 4, UseType = 2, AgentUserId = 1, APIUser = "qzuser", APIPassWord = CommonLib.Helper.EncryptDES("qzpass"), UseThis = true, DefaultAPI = true });
            }
        }
    }

    private static JObject Json(string body)
    {
        try { return JObject.Parse(body); } catch (Newtonsoft.Json.JsonException) { throw new System.Exception(Regex.Match(body, "class=\"exceptionMessage\">[\\s\\S]{0,1000}").Value + Regex.Match(body, "at Web[\\s\\S]{0,800}").Value + body.Substring(0, System.Math.Min(body.Length, 300))); }
    }

    /// <summary>GET as 001 QzTaskPlanService calls the CommAPI: query signed with FastLib.GetSign.</summary>
    private string CommApi(string path, NameValueCollection pars, string sign = null)
    {
        pars.Add("sign", sign ?? QzTaskPlanService.Helper.FastLib.GetSign(pars));
        return new Browser(web.Url).Get(path + "?" + CommonLib.Helper.NameValueCollectionToString(pars));
    }

    /// <summary>GET as a partner calls the OpenAPI: every field signed with the partner's AppKey.</summary>
    private string OpenApi(string path, int member, string appKey, NameValueCollection pars)
    {
        pars.Add("cid", "P" + member);
        var hmac = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.UTF8.GetBytes(appKey));
        var list = new List<string>();
        foreach (string k in pars) list.Add(k + pars[k]);
        list.Sort();
        pars.Add("sign", System.BitConverter.ToString(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(string.Concat(list)))).Replace("-", ""));
        return new Browser(web.Url).Get(path + "?" + CommonLib.Helper.NameValueCollectionToString(pars));
    }

    /// <summary>A domain order as registering leaves it: DomainUser, Order of the member, and the registrar's record.</summary>
    private int DomainOrder(int member, string name, string root, int apiType)
    {
        int du = new BLL.DomainUser().Add(new Model.DomainUser { Domain = name, DomainRoot = root, APIType = apiType, BuyTime = 1, PassWord = CommonLib.Helper.EncryptDES("first1"), AddDate = System.DateTime.Now, RegDate = System.DateTime.Now });
        int order = new BLL.Order().Add(new Model.Order { SN = "S" + du, OrderName = name + root, ClassType = (int)CommonLib.Enums.ClassType.Domain, UserId = member, AgentUserId = 1, ControlId = du, BuyDate = System.DateTime.Now, EndDate = System.DateTime.Now.AddYears(1) });
        if (apiType == 5) new WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/zgsj/raapi?command=Purchase&NumYears=1&ownerpass=first1&sld=" + name + root);
        else new WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/qzsys/partner/domains/create?years=1&domainname=" + name + "&extension=" + root);
        return order;
    }

    [Fact]
    public void CommApiHandlersAnswerSignedCallsAndRefuseAWrongSign()
    {
        int server = web.AddServer("commapi");
        int host = new BLL.HostUser().Add(new Model.HostUser { HostName = "cahost", FtpUser = "cahost", UserPath = Path.Combine(web.Dir, "cahost"), ServerId = server, Space = 100 });
        Directory.CreateDirectory(Path.Combine(web.Dir, "cahost"));

        JObject bad = Json(CommApi("/CommAPI/SYS/Host.ashx", new NameValueCollection { { "Action", "getSpace" }, { "HostName", "cahost" } }, "0000"));
        Assert.False((bool)bad["ReturnState"]);
        foreach (var call in new[] {
            new NameValueCollection { { "Action", "getSpace" }, { "HostName", "cahost" }, { "Pass", "x" } },
            new NameValueCollection { { "Action", "stopHost" }, { "HostName", "cahost" }, { "stopType", "1" } },
            new NameValueCollection { { "Action", "setWwwRoot" }, { "Id", host.ToString() }, { "stopType", "0" } } })
        {
            JObject r = Json(CommApi("/CommAPI/SYS/Host.ashx", call));
            Assert.NotNull(r["ReturnState"]);
        }
        // unknown action: refused
        Assert.False((bool)Json(CommApi("/CommAPI/SYS/Host.ashx", new NameValueCollection { { "Action", "nothing" } }))["ReturnState"]);

        // order.ashx deletes the order and its domain record
        int member = web.AddMember("commapiorder", 0);
        int order = DomainOrder(member, "caorder", ".com", 5);
        Assert.True((bool)Json(CommApi("/CommAPI/SYS/order.ashx", new NameValueCollection { { "Action", "DelOrder" }, { "Id", order.ToString() } }))["ReturnState"]);
        Assert.Equal(0, web.Rows("select count(*) from brabenix_Order where id=" + order)[0][0]);
        Assert.Equal(0, web.Rows("select count(*) from brabenix_DomainUser where Domain='caorder'")[0][0]);

        // vendor message feed answers empty; menu cookie set then read back
        Assert.Equal("", new Browser(web.Url).Get("/CommAPI/SYS/softmsg.ashx"));
        Browser b = new Browser(web.Url);
        b.Post("/CommAPI/SYS/ManagerMenuCookie.ashx?Action=set", new Dictionary<string, string> { { "postMenuarr", "1,2,3" } });
        Assert.Contains("1,2,3", b.Get("/CommAPI/SYS/ManagerMenuCookie.ashx?Action=get"));
    }

    private static object MariaDb(string sql)
    {
        using (var c = new MySql.Data.MySqlClient.MySqlConnection("server=127.0.0.1;Port=3306;UID=idcadmin;password=idcadmin;pooling=false"))
        {
            c.Open();
            return new MySql.Data.MySqlClient.MySqlCommand(sql, c).ExecuteScalar();
        }
    }

    [Fact]
    public void CommApiMailAndMySQLActionsReachCore()
    {
        int server = web.AddServer("commapidb");
        string db = "cadb" + System.DateTime.Now.Ticks % 1000000, user = "u" + db;
        // a MySQL database and user as the MySQL order makes them through Core, on MariaDB; Core measures the database folder under the data path
        DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MySQLDataPath='" + MariaDb("select @@datadir") + "' where id=" + server);
        Assert.True(web.Core.Send(CommonLib.Enums.ActionClass.MySQL, CommonLib.Enums.ActionMySQL.CreateDB, db, "idcadmin", "idcadmin", "3306", "pass1", user).ReturnState);
        try
        {
            new BLL.MySQLUser().Add(new Model.MySQLUser { LoginName = user, DBName = db, LoginPass = CommonLib.Helper.EncryptDES("pass1"), ServerId = server });
            Assert.False((bool)Json(CommApi("/CommAPI/SYS/mysql.ashx", new NameValueCollection { { "Action", "getUsedSpace" }, { "DbName", db } }, "0000"))["ReturnState"]);
            JObject size = Json(CommApi("/CommAPI/SYS/mysql.ashx", new NameValueCollection { { "Action", "getUsedSpace" }, { "DbName", db } }));
            Assert.True((bool)size["ReturnState"], size.ToString());
            Assert.True((decimal)size["BackInfo"] >= 0);
            // delete access, then set it again: the user's rights on the database at MariaDB
            string grants = "select count(*) from information_schema.SCHEMA_PRIVILEGES where TABLE_SCHEMA='" + db + "' and PRIVILEGE_TYPE='SELECT' and GRANTEE='''" + user + "''@''localhost'''";
            Assert.True((bool)Json(CommApi("/CommAPI/SYS/mysql.ashx", new NameValueCollection { { "Action", "delaccess" }, { "UserName", user } }))["ReturnState"]);
            Assert.Equal(0L, System.Convert.ToInt64(MariaDb(grants)));
            Assert.True((bool)Json(CommApi("/CommAPI/SYS/mysql.ashx", new NameValueCollection { { "Action", "setACL" }, { "UserName", user } }))["ReturnState"]);
            Assert.Equal(1L, System.Convert.ToInt64(MariaDb(grants)));
        }
        finally
        {
            MariaDb("drop database if exists `" + db + "`; drop user if exists '" + user + "'@'localhost'");
        }

        // a mail domain as the mail order makes it, on a mail server whose API key is the host's password; its end date is changed
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/", store = Path.Combine(web.Dir, "camail.json");
        var mail = new MailServer.MailApiServer(url, CoreFixture.Password, store);
        mail.Start();
        try
        {
            DbHelperSQL.ExecuteSql("update brabenix_Servers set Server_MailUrl='" + url + "' where id=" + server);
            Assert.True(web.Core.Send(CommonLib.Enums.ActionClass.Mail, CommonLib.Enums.ActionMail.AddDomain, url, web.Dir, CoreFixture.Password, "camail.test", "5", "admin@camail.test", "adminpass", "100", "2030-01-01").ReturnState);
            int id = new BLL.MailUser().Add(new Model.MailUser { Domain = "camail.test", PassWord = CommonLib.Helper.EncryptDES("adminpass"), ServerId = server, Num = 5, Size = 100 });
            JObject end = Json(CommApi("/CommAPI/SYS/mail.ashx", new NameValueCollection { { "Action", "changeEndTime" }, { "Id", id.ToString() }, { "EndTime", "2031-05-06" } }));
            Assert.True((bool)end["ReturnState"], end.ToString());
            Assert.Contains("2031-05-06", File.ReadAllText(store));
            Assert.Equal("time err", (string)Json(CommApi("/CommAPI/SYS/mail.ashx", new NameValueCollection { { "Action", "changeEndTime" }, { "Id", id.ToString() } }))["BackInfo"]);
        }
        finally
        {
            mail.Stop();
        }
    }

    [Fact]
    public void OpenApiDomainHandlersWorkForASignedPartnerAndRefuseBadCalls()
    {
        int member = web.AddMember("partner1", 500);
        new BLL.AgentUserAPI().Add(new Model.AgentUserAPI { MemberId = member, AppKey = CommonLib.Helper.EncryptDES("partnerkey"), IpList = "" });
        int order = DomainOrder(member, "openapi1", ".com", 5);
        DomainOrder(member, "openapi2", ".net", 4);

        // refusals: wrong sign, missing cid
        Assert.Equal("签名错误", (string)Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "wrongkey", new NameValueCollection { { "DomainName", "openapi1" }, { "DomainExten", ".com" } }))["BackInfo"]);
        Assert.Equal("合作者Id不能为空", (string)Json(new Browser(web.Url).Get("/OpenAPI/Domain/GetProductKey.ashx?sign=x"))["BackInfo"]);

        // product key of each client family
        JObject key = Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "partnerkey", new NameValueCollection { { "DomainName", "openapi1" }, { "DomainExten", ".com" } }));
        Assert.True((bool)key["ReturnState"], key.ToString());
        Assert.Equal("first1", (string)key["BackInfo"][0]);
        JObject key2 = Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "partnerkey", new NameValueCollection { { "DomainName", "openapi2" }, { "DomainExten", ".net" } }));
        Assert.True((bool)key2["ReturnState"], key2.ToString());
        Assert.Equal(registrar.Domains["openapi2.net"][0], (string)key2["BackInfo"][0]);

        // change the key at the registrar
        JObject ch = Json(OpenApi("/OpenAPI/Domain/ChangeProductKey.ashx", member, "partnerkey", new NameValueCollection { { "tlddom", "openapi1" }, { "odomain", ".com" }, { "ProductKey", "second2" } }));
        Assert.True((bool)ch["ReturnState"], ch.ToString());
        Assert.Equal("second2", registrar.Domains["openapi1.com"][0]);

        // manage link
        JObject man = Json(OpenApi("/OpenAPI/Domain/GetManager.ashx", member, "partnerkey", new NameValueCollection { { "DomainName", "openapi1" }, { "DomainExten", ".com" } }));
        Assert.Contains("/manage?domain=openapi1.com", (string)man["BackInfo"]["openurl"]);

        // check: taken, free
        JObject chk = Json(OpenApi("/OpenAPI/Domain/Check.ashx", member, "partnerkey", new NameValueCollection { { "DomainName", "openapi1" }, { "DomainExten", ".com,.org" } }));
        Assert.Equal(new[] { "N", "Y" }, new[] { (string)chk["BackInfo"][0]["Free"], (string)chk["BackInfo"][1]["Free"] });

        // a domain of another member is not found
        Assert.False((bool)Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "partnerkey", new NameValueCollection { { "DomainName", "nosuch" }, { "DomainExten", ".com" } }))["ReturnState"]);
    }

    /// <summary>The other registrar clients, each in its own reply format (west, netcn, w22cn, x4y, yunhosting, sundns), through the site.</summary>
    [Theory]
    [InlineData(7)]
    [InlineData(2)]
    [InlineData(6)]
    [InlineData(11)]
    [InlineData(9)]
    [InlineData(8)]
    public void RegistrarClientRegistersKeysRenewsAndRefusesAtTheStandIn(int apiType)
    {
        web.Licence();
        string name = "client" + apiType, d = name + ".com";
        int member = web.AddMember("registrant" + apiType, 500);
        new BLL.APISetting().Add(new Model.APISetting { APIType = apiType, UseType = 2, AgentUserId = 1, APIUser = "user" + apiType, APIPassWord = CommonLib.Helper.EncryptDES("pass" + apiType), UseThis = true });
        new BLL.AgentUserAPI().Add(new Model.AgentUserAPI { MemberId = member, AppKey = CommonLib.Helper.EncryptDES("key" + apiType), IpList = "" });
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = apiType, Price = 20, UpdatePrice = 15, UserGrade = 0, DomainRoot = ".com", AgentUserId = 1, DomainType = (int)CommonLib.Enums.DomainType.国际域名 });
        Browser b = new Browser(web.Url);
        b.MemberCookie("registrant" + apiType);
        var form = new Dictionary<string, string> { { "Time", "1" }, { "Domain", name }, { "DomainRoot", ".com" }, { "APIType", apiType.ToString() },
            { "uname1", "单位" }, { "uname2", "Unit Co" }, { "rname1", "张三" }, { "rname2", "Zhang San" }, { "uaddr1", "1 Road" }, { "uaddr2", "一路" }, { "uemail", "z@example.com" },
            { "CTCode", "110000" }, { "ust", "CN" }, { "uzip", "100000" }, { "utelc", "86" }, { "uteln", "123456" }, { "ufaxc", "86" }, { "ufaxn", "123456" }, { "isTheSame", "True" } };
        b.Post("/Domain/reg.aspx?dom=" + d, form);
        string msg = b.Message();
        Assert.True(msg.Contains("域名订单生成成功"), msg + web.Rows("select APIBackStr from brabenix_DomainUser where Domain='" + name + "'")[0][0]);
        Assert.True(registrar.Domains.ContainsKey(d));
        b.Continue();

        var dom = new NameValueCollection { { "DomainName", name }, { "DomainExten", ".com" } };
        JObject key = Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "key" + apiType, new NameValueCollection(dom)));
        Assert.True((bool)key["ReturnState"], key.ToString());
        Assert.Equal(registrar.Domains[d][0], (string)key["BackInfo"][0]);
        JObject ch = Json(OpenApi("/OpenAPI/Domain/ChangeProductKey.ashx", member, "key" + apiType, new NameValueCollection { { "tlddom", name }, { "odomain", ".com" }, { "ProductKey", "newkey" + apiType } }));
        Assert.True((bool)ch["ReturnState"], ch.ToString());
        Assert.Equal("newkey" + apiType, registrar.Domains[d][0]);
        Assert.True((bool)Json(OpenApi("/OpenAPI/Domain/GetManager.ashx", member, "key" + apiType, new NameValueCollection(dom)))["ReturnState"]);
        string expiry = registrar.Domains[d][1];
        dom.Add("DomainYear", "2");
        JObject renew = Json(OpenApi("/OpenAPI/Domain/DomainRenew.ashx", member, "key" + apiType, dom));
        Assert.True((bool)renew["ReturnState"], renew.ToString());
        Assert.Equal(System.DateTime.Parse(expiry).AddYears(2).ToString("yyyy-MM-dd"), registrar.Domains[d][1]);

        // refused: a domain the registrar holds already (its reply kept), and the key of a domain it never registered
        new WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/zgsj/raapi?command=Purchase&NumYears=1&sld=taken" + apiType + ".com");
        form["Domain"] = "taken" + apiType;
        b.Post("/Domain/reg.aspx?dom=taken" + apiType + ".com", form);
        Assert.Contains("域名注册失败", b.Message());
        Assert.Contains("domain not available", (string)web.Rows("select APIBackStr from brabenix_DomainUser where Domain='taken" + apiType + "'")[0][0]);
        int du = new BLL.DomainUser().Add(new Model.DomainUser { Domain = "never" + apiType, DomainRoot = ".com", APIType = apiType, BuyTime = 1, AddDate = System.DateTime.Now, RegDate = System.DateTime.Now });
        new BLL.Order().Add(new Model.Order { SN = "N" + du, OrderName = "never" + apiType + ".com", ClassType = (int)CommonLib.Enums.ClassType.Domain, UserId = member, AgentUserId = 1, ControlId = du, BuyDate = System.DateTime.Now, EndDate = System.DateTime.Now.AddYears(1) });
        Assert.False((bool)Json(OpenApi("/OpenAPI/Domain/GetProductKey.ashx", member, "key" + apiType, new NameValueCollection { { "DomainName", "never" + apiType }, { "DomainExten", ".com" } }))["ReturnState"]);
    }

    [Fact]
    public void OpenApiRegisterChargesTheBalanceAndRenewExtends()
    {
        int member = web.AddMember("partner2", 100);
        new BLL.AgentUserAPI().Add(new Model.AgentUserAPI { MemberId = member, AppKey = CommonLib.Helper.EncryptDES("key2"), IpList = "" });
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = 4, Price = 30, UpdatePrice = 20, UserGrade = 0, DomainRoot = ".com", AgentUserId = 1, DomainType = (int)CommonLib.Enums.DomainType.实名 });
        var reg = new NameValueCollection { { "Domain", "openreg" }, { "DomainRoot", ".com" }, { "BuyTime", "1" }, { "uname1", "单位" }, { "uname2", "Unit Co" }, { "rname1", "张三" }, { "rname2", "Zhang San" },
            { "uaddr1", "1 Road" }, { "uaddr2", "一路" }, { "uemail", "z@example.com" }, { "location", "bj" }, { "uname3", "danwei" }, { "uname4", "DW" }, { "ufaxn", "123456" }, { "uteln", "123456" },
            { "CTCode", "110000" }, { "AppState", "yes" }, { "ust", "CN" }, { "uzip", "100000" } };
        JObject r = Json(OpenApi("/OpenAPI/Domain/Register.ashx", member, "key2", new NameValueCollection(reg)));
        Assert.True((bool)r["ReturnState"], r.ToString());
        Assert.True(registrar.Domains.ContainsKey("openreg.com"));
        Assert.Equal(70m, (decimal)web.Rows("select UserMoney from brabenix_Member where id=" + member)[0][0]);
        // the same domain again, and a register with a missing field: refused
        Assert.Equal("订单已经存在", (string)Json(OpenApi("/OpenAPI/Domain/Register.ashx", member, "key2", new NameValueCollection(reg)))["BackInfo"]);
        reg.Remove("uemail");
        reg["Domain"] = "openreg2";
        Assert.Equal("注册人email地址不能为空", (string)Json(OpenApi("/OpenAPI/Domain/Register.ashx", member, "key2", reg))["BackInfo"]);

        string expiry = registrar.Domains["openreg.com"][1];
        JObject renew = Json(OpenApi("/OpenAPI/Domain/DomainRenew.ashx", member, "key2", new NameValueCollection { { "DomainName", "openreg" }, { "DomainExten", ".com" }, { "DomainYear", "2" } }));
        Assert.True((bool)renew["ReturnState"], renew.ToString());
        Assert.Equal(System.DateTime.Parse(expiry).AddYears(2).ToString("yyyy-MM-dd"), registrar.Domains["openreg.com"][1]);
        Assert.Equal(30m, (decimal)web.Rows("select UserMoney from brabenix_Member where id=" + member)[0][0]);
    }

    [Fact]
    public void MemberFetchesTheDomainKeyAndChangesThePassword()
    {
        web.Licence();
        int member = web.AddMember("domowner", 0);
        int zg = DomainOrder(member, "userkey1", ".com", 5), qz = DomainOrder(member, "userkey2", ".net", 4);
        int other = DomainOrder(web.AddMember("domother", 0), "userkey3", ".com", 5);
        Browser b = new Browser(web.Url);
        b.MemberCookie("domowner");

        // the key from each registrar is fetched and stored
        foreach (int order in new[] { zg, qz })
        {
            b.Get("/User/update.aspx?action=" + order);
            Assert.Contains("升级成功", b.Message());
        }
        Assert.Equal(registrar.Domains["userkey2.net"][0], CommonLib.Helper.DecryptDES((string)web.Rows("select PassWord from brabenix_DomainUser where Domain='userkey2'")[0][0]));
        // another member's order is not found
        b.Get("/User/update.aspx?action=" + other);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, b.Status);

        // change the domain password at the registrar
        b.Post("/User/changepwd.aspx?orderid=" + zg, new Dictionary<string, string> { { "newpass", "newpw77" }, { "renewpass", "newpw77" } });
        Assert.Contains("操作成功", b.Message());
        Assert.Equal("newpw77", registrar.Domains["userkey1.com"][0]);
        b.Post("/User/changepwd.aspx?orderid=" + zg, new Dictionary<string, string> { { "newpass", "a1" }, { "renewpass", "b2" } });
        Assert.Contains("两次密码不一致", b.Message());
        Assert.Contains("userkey1.com", b.Get("/User/changepwd.aspx?orderid=" + zg));
    }

    [Fact]
    public void MemberRegistersDomainsPaidFromTheBalance()
    {
        web.Licence();
        int member = web.AddMember("domreg", 200);
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = 5, Price = 25, UpdatePrice = 20, UserGrade = 0, DomainRoot = ".com", AgentUserId = 1, DomainType = (int)CommonLib.Enums.DomainType.国际域名 });
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = 4, Price = 35, UpdatePrice = 20, UserGrade = 0, DomainRoot = ".net", AgentUserId = 1, DomainType = (int)CommonLib.Enums.DomainType.国际域名 });
        Browser b = new Browser(web.Url);
        b.MemberCookie("domreg");
        foreach (var d in new[] { new[] { "webreg1", ".com", "5" }, new[] { "webreg2", ".net", "4" } })
        {
            b.Post("/Domain/reg.aspx?dom=" + d[0] + d[1], new Dictionary<string, string> { { "Time", "1" }, { "Domain", d[0] }, { "DomainRoot", d[1] }, { "APIType", d[2] },
                { "uname1", "单位" }, { "uname2", "Unit Co" }, { "rname1", "张三" }, { "rname2", "Zhang San" }, { "uaddr1", "1 Road" }, { "uaddr2", "一路" }, { "uemail", "z@example.com" },
                { "CTCode", "110000" }, { "ust", "CN" }, { "uzip", "100000" }, { "utelc", "86" }, { "uteln", "123456" }, { "ufaxc", "86" }, { "ufaxn", "123456" }, { "isTheSame", "True" } });
            string msg = b.Message();
            Assert.True(msg.Contains("域名订单生成成功"), msg.Replace("\n", " "));
            Assert.True(registrar.Domains.ContainsKey(d[0] + d[1]));
        }
        Assert.Contains(web.Mails("domreg@example.com"), m => m.Contains("domreg@example.com"));
        Assert.Equal(2, web.Rows("select count(*) from brabenix_Order where ClassType=" + (int)CommonLib.Enums.ClassType.Domain + " and UserId=" + member)[0][0]);
        // a domain the registrar already holds: each client reads its registrar's refusal and keeps the reply
        new WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/zgsj/raapi?command=Purchase&NumYears=1&sld=taken1.com");
        new WebClient().DownloadString("http://127.0.0.1:" + registrar.Port + "/qzsys/partner/domains/create?years=1&domainname=taken2&extension=.net");
        foreach (var d in new[] { new[] { "taken1", ".com", "5" }, new[] { "taken2", ".net", "4" } })
        {
            b.Post("/Domain/reg.aspx?dom=" + d[0] + d[1], new Dictionary<string, string> { { "Time", "1" }, { "Domain", d[0] }, { "DomainRoot", d[1] }, { "APIType", d[2] },
                { "uname1", "单位" }, { "uname2", "Unit Co" }, { "rname1", "张三" }, { "rname2", "Zhang San" }, { "uaddr1", "1 Road" }, { "uaddr2", "一路" }, { "uemail", "z@example.com" },
                { "CTCode", "110000" }, { "ust", "CN" }, { "uzip", "100000" }, { "utelc", "86" }, { "uteln", "123456" }, { "ufaxc", "86" }, { "ufaxn", "123456" }, { "isTheSame", "True" } });
            Assert.Contains("域名注册失败", b.Message());
            Assert.Contains("domain not available", (string)web.Rows("select APIBackStr from brabenix_DomainUser where Domain='" + d[0] + "'")[0][0]);
        }
        // a malformed domain is refused before any charge
        b.Post("/Domain/reg.aspx?dom=bad_name.com", new Dictionary<string, string> { { "Domain", "bad_name" }, { "DomainRoot", ".com" } });
        Assert.Contains("域名格式不正确", b.Message());
        // the refused registrations were charged too (the order is kept, as the code sets out): 200 - 25 - 35 - 25 - 35
        Assert.Equal(80m, (decimal)web.Rows("select UserMoney from brabenix_Member where id=" + member)[0][0]);
    }

    [Fact]
    public void MemberOpensTheRegistrationFormAndPostsIt()
    {
        web.Licence();
        int member = web.AddMember("domform", 100);
        // the suffix as the admin adds it, at 25 with every registrar
        var prices = new Dictionary<string, string> { { "ProductName", "form.fm" }, { "DomainRoot", ".fm" }, { "DomainType", "1" } };
        foreach (Match m in Regex.Matches(web.Admin.Get("/AdminManager/Product/Domain.aspx?Action=Add"), "name='(ValviBex_DomainPrice_[0-9_]+)'"))
            prices[m.Groups[1].Value] = "25";
        web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Add", prices);
        Browser b = new Browser(web.Url);
        b.MemberCookie("domform");
        string page = b.Get("/Domain/reg.aspx?dom=formreg.fm");
        Assert.Matches("form.fm 25(\\.00)?</p>", page);
        Assert.Contains("<option value=\"5\">", page);
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(page, "<(?:input|select) name=\"([^\"]+)\"(?: value=\"([^\"]*)\")?"))
            form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
        Assert.Equal("formreg .fm", form["Domain"] + " " + form["DomainRoot"]);
        foreach (var f in new[] { "uname1=单位", "uname2=Unit Co", "rname1=张三", "rname2=Zhang San", "uaddr1=1 Road", "uaddr2=一路", "uemail=z@example.com", "uteln=123456", "ufaxn=123456", "uzip=100000", "ctcode=110000", "APIType=5" })
            form[f.Split('=')[0]] = f.Split('=')[1];
        b.Post("/Domain/reg.aspx?dom=formreg.fm", form);
        Assert.Contains("域名订单生成成功", b.Message());
        Assert.True(registrar.Domains.ContainsKey("formreg.fm"));
        Assert.Equal(75m, (decimal)web.Rows("select UserMoney from brabenix_Member where id=" + member)[0][0]);
        // the next form starts from the registrant of the member's last domain
        Assert.Contains("name=\"uname2\" value=\"Unit Co\"", b.Get("/Domain/reg.aspx?dom=formreg2.fm"));
        b.Get("/Domain/reg.aspx?dom=formreg.zz");
        Assert.Contains("暂不支持注册", b.Message());
    }

    [Fact]
    public void DomainPriceListShowsEachPricedSuffix()
    {
        web.Licence();
        foreach (var r in new[] { new object[] { ".pla", 5, 21m }, new object[] { ".plb", 4, 33m } })
        {
            new BLL.DomainList().Add(new Model.DomainList { ProductName = "list" + r[0], DomainRoot = (string)r[0], DomainType = 1 });
            new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = (int)r[1], Price = (decimal)r[2], UpdatePrice = 20, UserGrade = 0, DomainRoot = (string)r[0], AgentUserId = 1, DomainType = 1 });
        }
        // a suffix without a price is not offered
        new BLL.DomainList().Add(new Model.DomainList { ProductName = "listplc", DomainRoot = ".plc", DomainType = 1 });
        string page = new Browser(web.Url).Get("/Domain/default.aspx");
        Assert.Contains("list.pla</td><td>.pla</td><td>5</td><td>21", page);
        Assert.Contains("list.plb</td><td>.plb</td><td>4</td><td>33", page);
        Assert.DoesNotContain("listplc", page);
    }

    [Fact]
    public void RegistrarPanelJumpForTheDomainPassword()
    {
        web.Licence();
        int member = web.AddMember("panelowner", 0);
        DomainOrder(member, "panel1", ".com", 5);
        DomainOrder(member, "panel2", ".net", 4);
        Browser b = new Browser(web.Url);
        foreach (string domain in new[] { "panel1.com", "panel2.net" })
        {
            b.Post("/manage/domain/default.aspx", new Dictionary<string, string> { { "domain", domain }, { "Password", "first1" } });
            Assert.Contains("/manage?domain=" + domain, b.Location);
            Assert.Contains(domain + " expires", new WebClient().DownloadString(b.Location));
        }
        // a wrong password, an unknown and a malformed domain are refused
        b.Post("/manage/domain/default.aspx", new Dictionary<string, string> { { "domain", "panel1.com" }, { "Password", "wrong" } });
        Assert.Contains("密码有误", b.Message());
        b.Post("/manage/domain/default.aspx", new Dictionary<string, string> { { "domain", "nopanel.com" }, { "Password", "first1" } });
        Assert.Contains("未找到域名对应信息", b.Message());
        b.Post("/manage/domain/default.aspx", new Dictionary<string, string> { { "domain", "bad_panel" }, { "Password", "first1" } });
        Assert.Contains("不符合规范", b.Message());
    }

    [Fact]
    public void MemberManageLinkFollowsEachRegistrarsReply()
    {
        web.Licence();
        int member = web.AddMember("manageowner", 0);
        int zg = DomainOrder(member, "manage1", ".com", 5), nc = DomainOrder(member, "manage2", ".com", 2);
        Browser b = new Browser(web.Url);
        b.MemberCookie("manageowner");
        // zgsj answers a link: the member is sent to the registrar's panel; netcn answers a note, which is shown
        b.Get("/User/procontrol.aspx?OID=" + zg);
        Assert.Contains("manage1.com expires", new WebClient().DownloadString(b.Location));
        Assert.Contains("万网不提供此功能", b.Get("/User/procontrol.aspx?OID=" + nc));
    }

    [Fact]
    public void GlobalHandlerChecksDomainsAtTheRegistrar()
    {
        DomainOrder(web.AddMember("checkowner", 0), "checked1", ".com", 5);
        // the name against two suffixes: one taken, one free
        string r = new Browser(web.Url).Get("/Common/ashx/global.ashx?action=CheckDomain&domainroot=.com,.net&suffix=checked1&callback=" + HttpUtility.UrlEncode("$$ss$$=$$jg$$;"));
        Assert.Equal("checked1.com|1|=False;checked1.net|1|=True;", r);
        // a malformed name or suffix list is not sent to the registrar
        Assert.Equal("", new Browser(web.Url).Get("/Common/ashx/global.ashx?action=CheckDomain&domainroot=.com&suffix=bad_name&callback=x"));
        Assert.Equal("", new Browser(web.Url).Get("/Common/ashx/global.ashx?action=CheckDomain&domainroot=com&suffix=checked1&callback=x"));
    }
}
