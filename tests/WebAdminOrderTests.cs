using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CommonLib.Enums;
using DBUtility;
using MySql.Data.MySqlClient;
using Xunit;

/// <summary>
/// Admin pages under /AdminManager/Product/ that look after what members bought: orders,
/// IDC order detail, renewals, domain-binding approval, transfer-in requests.
/// </summary>
[Collection("web")]
public class WebAdminOrderTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public WebAdminOrderTests(WebFixture web)
    {
        this.web = web;
        DbHelperSQL.connectionString = web.ConnectionString;
    }

    /// <summary>A Core host of the fixture with the MySQL data path, mail URL and key its servers page would hold.</summary>
    private int Server(string name)
    {
        int id = web.AddServer(name);
        Model.Servers s = new BLL.Servers().GetModel(id);
        s.Server_MySQLDataPath = web.Core.Dir;
        new BLL.Servers().Update(s);
        return id;
    }

    /// <summary>A MySQL order as MySQL.CreateOrder leaves it: the database on Core's MariaDB, a MySQLUser row and its Order.</summary>
    private Model.Order MySqlOrder(int member, string db)
    {
        int server = Server("s" + db);
        var created = web.Core.Send(ActionClass.Mysql, ActionMySQL.CreateDB, db, "idcadmin", "idcadmin", "3306", "pass1", "u" + db);
        Assert.True(created.ReturnState, created.BackInfo + "");
        int controlId = new BLL.MySQLUser().Add(new Model.MySQLUser { DBName = db, LoginName = "u" + db, LoginPass = CommonLib.Helper.EncryptDES("pass1"), ServerId = server, db_MaxSize = 10 });
        return AddOrder(member, (int)ClassType.MySQL, controlId, db);
    }

    private Model.Order AddOrder(int member, int classType, int controlId, string name)
    {
        Model.Order o = new Model.Order
        {
            SN = "sn" + name, OrderName = name, ClassType = classType, UserId = member, BuyDate = DateTime.Today, EndDate = DateTime.Today.AddMonths(1),
            AgentUserId = 1, ControlId = controlId, IsDate = true, DiyPar = "0", PlaceId = 0, ProductId = 0
        };
        o.id = new BLL.Order().Add(o);
        return o;
    }

    private static bool MySqlLogin(string user, string db)
    {
        try
        {
            using (MySqlConnection c = new MySqlConnection("server=127.0.0.1;port=3306;user id=" + user + ";pooling=false;password=pass1;database=" + db)) { c.Open(); return true; }
        }
        catch (MySqlException) { return false; }
    }

    [Fact]
    public void OrdersListEditAndDeleteThroughCore()
    {
        int alice = web.AddMember("ordalice", 0), bob = web.AddMember("ordbob", 0);
        string db = "ord" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Model.Order o = MySqlOrder(alice, db);

        string all = web.Admin.Get("/AdminManager/Product/Orders.aspx");
        Assert.Contains("sn" + db, all);
        Assert.Contains("ordalice", all);
        Assert.Contains(db, web.Admin.Get("/AdminManager/Product/Orders.aspx?classtype=5&susername=ordalice"));
        Assert.DoesNotContain("sn" + db, web.Admin.Get("/AdminManager/Product/Orders.aspx?classtype=5&susername=ordbob"));

        // manage link: the MySQL handler hands the browser a sign-in form with the database login
        string manage = web.Admin.Get("/AdminManager/Product/Orders.aspx?action=control&id=" + o.id);
        Assert.Contains("load_to_manage_window", manage);
        Assert.Contains("u" + db, manage);

        // edit: dates and owner; an unknown owner (here typed with a quote) is refused
        web.Admin.Post("/AdminManager/Product/Orders.aspx?action=edit&id=" + o.id, new Dictionary<string, string> { { "startdate", "2026-01-02" }, { "isdate", "true" }, { "enddate", "2027-03-04" }, { "username", "nobody's" } });
        Assert.Contains("没有此代理商帐户", web.Admin.Message());
        web.Admin.Post("/AdminManager/Product/Orders.aspx?action=edit&id=" + o.id, new Dictionary<string, string> { { "startdate", "2026-01-02" }, { "isdate", "true" }, { "enddate", "2027-03-04" }, { "username", "ordbob" } });
        Assert.Contains("修改完成", web.Admin.Message());
        Model.Order edited = new BLL.Order().GetModel(o.id);
        Assert.Equal(new object[] { bob, new DateTime(2027, 3, 4), true }, new object[] { edited.UserId, edited.EndDate, edited.CanUpdate });

        // delete: Core drops the database on MariaDB, the rows go
        Assert.True(MySqlLogin("u" + db, db));
        web.Admin.Get("/AdminManager/Product/Orders.aspx?action=del&id=" + o.id);
        Assert.Contains("操作成功", web.Admin.Message());
        Assert.False(MySqlLogin("u" + db, db));
        Assert.Null(new BLL.Order().GetModel(o.id));
        Assert.Null(new BLL.MySQLUser().GetModel(o.ControlId));
        web.Admin.Get("/AdminManager/Product/Orders.aspx?action=del&id=" + o.id);
        Assert.Contains("没有此订单", web.Admin.Message());
    }

    /// <summary>A transfer-in as /User/intodomain.aspx leaves it: the domain, its order and renewal row, the request.</summary>
    private int TransferIn(int member, string name)
    {
        int du = new BLL.DomainUser().Add(new Model.DomainUser { Domain = name, DomainRoot = ".com", DomainType = (int)DomainType.NET, State = (int)OrderState.防止他人注册, APIType = 1, AddDate = DateTime.Now, RegDate = DateTime.Now });
        Model.Order o = AddOrder(member, (int)ClassType.Domain, du, name + ".com");
        new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = o.SN, SN = "r" + o.SN, BuyTime = 1, DateType = 1, Success = true, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });
        return new BLL.DomainInto().Add(new Model.DomainInto { UserId = member, DomainName = name + ".com", IntoPassword = "code", AddTime = DateTime.Now, LastTime = DateTime.Now, IntoState = (int)DomainIntoState.待处理, APIType = 1, Remark = "" });
    }

    [Fact]
    public void TransferInStateIsSetAndStateFiveRefundsTheMemberAndMailsThem()
    {
        DbHelperSQL.ExecuteSql("update brabenix_Setting set OpenMail=1, SmtpServer='127.0.0.1', SmtpUserName='idc@example.com', SmtpPass='', SmtpSender='idc@example.com'");
        int carol = web.AddMember("intocarol", 0);
        new BLL.DomainPrice().Add(new Model.DomainPrice { APIType = 1, Price = 50, UpdatePrice = 30, UserGrade = 0, DomainRoot = ".com", AgentUserId = 1, DomainType = (int)DomainType.NET });
        int a = TransferIn(carol, "intoa" + Guid.NewGuid().ToString("N").Substring(0, 6)), b = TransferIn(carol, "intob" + Guid.NewGuid().ToString("N").Substring(0, 6));
        Model.DomainInto ma = new BLL.DomainInto().GetModel(a), mb = new BLL.DomainInto().GetModel(b);

        string list = web.Admin.Get("/AdminManager/Product/DomainInto.aspx");
        Assert.Contains(ma.DomainName, list);
        Assert.Contains(mb.DomainName, list);
        Assert.Contains(ma.DomainName, web.Admin.Get("/AdminManager/Product/DomainInto.aspx?Action=Info&id=" + a));

        web.Admin.Post("/AdminManager/Product/DomainInto.aspx?Action=Info&id=" + a, new Dictionary<string, string> { { "IntoState", "3" }, { "Remark", "at the registry" } });
        Assert.Contains("转入状态修改成功", web.Admin.Message());
        ma = new BLL.DomainInto().GetModel(a);
        Assert.Equal("3 at the registry", ma.IntoState + " " + ma.Remark);
        Assert.Contains(web.Mails("intocarol@example.com"), m => m.Contains("intocarol@example.com"));

        // state 5: the domain, its order and renewal go and the member gets the renewal price back
        web.Admin.Post("/AdminManager/Product/DomainInto.aspx?Action=Info&id=" + b, new Dictionary<string, string> { { "IntoState", "5" }, { "Remark", "refused" } });
        Assert.Contains("转入状态修改成功", web.Admin.Message());
        Assert.Equal(30m, new BLL.Member().GetModel(carol).UserMoney);
        Assert.Equal(0, web.Rows("select count(*) from brabenix_Order where OrderName='" + mb.DomainName + "'")[0][0]);
        Assert.Equal(0, web.Rows("select count(*) from brabenix_DomainUser where Domain='" + mb.DomainName.Replace(".com", "") + "'")[0][0]);
    }

    [Fact]
    public void IdcOrderDetailStoresTheDeliveredServer()
    {
        int dave = web.AddMember("idcdave", 0);
        int tts = new BLL.IDC_TTSUser().Add(new Model.IDC_TTSUser { BW = 10, Ips = "", Box = "1U", Memo = "", State = 0, OKDate = DateTime.Now });
        Model.Order o = AddOrder(dave, (int)ClassType.TTS, tts, "idc" + Guid.NewGuid().ToString("N").Substring(0, 6));
        Assert.Contains("1U", web.Admin.Get("/AdminManager/Product/OrderDetil.aspx?id=" + o.id));
        web.Admin.Post("/AdminManager/Product/OrderDetil.aspx?id=" + o.id, new Dictionary<string, string> { { "Box", "2U" }, { "BW", "100" }, { "Ips", "10.0.0.5" }, { "IpNum", "1" }, { "Flow", "500" }, { "Memo", "racked" }, { "State", "1" }, { "OKDate", "2026-05-06" } });
        Assert.Contains("修改成功", web.Admin.Message());
        Model.IDC_TTSUser m = new BLL.IDC_TTSUser().GetModel(tts);
        Assert.Equal("2U 100 10.0.0.5 racked 1 2026-05-06", m.Box + " " + m.BW + " " + m.Ips + " " + m.Memo + " " + m.State + " " + m.OKDate.ToString("yyyy-MM-dd"));
        // an order that is not an IDC server has no detail page
        Model.Order other = AddOrder(dave, (int)ClassType.MySQL, 0, "notidc" + Guid.NewGuid().ToString("N").Substring(0, 6));
        web.Admin.Get("/AdminManager/Product/OrderDetil.aspx?id=" + other.id);
        Assert.Equal(System.Net.HttpStatusCode.NotFound, web.Admin.Status);
    }

    [Fact]
    public void DomainBindingQueueListsDeletesAndRefusesAMissingSite()
    {
        string d = Guid.NewGuid().ToString("N").Substring(0, 6);
        var q = new BLL.HostDomainBindVerify();
        int keep = q.Add(new Model.HostDomainBindVerify { BindDomain = "a" + d + ".test", BindType = 2, PlaceId = 999999, AddTime = DateTime.Now, BindPath = "" });
        int drop = q.Add(new Model.HostDomainBindVerify { BindDomain = "b" + d + ".test", BindType = 1, PlaceId = 999999, AddTime = DateTime.Now, BindPath = "" });
        string list = web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx");
        Assert.Contains("a" + d + ".test", list);
        Assert.Contains("b" + d + ".test", list);
        web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx?Action=Del&id=" + drop);
        Assert.Contains("操作已完成", web.Admin.Message());
        Assert.Null(q.GetModel(drop));
        // a sub-site domain whose sub-site is gone is refused and stays queued
        web.Admin.Get("/AdminManager/Product/DomainBindVerify.aspx?Action=Pass&id=" + keep);
        Assert.Contains("绑定出错", web.Admin.Message());
        Assert.NotNull(q.GetModel(keep));
    }

    [Fact]
    public void RenewalsListViewAndApproveExtendsTheOrder()
    {
        int erin = web.AddMember("renerin", 0);
        string d = Guid.NewGuid().ToString("N").Substring(0, 6);
        Model.Order a = AddOrder(erin, (int)ClassType.MySQL, 0, "rena" + d), b = AddOrder(erin, (int)ClassType.TTS, 0, "renb" + d);
        int ra = new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = a.SN, SN = "r" + a.SN, BuyTime = 1, DateType = 1, Success = false, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });
        int rb = new BLL.OrderRenew().Add(new Model.OrderRenew { OrderSN = b.SN, SN = "r" + b.SN, BuyTime = 1, DateType = 1, Success = false, AddDate = DateTime.Now, OKDate = DateTime.Now, Msg = "" });

        string list = web.Admin.Get("/AdminManager/Product/ReNewOrders.aspx"); 
        Assert.Contains(a.SN, list);
        Assert.Contains(b.SN, list);
        // another agent's admin sees only its own members' renewals, whatever ids its cookie lists
        Browser agent = web.AgentAdmin(999);
        agent.Cookies.Add(new System.Net.Cookie(Web.Lib.CookiesType.Agent_ChildStr.ToString(), System.Web.HttpUtility.UrlEncode("999," + erin), "/", "localhost"));
        Assert.DoesNotContain(a.SN, agent.Get("/AdminManager/Product/ReNewOrders.aspx"));
        string info = web.Admin.Get("/AdminManager/Product/ReNewOrders.aspx?action=info&id=" + ra);
        Assert.Contains(a.SN, info);

        // approved by hand with the new end date
        web.Admin.Post("/AdminManager/Product/ReNewOrders.aspx?action=save&id=" + ra, new Dictionary<string, string> { { "Success", "1" }, { "SuccessDate", "2028-01-01" } });
        Assert.Contains("订单已处理", web.Admin.Message());
        Assert.Equal(new DateTime(2028, 1, 1), new BLL.Order().GetModel(a.id).EndDate);
        Assert.True(new BLL.OrderRenew().GetModel(ra).Success);
        web.Admin.Post("/AdminManager/Product/ReNewOrders.aspx?action=save&id=" + ra, new Dictionary<string, string>());
        Assert.Contains("订单已经处理", web.Admin.Message());

        // approved through the order type's Renew (an IDC server renews at once): the order runs one more month
        web.Admin.Post("/AdminManager/Product/ReNewOrders.aspx?action=save&id=" + rb, new Dictionary<string, string>());
        Assert.Contains("订单已处理", web.Admin.Message());
        // the message's link opens the renewal's detail
        Assert.Contains("name=\"Success\"", web.Admin.Continue());
        Assert.Equal(b.EndDate.AddMonths(1), new BLL.Order().GetModel(b.id).EndDate);
        Assert.Equal("True 续费成功", new BLL.OrderRenew().GetModel(rb).Success + " " + new BLL.OrderRenew().GetModel(rb).Msg);
    }

    [Fact]
    public void DeleteRunsTheSqlServerAndMailHandlersOnCore()
    {
        int fay = web.AddMember("delfay", 0);
        string d = Guid.NewGuid().ToString("N").Substring(0, 6);
        int server = Server("del" + d);
        // SQL Server: database and login on the SQL Server stand-in as SQL.CreateOrder asks Core for them
        string files = System.IO.Path.Combine(web.Dir, "sqlfiles" + d) + "/";
        System.IO.Directory.CreateDirectory(files);
        Assert.True(web.Core.Send(ActionClass.Control, ActionSQL.CreateSQL, "20", "db" + d, "2", "5", "Adm1n!", "sa", web.Sql.Port.ToString(), files, "p1", "l" + d).ReturnState);
        int sqlUser = new BLL.SQLUser().Add(new Model.SQLUser { DBName = "db" + d, LoginName = "l" + d, LoginPass = CommonLib.Helper.EncryptDES("p1"), ServerId = server });
        Model.Order sql = AddOrder(fay, (int)ClassType.SQL, sqlUser, "sql" + d);
        // mail: the domain on a mail server whose key is the Core host's password, as OrderControl.Mail sends it
        string url = "http://127.0.0.1:" + CoreFixture.FreePort() + "/";
        var mail = new MailServer.MailApiServer(url, CoreFixture.Password, System.IO.Path.Combine(web.Dir, d + ".json"));
        mail.Start();
        try
        {
            Model.Servers s = new BLL.Servers().GetModel(server);
            s.Server_MailUrl = url;
            new BLL.Servers().Update(s);
            Assert.True(web.Core.Send(ActionClass.CLASS_MAIL, ActionMail.AddDomain, url, web.Dir, CoreFixture.Password, d + ".test", "10", "admin@" + d + ".test", "adminpass", "100", "2030-01-01").ReturnState);
            int mailUser = new BLL.MailUser().Add(new Model.MailUser { Domain = d + ".test", PassWord = CommonLib.Helper.EncryptDES("dompass"), Size = 100, Num = 10, ServerId = server });
            Model.Order mo = AddOrder(fay, (int)ClassType.Mail, mailUser, "mail" + d);

            Assert.True(CoreTests.SqlLogin(web.Sql.Port, "l" + d, "p1"));
            web.Admin.Get("/AdminManager/Product/Orders.aspx?action=del&id=" + sql.id);
            Assert.Contains("操作成功", web.Admin.Message());
            Assert.False(CoreTests.SqlLogin(web.Sql.Port, "l" + d, "p1"));
            Assert.Null(new BLL.SQLUser().GetModel(sqlUser));
            web.Admin.Get("/AdminManager/Product/Orders.aspx?action=del&id=" + mo.id);
            Assert.Contains("操作成功", web.Admin.Message());
            Assert.False(web.Core.Send(ActionClass.Mail, ActionMail.DelDomain, url, CoreFixture.Password, d + ".test").ReturnState);
            Assert.Null(new BLL.MailUser().GetModel(mailUser));
            Assert.Equal(0, web.Rows("select count(*) from brabenix_Order where id in (" + sql.id + "," + mo.id + ")")[0][0]);
        }
        finally
        {
            mail.Stop();
        }
    }

    private static Registrar.RegistrarServer registrar;

    /// <summary>The registrar stand-in on the port the site's settings name, with the zgsj (5) and qzsys (4) accounts the API settings page would hold.</summary>
    private Registrar.RegistrarServer Registrar()
    {
        lock (typeof(WebAdminOrderTests))
        {
            if (registrar == null || registrar.Port != web.RegistrarPort)
            {
                registrar = new Registrar.RegistrarServer(web.RegistrarPort, System.IO.Path.Combine(web.Dir, "registrar.txt"));
                registrar.Start();
                new BLL.APISetting().Add(new Model.APISetting { APIType = 5, UseType = 2, AgentUserId = 1, APIUser = "zgsjuser", APIPassWord = CommonLib.Helper.EncryptDES("zgsjpass"), UseThis = true });
                new BLL.APISetting().Add(new Model.APISetting { APIType = 4, UseType = 2, AgentUserId = 1, APIUser = "qzuser", APIPassWord = CommonLib.Helper.EncryptDES("qzpass"), UseThis = true });
            }
            return registrar;
        }
    }

    [Fact]
    public void DomainPriceListAddsEditsAndDeletesSuffixPrices()
    {
        Registrar();
        string d = Guid.NewGuid().ToString("N").Substring(0, 4);
        // the price inputs as the form renders them: one per registrar (zgsj 5, qzsys 4) and grade (0: no grades set up)
        string[] price = Regex.Matches(web.Admin.Get("/AdminManager/Product/Domain.aspx?Action=Add"), "name='(ValviBex_DomainPrice_[0-9]+_[0-9]+)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "ValviBex_DomainPrice_5_0", "ValviBex_DomainPrice_4_0" }, price);
        foreach (string root in new[] { ".p" + d, ".q" + d })
        {
            web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Add", new Dictionary<string, string> { { "ProductName", "name" + root }, { "DomainRoot", root }, { "DomainType", "1" },
                { price[0], "25" }, { price[1], "30" } });
            Assert.Contains("成功添加域名", web.Admin.Message());
        }
        Assert.Equal(2L, Convert.ToInt64(web.Rows("select count(*) from brabenix_DomainPrice where DomainRoot='.p" + d + "'")[0][0]));
        web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Add", new Dictionary<string, string> { { "ProductName", "again" }, { "DomainRoot", ".p" + d }, { "DomainType", "1" } });
        Assert.Contains("该域名已存在", web.Admin.Message());
        string list = web.Admin.Get("/AdminManager/Product/Domain.aspx");
        Assert.Contains("name.p" + d, list);
        Assert.Contains("name.q" + d, list);

        Model.DomainList p = new BLL.DomainList().GetModel("DomainRoot='.p" + d + "'"), q = new BLL.DomainList().GetModel("DomainRoot='.q" + d + "'");
        Assert.Contains("name='" + price[0] + "' id='" + price[0] + "' value='25", web.Admin.Get("/AdminManager/Product/Domain.aspx?Action=Edit&id=" + p.id));
        web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Edit&id=" + p.id, new Dictionary<string, string> { { "ProductName", "renamed" }, { "DomainRoot", ".p" + d }, { "DomainType", "1" },
            { price[0], "28" }, { price[1], "30" } });
        Assert.Contains("操作成功", web.Admin.Message());
        Assert.Equal("renamed 28", new BLL.DomainList().GetModel(p.id).ProductName + " " + Convert.ToDecimal(web.Rows("select Price from brabenix_DomainPrice where APIType=5 and DomainRoot='.p" + d + "'")[0][0]).ToString("0"));

        // an agent's editor (the first agent bound to localhost) shows the price it saved for its own grade
        Browser agent = web.AgentAdmin(998);
        int agentId = (int)web.Rows("select AgentUserId from brabenix_Setting where BindDomain='localhost' order by id")[0][0];
        int grade = new BLL.AllClass().Add(new Model.AllClass { ClassName = "gold", ClassType = (int)ClassType.UserGrade, AgentUserId = agentId });
        agent.Post("/AdminManager/Product/Domain.aspx?Action=Edit&id=" + p.id, new Dictionary<string, string> { { "ValviBex_DomainPrice_5_" + grade, "33" } });
        Assert.Contains("name='ValviBex_DomainPrice_5_" + grade + "' id='ValviBex_DomainPrice_5_" + grade + "' value='33", agent.Get("/AdminManager/Product/Domain.aspx?Action=Edit&id=" + p.id));
        web.Admin.Get("/AdminManager/Product/Domain.aspx?Action=Del&id=" + q.id);
        Assert.Contains("返回列表页", web.Admin.Message());
        Assert.Null(new BLL.DomainList().GetModel(q.id));
    }

    /// <summary>A member's domain order waiting for approval: its DomainUser (the registrant as /Domain/reg.aspx binds it) and Order.</summary>
    private int PendingDomain(int member, string name, string root, int apiType)
    {
        int du = new BLL.DomainUser().Add(new Model.DomainUser { Domain = name, DomainRoot = root, APIType = apiType, BuyTime = 1, DomainType = 1, State = (int)OrderState.防止他人注册, AddDate = DateTime.Now, RegDate = DateTime.Now,
            uname1 = "单位", uname2 = "Unit Co", rname1 = "张三", rname2 = "Zhang San", uaddr1 = "1 Road", uaddr2 = "一路", uemail = "z@example.com", CTCode = "110000", ust = "CN", uzip = "100000",
            utelc = "86", uteln = "123456", ufaxc = "86", ufaxn = "123456", PassWord = CommonLib.Helper.EncryptDES("pw1234") });
        AddOrder(member, (int)ClassType.Domain, du, name + root);
        return du;
    }

    [Fact]
    public void DomainOrderApprovalRegistersItWithTheRegistrar()
    {
        var reg = Registrar();
        int gina = web.AddMember("domgina", 0);
        string d = Guid.NewGuid().ToString("N").Substring(0, 6);
        int a = PendingDomain(gina, "appa" + d, ".com", 5), b = PendingDomain(gina, "appb" + d, ".net", 4), taken = PendingDomain(gina, "appc" + d, ".com", 5);
        Assert.Contains("appa" + d, web.Admin.Get("/AdminManager/Product/Domain.aspx?Action=Info&id=" + a));
        foreach (int du in new[] { a, b })
        {
            web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Info&id=" + du, new Dictionary<string, string> { { "Method", "pass" } });
            Assert.Contains("开通申请已通过", web.Admin.Message());
            Assert.Equal((int)OrderState.Registered, new BLL.DomainUser().GetModel(du).State);
        }
        Assert.Equal("pw1234", reg.Domains["appa" + d + ".com"][0]);
        Assert.True(reg.Domains.ContainsKey("appb" + d + ".net"));
        // the orders' manage link opens each registrar's panel
        foreach (int du in new[] { a, b })
        {
            web.Admin.Get("/AdminManager/Product/Orders.aspx?action=control&id=" + new BLL.Order().GetModel("ControlId=" + du + " and ClassType=" + (int)ClassType.Domain).id);
            Assert.Contains("/manage?domain=app", web.Admin.Location);
        }

        // a domain the registrar already holds: refused, its reply kept; then rejected by hand
        new System.Net.WebClient().DownloadString("http://127.0.0.1:" + reg.Port + "/zgsj/raapi?command=Purchase&NumYears=1&sld=appc" + d + ".com");
        web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Info&id=" + taken, new Dictionary<string, string> { { "Method", "pass" } });
        Assert.Contains("开通失败", web.Admin.Message());
        Assert.Contains("domain not available", new BLL.DomainUser().GetModel(taken).APIBackStr);
        web.Admin.Post("/AdminManager/Product/Domain.aspx?Action=Info&id=" + taken, new Dictionary<string, string> { { "Method", "reject" }, { "State", "7" } });
        Assert.Contains("操作成功", web.Admin.Message());
        Assert.Equal(7, new BLL.DomainUser().GetModel(taken).State);
    }

    [Fact]
    public void DomainOrderAddedByHand()
    {
        int hank = web.AddMember("domhank", 0);
        string d = Guid.NewGuid().ToString("N").Substring(0, 6);
        foreach (string root in new[] { ".com", ".com.cn" })
            if (!new BLL.DomainList().Exists(root, 1)) new BLL.DomainList().Add(new Model.DomainList { ProductName = root, DomainRoot = root, DomainType = 1 });
        foreach (string domain in new[] { "hand" + d + ".com", "hand" + d + ".com.cn" })
        {
            web.Admin.Post("/AdminManager/Product/Orders.aspx?action=add", new Dictionary<string, string> { { "domain", domain }, { "username", "domhank" }, { "APIType", "5" },
                { "startdate", "2026-01-01" }, { "enddate", "2027-01-01" }, { "sn", "sn" + domain } });
            Assert.Contains("操作成功", web.Admin.Message());
            Model.Order o = new BLL.Order().GetModel("SN='sn" + domain + "'");
            Assert.Equal(new object[] { hank, (int)ClassType.Domain, new DateTime(2027, 1, 1) }, new object[] { o.UserId, o.ClassType, o.EndDate });
            Assert.Equal(domain, new BLL.DomainUser().GetModel(o.ControlId).Domain + new BLL.DomainUser().GetModel(o.ControlId).DomainRoot);
        }
        // a malformed domain and a suffix the price list lacks are refused
        foreach (var bad in new[] { new[] { "bad_" + d + ".com", "域名格式有误" }, new[] { "hand" + d + ".zzzz", "该域名配置不存在" } })
        {
            web.Admin.Post("/AdminManager/Product/Orders.aspx?action=add", new Dictionary<string, string> { { "domain", bad[0] }, { "username", "domhank" }, { "APIType", "5" }, { "sn", "bad" + d } });
            Assert.Contains(bad[1], web.Admin.Message());
        }
        Assert.Null(new BLL.Order().GetModel("SN='bad" + d + "'"));
    }

}
