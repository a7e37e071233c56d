using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The SQL Server stand-in, driven through System.Data.SqlClient with the statement forms the Web and Core send.</summary>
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
        public void LoginIsCheckedAndVersionAnswers()
        {
            Assert.Contains("SQL Server", (string)Scalar("master", "select @@version"));
            SqlException e = Assert.Throws<SqlException>(() => new SqlConnection(Cs("master", "sa", "wrong")).Open());
            Assert.Equal(18456, e.Number);
            Assert.Throws<SqlException>(() => new SqlConnection(Cs("nosuchdb")).Open());
        }

        [Fact]
        public void WebStatementFormsRunWithSqlServerTypes()
        {
            Query("master", "create database [web]");
            Query("web", "if exists (select * from sysobjects where id = object_id(N'[T]')) drop table [T]\r\nSET ANSI_NULLS ON\r\ncreate table T(x int)");
            Query("web", @"if exists (select * from sysobjects where name = 't') drop table [T]
                CREATE TABLE [dbo].[brabenix_Member]([ID] [int] IDENTITY(1,1) NOT NULL, [UserName] [nvarchar](50) NULL,
                [Enabled] [bit] NOT NULL DEFAULT ((0)), [UserMoney] [decimal](18, 2) NULL, [Fee] money NULL, [Memo] ntext NULL,
                [Hits] bigint default 0, [AddTime] [datetime] NULL DEFAULT getdate(), [SecurityId] nvarchar(50),
                CONSTRAINT [PK_Member] PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF) ON [PRIMARY]) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            Assert.Equal(1, Convert.ToInt32(Scalar("web", "select count(*) from sysobjects where id = object_id(N'[dbo].[brabenix_Member]') and OBJECTPROPERTY(id, N'IsUserTable') = 1")));
            Assert.Equal(1, Query("web", "select name from syscolumns where id=object_id('brabenix_member') and name='USERMONEY'").Rows.Count);
            Assert.Equal(1, Scalar("web", "select count(1) from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @name", new SqlParameter("@name", "BRABENIX_member")));

            // DalBase.Add: values as text, parameter names given with and without '@', no separator before select
            string insert = "insert into brabenix_Member(UserName,Enabled,UserMoney,Fee,AddTime) values(@UserName,@Enabled,@UserMoney,@Fee,@AddTime) select IDENT_CURRENT('brabenix_Member');";
            object id = Scalar("web", insert, new SqlParameter("@UserName", "Tom"), new SqlParameter("Enabled", "True"),
                new SqlParameter("@UserMoney", "12.5"), new SqlParameter("@Fee", 3.25m), new SqlParameter("@AddTime", "5/3/2024 10:20:30 PM"));
            Assert.Equal(1, Convert.ToInt32(id));
            Assert.Equal(2, Convert.ToInt32(Scalar("web", insert.Replace(" select", "; select"), new SqlParameter("@UserName", "Ann"),
                new SqlParameter("@Enabled", false), new SqlParameter("@UserMoney", 0m), new SqlParameter("@Fee", 0m), new SqlParameter("@AddTime", new DateTime(2020, 1, 2)))));
            Query("web", "insert into [brabenix_Member]([UserName],[Enabled],[Memo]) values(N'张三','false',N'x'); update brabenix_member set SecurityId = NEWID() where id in (1,3)");

            DataRow row = Query("web", "select top 1 * from brabenix_Member where ID=@id", new SqlParameter("id", 1)).Rows[0];
            Assert.Equal(1, (int)row["ID"]);
            Assert.Equal("Tom", (string)row["username"]);
            Assert.True((bool)row["Enabled"]);
            Assert.Equal(12.50m, (decimal)row["UserMoney"]);
            Assert.Equal(3.25m, (decimal)row["Fee"]);
            Assert.Equal(0L, (long)row["Hits"]);
            Assert.Equal(new DateTime(2024, 5, 3, 22, 20, 30), (DateTime)row["AddTime"]);
            Assert.Equal(36, ((string)row["SecurityId"]).Length);
            DataRow third = Query("web", "select * from brabenix_Member where UserName like N'张%'").Rows[0];
            Assert.False((bool)third["Enabled"]);
            Assert.True(DateTime.Now - (DateTime)third["AddTime"] < TimeSpan.FromMinutes(1));
            Assert.Equal(DBNull.Value, third["UserMoney"]);

            DataTable top = Query("web", "select top 2 count(*) over() as _TotalCount ,* from brabenix_Member where UserName not in ('x') order by ID desc");
            Assert.Equal(2, top.Rows.Count);
            Assert.Equal(3, (int)top.Rows[0]["_TotalCount"]);
            Assert.Equal(3, (int)top.Rows[0]["ID"]);
            DataTable page = Query("web", DBUtilityPaged("select * from brabenix_Member where isnull(Enabled,0)=0 and AddTime < getdate()", "id", 1, 1));
            Assert.Equal("张三", page.Rows[0]["UserName"]);
            Assert.Equal(2, (int)page.Rows[0]["_TotalCount"]);
            Assert.Equal("om", Query("web", "select SUBSTRING(UserName,2,2) as s from brabenix_member where username='TOM' and AddTime>'1/1/2024'").Rows[0]["s"]);
            Assert.Equal(2, Query("web", "select id from brabenix_Member where id in (select top 2 id from brabenix_Member order by id)").Rows.Count);

            Assert.Equal(5000, Scalar("web", "select len(@m)" + new string(' ', 4100), new SqlParameter("@m", new string('x', 5000))));
            using (SqlConnection c = new SqlConnection(Cs("web")))
            {
                c.Open();
                Assert.Equal(2, new SqlCommand("update brabenix_Member set Hits=Hits+1 where ID<3;delete from brabenix_Member where ID=99", c).ExecuteNonQuery());
                SqlCommand upd = new SqlCommand("update brabenix_Member set Enabled=@e where AddTime < @t", c);
                upd.Parameters.AddWithValue("@e", "True");
                upd.Parameters.AddWithValue("@t", new DateTime(2025, 1, 1));
                Assert.Equal(2, upd.ExecuteNonQuery());
                SqlException e = Assert.Throws<SqlException>(() => new SqlCommand("select * from missing_table", c).ExecuteNonQuery());
                Assert.Equal(208, e.Number);
            }
        }

        /// <summary>The paging SQL of DBUtility.Base.DalBase.GetPagedSQL.</summary>
        static string DBUtilityPaged(string sql, string order, int size, int index)
        {
            return string.Format(@"
WITH OrderedTasks AS
(
   SELECT ROW_NUMBER() OVER(ORDER BY {0}) as ROWINDEX,count(*) over() as _TotalCount, *
FROM ({1}) as t1)
SELECT * FROM OrderedTasks
WHERE ROWINDEX between {2}+1 and {2}+{3}", order, sql, index, size);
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
            Assert.True(Core.SQL.Manage.ChangetMaxSize(m).ReturnState);
            Assert.False(Core.SQL.Manage.ChangetMaxSize(m).ReturnState);
            Assert.Equal(640 * 128, (int)Query("master", "select size,physical_name from [cust1].sys.database_files;").Rows[1]["size"]);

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
            new SqlConnection(Cs("cust1", "cust1", "p2")).Open();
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
