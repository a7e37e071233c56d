using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>Core's SQL Server commands (Core.SQL.Manage) on the SQL Server stand-in.</summary>
    [Collection("web")]
    public class SqlServerStandInTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "sqlstandin-" + Guid.NewGuid().ToString("N"));
        readonly Server server;

        public SqlServerStandInTests()
        {
            server = new Server(dir, "sa", "Adm1n!");
            server.Start(0);
            SqlConnection.ClearAllPools();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        string Cs(string db, string user = "sa", string pwd = "Adm1n!")
        {
            return "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=" + db + ";User ID=" + user + ";Password=" + pwd;
        }

        DataTable Query(string db, string sql, params SqlParameter[] ps)
        {
            using (SqlConnection c = new SqlConnection(Cs(db)))
            using (SqlCommand cmd = new SqlCommand(sql, c))
            {
                cmd.Parameters.AddRange(ps);
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                return ds.Tables.Count > 0 ? ds.Tables[0] : null;
            }
        }

        object Scalar(string db, string sql, params SqlParameter[] ps)
        {
            using (SqlConnection c = new SqlConnection(Cs(db)))
            using (SqlCommand cmd = new SqlCommand(sql, c))
            {
                c.Open();
                cmd.Parameters.AddRange(ps);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void CoreSqlManageRunsItsServerStatements()
        {
            Directory.CreateDirectory(dir + "/files");
            CommonLib.Model.SqlManage m = new CommonLib.Model.SqlManage
            {
                Port = server.Port, Edition = "2", ManageUser = "sa", ManagePwd = "Adm1n!", DBName = "cust1", SQLUser = "cust1", SQLPwd = "p1",
                SQLFilePath = dir + "/files/", db_MaxSize = 20, lg_MaxSize = 5,
            };
            Assert.True(Core.SQL.Manage.TestSQLServer(m));
            Assert.True(Core.SQL.Manage.CreateDB(m));
            Assert.False(Core.SQL.Manage.CreateDB(m));
            Assert.True(Core.SQL.Manage.CreateSQLUser(m));
            Assert.True(Core.SQL.Manage.SetACL(m));
            using (SqlConnection c = new SqlConnection(Cs("", "cust1", "p1")))
            {
                c.Open();
                Assert.Equal("cust1", c.Database);
                new SqlCommand("create table t(id int identity(1,1) primary key, v nvarchar(10)); insert into t(v) values('a')", c).ExecuteNonQuery();
            }
            // sizes in 8 KB pages, as GetUsedSize reads them in its two forms
            Assert.True(Core.SQL.Manage.GetUsedSize(m).ReturnState);
            DataTable sizes = Query("master", "use [cust1] select size,physical_name from sys.database_files;");
            Assert.Equal(20 * 128, (int)sizes.Rows[0]["size"]);
            Assert.EndsWith("cust1_log.LDF", (string)sizes.Rows[1]["physical_name"]);
            // the new sizes in MB; the same sizes again are refused as SQL Server refuses them
            m.db_MaxSize = 30; m.lg_MaxSize = 10;
            Assert.True(Core.SQL.Manage.ChangetMaxSize(m).ReturnState);
            Assert.False(Core.SQL.Manage.ChangetMaxSize(m).ReturnState);
            Assert.Equal(10 * 128, (int)Query("master", "select size,physical_name from [cust1].sys.database_files;").Rows[1]["size"]);

            // BackUpData / ReStoreDataBase statements (their FTP steps aside)
            string files = (dir + "/files/").Replace('/', '\\'), bak = files + "cust1.bak";
            Query("master", " BACKUP DATABASE [cust1] \r\n TO DISK = N'" + bak + "'");
            Query("cust1", "delete from t");
            Query("master", "alter database [cust1] set offline");
            Assert.Throws<SqlException>(() => Query("cust1", "select 1"));
            DataTable list = Query("master", "Restore FileListOnly FROM Disk ='" + bak + "'");
            Assert.Equal("cust1_log", list.Select("Type='L'")[0]["LogicalName"]);
            Query("master", "Restore database [cust1] from disk ='" + bak + "' \r\n WITH move 'cust1'to '" + files + "cust1.MDF'\r\n ,move 'cust1_log'to '" + files + "cust1_log.LDF'");
            Query("master", "alter database [cust1] set online");
            Assert.Equal("a", Scalar("cust1", "select v from t"));
            Assert.Equal(1, Query("master", "select database_name from msdb.dbo.backupset").Rows.Count);

            m.SQLPwd = "p2";
            Assert.True(Core.SQL.Manage.ChangePwd(m).ReturnState);
            Assert.Throws<SqlException>(() => new SqlConnection(Cs("cust1", "cust1", "p1")).Open());
            using (SqlConnection c = new SqlConnection(Cs("cust1", "cust1", "p2"))) c.Open();
            Assert.True(Core.SQL.Manage.DelAccess(m));
            Assert.True(Core.SQL.Manage.DropSQLUser(m));
            Assert.False(Core.SQL.Manage.DropSQLUser(m));
            Assert.True(Core.SQL.Manage.DropDB(m));
            Assert.False(File.Exists(dir + "/files/cust1.MDF"));
            m.ManagePwd = "wrong";
            Assert.False(Core.SQL.Manage.TestSQLServer(m));
        }
    }
}
