using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using DBUtility;
using Xunit;

/// <summary>
/// The web site started as the README starts it, on ports of its own: the SQL Server stand-in with a clean
/// database, Core (CoreFixture), the SMTP stand-in, fastcgi-mono-server4 and nginx over a copy of 004_Web/www.
/// The site is installed through /Install, the SN is typed on /Tools/setup.aspx and Admin signs in.
/// Two handlers that only the tests write into the copy read the captcha from the session and put the site in
/// the state a licence answer leaves (Licence()).
/// </summary>
public class WebFixture : IDisposable
{
    public const string AdminName = "admin";
    public const string AdminPass = "admin123";
    public readonly CoreFixture Core = new CoreFixture();
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "webtest" + Guid.NewGuid().ToString("N"));
    public readonly string Root;
    public readonly string Url;
    public readonly string MailDir;
    /// <summary>Port the site's payment gateway settings point at (the payment stand-in a test starts).</summary>
    public readonly int PayPort = CoreFixture.FreePort();
    /// <summary>Port the site's registrar settings point at (the registrar stand-in a test starts).</summary>
    public readonly int RegistrarPort = CoreFixture.FreePort();
    public readonly SqlServerStandIn.Server Sql;
    public readonly Smtp.SmtpServer Smtp;
    public readonly Browser Admin;
    public readonly string ConnectionString;
    private readonly List<Process> processes = new List<Process>();

    public WebFixture()
    {
        string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        Root = Path.Combine(Dir, "www");
        Copy(Path.Combine(repo, "004_Web/www"), Root);
        Sql = new SqlServerStandIn.Server(Path.Combine(Dir, "sql"), "sa", "Adm1n!");
        Sql.Start(0);
        Sql.EnsureDatabases("web");
        MailDir = Path.Combine(Dir, "mail");
        Smtp = new Smtp.SmtpServer("127.0.0.1", CoreFixture.FreePort(), MailDir);
        Smtp.Start();
        DbHelperSQL.connectionString = ConnectionString = "Data Source=127.0.0.1," + Sql.Port + ";Initial Catalog=web;User ID=sa;Password=Adm1n!";
        string config = File.ReadAllText(Path.Combine(Root, "Web.config"));
        config = Regex.Replace(config, "connectionString=\"[^\"]*\"", "connectionString=\"" + DbHelperSQL.connectionString + "\"");
        config = config.Replace("key=\"SmtpPort\" value=\"2525\"", "key=\"SmtpPort\" value=\"" + Smtp.Port + "\"").Replace("127.0.0.1:8092/", "127.0.0.1:" + PayPort + "/").Replace("127.0.0.1:8095/", "127.0.0.1:" + RegistrarPort + "/");
        File.WriteAllText(Path.Combine(Root, "Web.config"), config);
        File.WriteAllText(Path.Combine(Root, "CheckCode.test.ashx"), "<%@ WebHandler Language=\"C#\" Class=\"TestCheckCode\" %>\n"
            + "public class TestCheckCode : System.Web.IHttpHandler, System.Web.SessionState.IRequiresSessionState {\n"
            + "  public bool IsReusable { get { return false; } }\n"
            + "  public void ProcessRequest(System.Web.HttpContext c) { c.Response.Write(c.Session[\"CheckCode\"]); }\n}\n");
        File.WriteAllText(Path.Combine(Root, "Licence.test.ashx"), "<%@ WebHandler Language=\"C#\" Class=\"TestLicence\" %>\n"
            + "public class TestLicence : System.Web.IHttpHandler {\n"
            + "  public bool IsReusable { get { return false; } }\n"
            + "  public void ProcessRequest(System.Web.HttpContext c) { Web.Lib.Cache.Cache_Base.QZCode = \"tests\"; Web.Lib.Cache.Cache_Base.SetCount = 0; Web.Lib.Cache.Cache_Base.SetErrMsg = \"\"; }\n}\n");
        int webPort = CoreFixture.FreePort(), fcgiPort = CoreFixture.FreePort();
        Url = "http://127.0.0.1:" + webPort;
        string nginx = File.ReadAllText(Path.Combine(repo, "004_Web/nginx.conf"))
            .Replace("127.0.0.1:8080", "127.0.0.1:" + webPort).Replace("127.0.0.1:9000", "127.0.0.1:" + fcgiPort)
            .Replace("/tmp/idc-web-nginx.pid", Path.Combine(Dir, "nginx.pid"));
        File.WriteAllText(Path.Combine(Dir, "nginx.conf"), nginx);
        Start("fastcgi-mono-server4", "/applications=/:" + Root + " /socket=tcp:127.0.0.1:" + fcgiPort);
        Start("nginx", "-p " + Dir + " -c nginx.conf");
        for (int i = 0; i < 300; i++)
        {
            Browser first = new Browser(Url);
            try { first.Get("/CheckCode.aspx"); if (first.Status == HttpStatusCode.OK) break; }
            catch (WebException) { }
            System.Threading.Thread.Sleep(200);
        }
        Admin = new Browser(Url);
        Admin.Post("/Install/default.aspx", new Dictionary<string, string>());
        Admin.Post("/Install/default.aspx?Action=Step2", new Dictionary<string, string>());
        Admin.Post("/Install/default.aspx?Action=Step3", new Dictionary<string, string> { { "UserName", AdminName }, { "pwd", AdminPass }, { "pwd2", AdminPass } });
        Admin.Post("/Tools/setup.aspx", new Dictionary<string, string> { { "member", "tester" }, { "date", "2030-01-01" }, { "module", "1" } });
        Admin.LogInAdmin(AdminName, AdminPass);
    }

    private void Start(string file, string args)
    {
        ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Dir };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        Process p = Process.Start(psi);
        p.OutputDataReceived += (s, e) => { };
        p.ErrorDataReceived += (s, e) => { };
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        processes.Add(p);
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    /// <summary>Puts the site in the state a licence answer leaves (test code only).</summary>
    public void Licence()
    {
        new Browser(Url).Get("/Licence.test.ashx");
    }

    /// <summary>A Core host (this fixture's Core, MariaDB, the SQL Server stand-in) as the admin's Servers page stores it; returns its id.</summary>
    public int AddServer(string name)
    {
        DbHelperSQL.connectionString = ConnectionString;
        return new BLL.Servers().Add(new Model.Servers
        {
            ServerName = name, ServerIp = "127.0.0.1", ServerPort = Core.Port, ServerPass = CommonLib.Helper.EncryptDES(CoreFixture.Password), ServerState = true, BindIp = "127.0.0.1",
            Server_SQLAdmin = "sa", Server_SQLPwd = "Adm1n!", Server_SQLPort = Sql.Port, Server_MySQLAdmin = "idcadmin", Server_MySQLPwd = "idcadmin", Server_MySQLPort = 3306,
            Server_MailUrl = Core.MailUrl, Server_HostRarMax = 100, Server_HostUnRarMax = 100, Server_OpenRar = true
        });
    }

    /// <summary>An active member of the site with a balance (as register and a top-up leave it); returns its id.</summary>
    public int AddMember(string name, decimal money)
    {
        DbHelperSQL.connectionString = ConnectionString;
        return new BLL.Member().Add(new Model.Member
        {
            UserName = name, PassWord = CommonLib.Helper.md5("member123", 32), UserMoney = money, Enabled = true, Activation = true, AgentUserId = 1,
            Email = name + "@example.com", AddTime = System.DateTime.Now, Name = name, CTCode = "110000", RegIp = "127.0.0.1"
        });
    }

    /// <summary>A new member with this balance and a browser signed in as them.</summary>
    public Browser Member(string name, decimal money = 0)
    {
        AddMember(name, money);
        Browser b = new Browser(Url);
        b.MemberCookie(name);
        return b;
    }

    /// <summary>An agent's site bound to localhost and a browser there signed in to its admin pages.</summary>
    public Browser AgentAdmin(int agentUserId)
    {
        DbHelperSQL.connectionString = ConnectionString;
        DbHelperSQL.ExecuteSql("insert into brabenix_Setting (AgentUserId, BindDomain) values (" + agentUserId + ", 'localhost')");
        Browser agent = new Browser(Url.Replace("127.0.0.1", "localhost"));
        agent.Cookies.Add(new Cookie(Web.Lib.CookiesType.Admin_User.ToString(), "agent" + agentUserId, "/", "localhost"));
        return agent;
    }

    /// <summary>Rows of a query on the site's database.</summary>
    public DataRowCollection Rows(string sql)
    {
        DbHelperSQL.connectionString = ConnectionString;
        return DbHelperSQL.Query(sql).Tables[0].Rows;
    }

    /// <summary>The messages the SMTP stand-in received, once one that contains all parts has come (the site sends mail in the background).</summary>
    public string[] Mails(params string[] parts)
    {
        for (int i = 0; ; i++)
        {
            string[] mails = Directory.Exists(MailDir) ? Directory.GetFiles(MailDir).Select(File.ReadAllText).ToArray() : new string[0];
            if (i == 100 || mails.Any(m => parts.All(m.Contains))) return mails;
            System.Threading.Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        foreach (Process p in processes)
        {
            try { Process.Start("kill", p.Id.ToString()).WaitForExit(); p.WaitForExit(5000); } catch { }
        }
        Smtp.Stop();
        Sql.Stop();
        Core.Dispose();
    }
}

/// <summary>The tests that use the site or the Web's static data settings run one class at a time; each class starts its own site (IClassFixture&lt;WebFixture&gt;).</summary>
[CollectionDefinition("web")]
public class WebCollection
{
}

/// <summary>One visitor of the site: keeps its cookies, follows no redirect by itself.</summary>
public class Browser
{
    public readonly string Url;
    public readonly CookieContainer Cookies = new CookieContainer();
    public HttpStatusCode Status;
    public string ContentType;
    public string Location;
    public string Body;
    /// <summary>The X-Forwarded-For header sent with each request, when set.</summary>
    public string ForwardedFor;

    public Browser(string url)
    {
        Url = url;
    }

    public string Get(string path)
    {
        return Send(Request(path, "GET"), null);
    }

    /// <summary>Posts the fields as a postback of the page (ASP.NET sees __EVENTTARGET).</summary>
    public string Post(string path, IDictionary<string, string> fields)
    {
        string data = "__EVENTTARGET=&" + string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
        HttpWebRequest req = Request(path, "POST");
        req.ContentType = "application/x-www-form-urlencoded";
        return Send(req, Encoding.UTF8.GetBytes(data));
    }

    /// <summary>Posts the fields and one file as multipart/form-data.</summary>
    public string PostFile(string path, IDictionary<string, string> fields, string fileField, string fileName, byte[] content)
    {
        string boundary = "----test" + Guid.NewGuid().ToString("N");
        MemoryStream ms = new MemoryStream();
        Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
        foreach (var f in new Dictionary<string, string>(fields) { { "__EVENTTARGET", "" } })
            w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
        w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: " + MimeMapping.GetMimeMapping(fileName) + "\r\n\r\n");
        ms.Write(content, 0, content.Length);
        w("\r\n--" + boundary + "--\r\n");
        HttpWebRequest req = Request(path, "POST");
        req.ContentType = "multipart/form-data; boundary=" + boundary;
        return Send(req, ms.ToArray());
    }

    /// <summary>The inputs and selects a page shows (name -> value), as a browser posts them back.</summary>
    public Dictionary<string, string> Form(string path)
    {
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Get(path), "<input ([^>]*)>"))
        {
            Match name = Regex.Match(m.Groups[1].Value, "name=[\"']?([^\"' >]+)");
            if (!name.Success || name.Groups[1].Value.StartsWith("__") || Regex.IsMatch(m.Groups[1].Value, "type=[\"']?(submit|file|checkbox)")) continue;
            Match value = Regex.Match(m.Groups[1].Value, "value=(\"[^\"]*\"|'[^']*'|[^ >]*)");
            form[name.Groups[1].Value] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value.Trim('"', '\'')) : "";
        }
        foreach (Match m in Regex.Matches(Body, "<select name=\"([^\"]+)\">(.*?)</select>", RegexOptions.Singleline))
        {
            Match selected = Regex.Match(m.Groups[2].Value, "<option selected[^>]* value=[\"']?([^\"' >]*)");
            form[m.Groups[1].Value] = (selected.Success ? selected : Regex.Match(m.Groups[2].Value, "<option[^>]* value=[\"']?([^\"' >]*)")).Groups[1].Value;
        }
        return form;
    }

    /// <summary>Form fields from name, value pairs.</summary>
    public static Dictionary<string, string> Fields(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    /// <summary>Follows the redirect of the last answer (one step).</summary>
    public string Follow()
    {
        return Get(Location.StartsWith("http") ? new Uri(Location).PathAndQuery : Location);
    }

    /// <summary>The page the link of the message page leads to (after Message()), which must open.</summary>
    public string Continue()
    {
        string page = Get(Regex.Match(Body, "<a href=\"([^\"]*)\">").Groups[1].Value);
        Assert.Equal(HttpStatusCode.OK, Status);
        return page;
    }

    /// <summary>Title and text of the message page the last answer sent the visitor to (Fast.ShowMsg).</summary>
    public string Message()
    {
        Assert.StartsWith("/Common/Msg.aspx", Location);
        return Regex.Replace(Follow(), "<[^>]*>", " ");
    }

    /// <summary>Signs in on the admin login with the captcha of this visitor's session.</summary>
    public void LogInAdmin(string user, string pass)
    {
        Get("/CheckCode.aspx");
        string code = Get("/CheckCode.test.ashx");
        Post("/AdminManager/Login.aspx", new Dictionary<string, string> { { "UserName", user }, { "PassWord", pass }, { "CheckCode", code } });
    }

    /// <summary>The member sign-in cookie that /User/Login.aspx leaves (for pages of other jobs).</summary>
    public void MemberCookie(string name)
    {
        Cookies.Add(new Cookie(Web.Lib.CookiesType.User_UserName.ToString(), HttpUtility.UrlEncode(name), "/", "127.0.0.1"));
    }

    /// <summary>The captcha of this visitor's session, after fetching the image as a page does.</summary>
    public string CheckCode()
    {
        Get("/CheckCode.aspx");
        return Get("/CheckCode.test.ashx");
    }

    private HttpWebRequest Request(string path, string method)
    {
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url + path);
        req.Method = method;
        req.AllowAutoRedirect = false;
        req.CookieContainer = Cookies;
        req.Timeout = 120000;
        if (ForwardedFor != null) req.Headers["X-Forwarded-For"] = ForwardedFor;
        return req;
    }

    private string Send(HttpWebRequest req, byte[] data)
    {
        if (data != null)
        {
            using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
        }
        HttpWebResponse resp;
        try { resp = (HttpWebResponse)req.GetResponse(); }
        catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
        using (resp)
        {
            Status = resp.StatusCode;
            ContentType = resp.ContentType;
            Location = resp.Headers["Location"];
            Body = new StreamReader(resp.GetResponseStream(), Encoding.UTF8).ReadToEnd();
        }
        return Body;
    }
}
