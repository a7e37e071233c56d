using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonLib;
using CommonLib.Enums;
using Microsoft.Web.Administration;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// Core's listener started in-process from its setup.ini, driven by a client that sends what the
/// Web's Sock sends.
/// </summary>
public class CoreFixture : IDisposable
{
    public const string Token = "eMkRAGiwWjoDYbbEc1";
    public const string Version = "5.94|Free";
    public readonly int Port = FreePort();
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "coretest" + Guid.NewGuid().ToString("N"));
    public readonly MailServer.MailApiServer Mail;
    public readonly string MailUrl;
    private readonly Core.Listeners listeners;

    /// <summary>Core's password as 002_Core/setup.ini ships it, which the Web also sends as the mail API's key.</summary>
    public static readonly string Password = Helper.DecryptDES(Shipped("002_Core/setup.ini", "hostpwd=(.*)"));
    /// <summary>The mail stand-in's AccessKey as its MailServer.exe.config ships it.</summary>
    public static readonly string MailKey = Shipped("stubs/MailServer/App.config", "key=\"AccessKey\" value=\"([^\"]*)\"");

    private static string Shipped(string file, string pattern)
    {
        string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        return System.Text.RegularExpressions.Regex.Match(File.ReadAllText(Path.Combine(repo, file)), pattern).Groups[1].Value.Trim();
    }

    public CoreFixture()
    {
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("IIS_CONFIG_FILE", Path.Combine(Dir, "applicationHost.xml"));
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup.ini"),
            "[system]\nhostport=" + Port + "\nhostpwd=" + Helper.EncryptDES(Password) + "\nuserkey=\n");
        listeners = new Core.Listeners();
        listeners.OnStart();
        MailUrl = "http://127.0.0.1:" + FreePort() + "/";
        Mail = new MailServer.MailApiServer(MailUrl, MailKey, Path.Combine(Dir, "mail.json"));
        Mail.Start();
    }

    private static int nextPort = 20000 + new Random().Next(10000);

    /// <summary>A free port below the ephemeral range, so that no outgoing connection takes it before its server starts.</summary>
    public static int FreePort()
    {
        while (true)
        {
            int port = System.Threading.Interlocked.Increment(ref nextPort);
            try
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, port);
                l.Start();
                l.Stop();
                return port;
            }
            catch (SocketException) { }
        }
    }

    /// <summary>
    /// Sends one command as Web/Lib/Sock.cs frames it and returns Core's decrypted answer.
    /// </summary>
    public ReturnModel SendAs(string pass, string version, ActionClass cls, object action, params string[] pars)
    {
        string msg = pass + Token + cls + "|" + action + Token + "127.0.0.1" + Token + string.Join(ConfigKeys.ACTION_API_SplitStr, pars) + Token + version;
        using (TcpClient client = new TcpClient("127.0.0.1", Port))
        {
            NetworkStream stream = client.GetStream();
            byte[] data = Encoding.ASCII.GetBytes(Helper.EncryptDES(msg) + Token + "\r\n");
            stream.Write(data, 0, data.Length);
            string answer = new StreamReader(stream, Encoding.Default).ReadToEnd();
            return JsonConvert.DeserializeObject<ReturnModel>(Helper.DecryptDES(answer));
        }
    }

    public ReturnModel Send(ActionClass cls, object action, params string[] pars)
    {
        return SendAs(CoreFixture.Password, Version, cls, action, pars);
    }

    public void Dispose()
    {
        Mail.Stop();
        listeners.OnStop();
    }
}

[Collection("web")]
public class CoreTests : IClassFixture<CoreFixture>
{
    private readonly CoreFixture core;

    public CoreTests(CoreFixture core)
    {
        this.core = core;
    }

    private static void AssertCode(ReturnModel rm, bool state, ErrorCode code)
    {
        Assert.Equal(state + " " + (long)code, rm.ReturnState + " " + rm.BackInfo);
    }

    [Fact]
    public void RefusesBadPasswordVersionAndCommand()
    {
        AssertCode(core.SendAs("wrong", CoreFixture.Version, ActionClass.Host, ActionHost.CreateFolder, core.Dir), false, ErrorCode.被控密码错误);
        Assert.EndsWith(",5.94|Free,5.94|", core.SendAs(CoreFixture.Password, "5.94|", ActionClass.Host, ActionHost.CreateFolder, core.Dir).BackInfo.ToString());
        AssertCode(core.Send(ActionClass.Host, "NoSuchAction", core.Dir), false, ErrorCode.命令错误);
        AssertCode(core.Send(ActionClass.Domain, ActionHost.CreateFolder, core.Dir), false, ErrorCode.命令错误);
        AssertCode(core.Send(ActionClass.Host, ActionHost.ReMoveFloder, core.Dir), false, ErrorCode.命令参数错误);
    }

    [Fact]
    public void SiteAndPoolLifeCycleOnIIS()
    {
        string root = Path.Combine(core.Dir, "www");
        Directory.CreateDirectory(root);
        ReturnModel pool = core.Send(ActionClass.Create, ActionHost.Host_CreateApp,
            "pool1", "1000", "0", "5", "0", "0", "0", "0", "03:00", "true", "5", "true", "5", "5", "90", "90", "1", "v4.0", "false");
        Assert.Equal("True pool1", pool.ReturnState + " " + pool.BackInfo);
        ReturnModel site = core.Send(ActionClass.Create, ActionHost.Host_CreateSite,
            "site1", "0", ":80:site1.test|:80:www.site1.test", "index.htm,default.htm", "guest", "guestpass", "0", "", root, "pool1", "");
        Assert.True(site.ReturnState, site.BackInfo + "");
        Assert.Equal(ObjectState.Started, new ServerManager().Sites["site1"].State);
        Assert.Equal("pool1", new ServerManager().Sites["site1"].Applications[0].ApplicationPoolName);

        AssertCode(core.Send(ActionClass.Host, ActionHost.StopSite, "site1", "stop"), true, ErrorCode.站点停止成功);
        Assert.Equal(ObjectState.Stopped, new ServerManager().Sites["site1"].State);
        AssertCode(core.Send(ActionClass.Host, ActionHost.StartStite, "site1"), true, ErrorCode.站点启动成功);
        Assert.Equal(ObjectState.Started, new ServerManager().Sites["site1"].State);

        AssertCode(core.Send(ActionClass.Host, ActionHost.DeleteWebSite, "site1"), true, ErrorCode.站点删除成功);
        Assert.Null(new ServerManager().Sites["site1"]);
        Assert.True(core.Send(ActionClass.Host, ActionHost.DeleteAppPool, "pool1").ReturnState);
        Assert.Null(new ServerManager().ApplicationPools["pool1"]);
    }

    [Fact]
    public void FolderCreateAndMove()
    {
        string folder = Path.Combine(core.Dir, "f1"), moved = Path.Combine(core.Dir, "f2");
        AssertCode(core.Send(ActionClass.Host, ActionHost.CreateFolder, folder), true, ErrorCode.文件夹创建成功);
        AssertCode(core.Send(ActionClass.Host, ActionHost.CreateFolder, folder), false, ErrorCode.文件夹创建时目录已存在);
        AssertCode(core.Send(ActionClass.Host, ActionHost.ReMoveFloder, folder, moved), true, ErrorCode.文件移动成功);
        Assert.True(Directory.Exists(moved) && !Directory.Exists(folder));
        // a Windows group that this machine hasn't is reported as missing
        AssertCode(core.Send(ActionClass.Host, ActionHost.CreateNTUser, "ntuser1", "pass1", "NoSuchGroup"), false, ErrorCode.USER_GOUREP_NOT_EXISTS);
    }

    [Fact]
    public void ArchiveAndUnarchive()
    {
        // The Web sends Windows paths; MONO_IOMAP maps their backslashes
        string src = Path.Combine(core.Dir, "src"), dest = Path.Combine(core.Dir, "dest"), archive = core.Dir.Replace('/', '\\') + "\\site.rar";
        Directory.CreateDirectory(src);
        Directory.CreateDirectory(dest);
        File.WriteAllText(Path.Combine(src, "a.txt"), "hello");
        src = src.Replace('/', '\\');
        ReturnModel saved = core.Send(ActionClass.Host, ActionHost.压缩, src, archive);
        AssertCode(saved, true, ErrorCode.Rar压缩成功);
        // success is told apart from a missing target folder
        Assert.NotEqual((long)ErrorCode.Rar存放目录不存在 + "", saved.BackInfo + "");
        AssertCode(core.Send(ActionClass.Host, ActionHost.压缩, src, archive.Replace("site.rar", "none\\site.rar")), false, ErrorCode.Rar存放目录不存在);
        AssertCode(core.Send(ActionClass.Host, ActionHost.解压缩, archive, dest), true, ErrorCode.解压缩成功);
        Assert.Equal("hello", File.ReadAllText(Path.Combine(dest, "a.txt")));
        AssertCode(core.Send(ActionClass.Host, ActionHost.UNRAR, archive + ".none", dest), false, ErrorCode.压缩包文件不存在);
        File.WriteAllText(Path.Combine(core.Dir, "bad.rar"), "not an archive");
        AssertCode(core.Send(ActionClass.Host, ActionHost.UNRAR, core.Dir.Replace('/', '\\') + "\\bad.rar", dest), false, ErrorCode.解压缩失败);
        AssertCode(core.Send(ActionClass.Host, ActionHost.RARsave, "relative", archive), false, ErrorCode.路径格式不正确);
    }

    [Fact]
    public void MailDomainAndUser()
    {
        string[] domain = { core.MailUrl, core.Dir, CoreFixture.MailKey, "corp.test", "10", "admin@corp.test", "adminpass", "100", "2030-01-01" };
        AssertCode(core.Send(ActionClass.CLASS_MAIL, ActionMail.AddDomain, domain), true, ErrorCode.Mail创建成功);
        Assert.True(core.Send(ActionClass.Mail, ActionMail.AddMailUser, core.MailUrl, CoreFixture.MailKey, "bob@corp.test", "bobpass", "10").ReturnState);
        AssertCode(core.Send(ActionClass.Mail, ActionMail.DelMail, core.MailUrl, CoreFixture.MailKey, "bob@corp.test"), true, ErrorCode.Mail用户删除成功);
        AssertCode(core.Send(ActionClass.Mail, ActionMail.DelMail, core.MailUrl, CoreFixture.MailKey, "bob@corp.test"), false, ErrorCode.Mail用户删除失败);
        AssertCode(core.Send(ActionClass.Mail, ActionMail.DelDomain, core.MailUrl, "wrongkey", "corp.test"), false, ErrorCode.Mail域名删除失败);
        AssertCode(core.Send(ActionClass.Mail, ActionMail.DelDomain, core.MailUrl, CoreFixture.MailKey, "corp.test"), true, ErrorCode.Mail域名删除成功);
    }

    [Fact]
    public void MySQLDatabaseAndUserOnMariaDB()
    {
        string db = "coretest" + DateTime.Now.Ticks % 100000, user = "u" + db;
        AssertCode(core.Send(ActionClass.Mysql, ActionMySQL.CreateDB, db, "idcadmin", "idcadmin", "3306", "pass1", user), true, ErrorCode.MySQL创建成功);
        Assert.True(CanLogin(user, "pass1", db));
        Assert.True(core.Send(ActionClass.MySQL, ActionMySQL.pwd, "idcadmin", "3306", "idcadmin", user, "pass2").ReturnState);
        Assert.False(CanLogin(user, "pass1", db));
        Assert.True(CanLogin(user, "pass2", db));
        AssertCode(core.Send(ActionClass.MySQL, ActionMySQL.DelDB, "idcadmin", "3306", "idcadmin", core.Dir, user, db), true, ErrorCode.MySQL删除成功);
        Assert.False(CanLogin(user, "pass2", null));
    }

    [Fact]
    public void SQLServerDatabaseAndLoginOnTheStandIn()
    {
        SqlServerStandIn.Server server = new SqlServerStandIn.Server(Path.Combine(core.Dir, "sql"), "sa", "Adm1n!");
        server.Start(0);
        try
        {
            string port = server.Port.ToString(), files = Path.Combine(core.Dir, "sqlfiles") + "/";
            Directory.CreateDirectory(files);
            AssertCode(core.Send(ActionClass.Control, ActionSQL.CreateSQL, "20", "cust1", "2", "5", "Adm1n!", "sa", port, files, "p1", "cust1"), true, ErrorCode.SQL创建成功);
            Assert.True(SqlLogin(port, "cust1", "p1"));
            // the used sizes (log, data) of a database whose log file is named in lower case
            using (System.Data.SqlClient.SqlConnection c = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + port + ";User ID=sa;Password=Adm1n!;Pooling=false"))
            {
                c.Open();
                new System.Data.SqlClient.SqlCommand("CREATE DATABASE [cust2] ON (NAME = N'cust2', FILENAME = N'" + files + "cust2.mdf', SIZE = 20MB) LOG ON (NAME = N'cust2_log', FILENAME = N'" + files + "cust2_log.ldf', SIZE = 5MB)", c).ExecuteNonQuery();
            }
            Assert.Equal("[\"5\",\"20\"]", Newtonsoft.Json.JsonConvert.SerializeObject(core.Send(ActionClass.SQL, ActionSQL.GetState, "sa", port, "Adm1n!", "cust2").BackInfo));
            Assert.True(core.Send(ActionClass.SQL, ActionSQL.ChangePwd, "sa", port, "Adm1n!", "cust1", "p2").ReturnState);
            Assert.False(SqlLogin(port, "cust1", "p1"));
            AssertCode(core.Send(ActionClass.SQL, ActionSQL.DestoryUser, "sa", port, "Adm1n!", "cust1", "cust1"), true, ErrorCode.SQL删除成功);
            Assert.False(SqlLogin(port, "cust1", "p2"));
            // a drop that fails (the login and database are gone) is reported as a failure
            AssertCode(core.Send(ActionClass.SQL, ActionSQL.DestoryUser, "sa", port, "Adm1n!", "cust1", "cust1"), false, ErrorCode.命令失败);
            AssertCode(core.Send(ActionClass.SQL, ActionSQL.DestoryUser, "sa", port, "wrong", "cust1", "cust1"), false, ErrorCode.SQL管理帐号连接失败);
        }
        finally
        {
            server.Stop();
        }
    }

    internal static bool SqlLogin(object port, string user, string pass)
    {
        try
        {
            using (System.Data.SqlClient.SqlConnection c = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + port + ";User ID=" + user + ";Password=" + pass + ";Pooling=false"))
            {
                c.Open();
                return true;
            }
        }
        catch (System.Data.SqlClient.SqlException)
        {
            return false;
        }
    }

    private static bool CanLogin(string user, string pass, string db)
    {
        try
        {
            using (MySqlConnection c = new MySqlConnection("server=127.0.0.1;port=3306;user id=" + user + ";pooling=false;password=" + pass + (db == null ? "" : ";database=" + db)))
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
}
