using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Npgsql;
using QzTaskPlanService.Email;
using QzTaskPlanService.Helper;
using Xunit;

/// <summary>
/// The task service (001) through its own code, against the SystemQuery stand-in on PostgreSQL (role and
/// database from stubs/SystemQuery/setup-postgres.sh) and the SMTP stand-in.
/// </summary>
[Collection("web")]
public class TaskServiceTests : IDisposable
{
    private const string Db = "Host=127.0.0.1;Username=idc;Password=idc;Database=idc";
    private readonly SystemQuery.QueryServer server;
    private readonly string name = "TaskServiceTests " + Guid.NewGuid().ToString("N");

    public TaskServiceTests()
    {
        int port = CoreFixture.FreePort();
        server = new SystemQuery.QueryServer("http://127.0.0.1:" + port + "/", Db);
        server.CreateSchema(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Task_Plan.sql"));
        server.Start();
        FastLib.ServerUrl = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        server.Stop();
        Sql("delete from Task_Plan where TaskInfo like @n", new NpgsqlParameter("n", name + "%"));
    }

    [Fact]
    public void TaskServiceRunsDueTasksOnTheirTimeOnceAndLogsThem()
    {
        int due = Insert(" due", "00:00:00", DateTime.Now.AddHours(-1));
        int later = Insert(" later", "23:59:59", DateTime.Now.AddHours(-1));
        int notYet = Insert(" not yet", "00:00:00", DateTime.Now.AddDays(1));
        QzTaskPlanService.Service1 service = new QzTaskPlanService.Service1();
        try
        {
            Assert.Equal(new[] { due, later }, Loaded(service).Intersect(new[] { due, later, notYet }).OrderBy(i => i));

            typeof(QzTaskPlanService.Service1).GetMethod("ttimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { null, null });

            // The queued task is left out of the reloaded list, the one whose time has not come stays.
            Assert.DoesNotContain(due, Loaded(service));
            Assert.Contains(later, Loaded(service));
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyy_MM_dd") + ".txt");
            Assert.True(Wait(() => File.Exists(log) && File.ReadAllText(log).Contains("开始：" + name + " due结束")), "no log of the run in " + log);
            Assert.NotEqual(DBNull.Value, Column(due, "LastRunTime"));
            Assert.Equal(DBNull.Value, Column(notYet, "LastRunTime"));
            if (DateTime.Now.TimeOfDay < new TimeSpan(23, 59, 0))
            {
                Assert.Equal(DBNull.Value, Column(later, "LastRunTime"));
            }

            // the first tick of a new day loads the list again: the job, due again, runs again
            Sql("update Task_Plan set LastRunTime = null, NextRunTime = @r where RecID = @id", new NpgsqlParameter("r", DateTime.Now.AddHours(-1)), new NpgsqlParameter("id", due));
            typeof(QzTaskPlanService.Service1).GetField("LoadDate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, DateTime.Today.AddDays(-1));
            typeof(QzTaskPlanService.Service1).GetMethod("ttimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { null, null });
            Assert.True(Wait(() => Column(due, "LastRunTime") != DBNull.Value), "not run again on the new day");
        }
        finally
        {
            ((System.Timers.Timer)typeof(QzTaskPlanService.Service1).GetField("t", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service)).Dispose();
        }
    }

    [Fact]
    public void TaskServiceRecordsTheLastRun()
    {
        int id = Insert(" run", "08:30:00", DateTime.Now.AddMinutes(-5));
        int other = Insert(" other", "08:30:00", DateTime.Now.AddMinutes(-5));

        FastLib.UpdateTastPlanLastDate(id.ToString());

        DateTime last = (DateTime)Column(id, "LastRunTime");
        Assert.True(Math.Abs((last - DateTime.Now).TotalMinutes) < 1, last.ToString("o"));
        Assert.Equal(last.AddMinutes(60), (DateTime)Column(id, "NextRunTime"));
        Assert.Equal(DBNull.Value, Column(other, "LastRunTime"));
        Assert.DoesNotContain(id, FastLib.GetTaskList("").Cast<DataRow>().Select(r => Convert.ToInt32(r["RecID"])));
    }

    [Fact]
    public void TaskServiceQueriesAndExecutesThroughSystemQuery()
    {
        int id = Insert(" query", "08:30:00", DateTime.Now.AddMinutes(-5));

        FastLib.ExecuteSQL("update Task_Plan set Remark2 = TaskInfo || ' done' where RecID = " + id);
        DataRowCollection rows = FastLib.GetTaskPlanList("RecID = " + id);

        Assert.Equal(1, rows.Count);
        Assert.Equal(name + " query", rows[0]["TaskInfo"]);
        Assert.Equal(name + " query done", rows[0]["Remark2"]);
        Assert.Equal(TimeSpan.Parse("08:30"), TimeSpan.Parse(rows[0]["StartTime"].ToString()));
        Assert.Equal(60, Convert.ToInt32(rows[0]["GapMinute"]));
        Assert.Null(FastLib.QuerySQL("select NoSuchColumn from Task_Plan"));
    }

    [Fact]
    public void TaskServiceSendsMailToTheConfiguredServer()
    {
        string dir = Path.Combine(Path.GetTempPath(), name);
        Smtp.SmtpServer smtp = new Smtp.SmtpServer("127.0.0.1", CoreFixture.FreePort(), dir);
        smtp.Start();
        NameValueCollection settings = ConfigurationManager.AppSettings;
        PropertyInfo readOnly = typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
        readOnly.SetValue(settings, false);
        settings["SmtpServer"] = "127.0.0.1";
        settings["SmtpPort"] = smtp.Port.ToString();
        try
        {
            new MailHelper().SendMail("Plan notice", "<b>Your plan ran</b>", "user@example.test", "agent", "secret", "noreply@example.test", "smtp.example.test");

            Assert.True(Wait(() => Directory.GetFiles(dir, "*.eml").Length > 0), "no message stored");
            string eml = File.ReadAllText(Directory.GetFiles(dir, "*.eml")[0]);
            Assert.Contains("Subject: Plan notice", eml);
            Assert.Contains("user@example.test", eml);
            Assert.Contains("noreply@example.test", eml);
        }
        finally
        {
            settings.Remove("SmtpServer");
            settings.Remove("SmtpPort");
            readOnly.SetValue(settings, true);
            smtp.Stop();
            Directory.Delete(dir, true);
        }
    }

    private int Insert(string suffix, string startTime, DateTime nextRun)
    {
        return (int)Sql("insert into Task_Plan(TaskInfo, TaskType, GapMinute, StartTime, NextRunTime) values(@n, 1, 60, @s, @r) returning RecID",
            new NpgsqlParameter("n", name + suffix), new NpgsqlParameter("s", TimeSpan.Parse(startTime)), new NpgsqlParameter("r", nextRun));
    }

    private static object Column(int id, string column)
    {
        return Sql("select " + column + " from Task_Plan where RecID = @id", new NpgsqlParameter("id", id));
    }

    private static object Sql(string sql, params NpgsqlParameter[] pars)
    {
        using (NpgsqlConnection conn = new NpgsqlConnection(Db))
        using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
        {
            conn.Open();
            cmd.Parameters.AddRange(pars);
            return cmd.ExecuteScalar();
        }
    }

    private static List<int> Loaded(QzTaskPlanService.Service1 service)
    {
        DataRowCollection rows = (DataRowCollection)typeof(QzTaskPlanService.Service1).GetField("TaskList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
        return rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["RecID"])).ToList();
    }

    private static bool Wait(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Thread.Sleep(200);
        }
        return done();
    }

}
