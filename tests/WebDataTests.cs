using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using DBUtility;
using SqlServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The Web's data layer (DbHelperSQL, DalBase through the BLL) against the SQL Server stand-in, and TemplateHelper merging a template.</summary>
    [Collection("web")]
    public class WebDataTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "webdata-" + Guid.NewGuid().ToString("N"));
        readonly Server server;

        public WebDataTests()
        {
            server = new Server(dir, "sa", "Adm1n!");
            server.Start(0);
            SqlConnection.ClearAllPools();
            string cs = "Data Source=127.0.0.1," + server.Port + ";User ID=sa;Password=Adm1n!;Initial Catalog=";
            DbHelperSQL.connectionString = cs + "master";
            DbHelperSQL.ExecuteSql("create database [web]");
            DbHelperSQL.connectionString = cs + "web";
            DbHelperSQL.ExecuteSql("create table brabenix_Message (id int identity(1,1) primary key, SenderId int, MemberId int, MsgTitle nvarchar(100), MsgContent nvarchar(max), AddTime datetime, IsRead bit)");
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EntitiesGoThroughDalBaseSqlAndComeBackMapped()
        {
            BLL.Message bll = new BLL.Message();
            DateTime sent = new DateTime(2024, 5, 6, 7, 8, 9);
            int id1 = bll.Add(new Model.Message { SenderId = 1, MemberId = 7, MsgTitle = "hello", MsgContent = "first", AddTime = sent, IsRead = true });
            int id2 = bll.Add(new Model.Message { SenderId = 2, MemberId = 7, MsgTitle = "second", MsgContent = "x", AddTime = sent.AddDays(1) });
            Assert.True(id1 > 0);
            Assert.Equal(id1 + 1, id2);

            Model.Message m = bll.GetModel(id1);
            Assert.Equal(new object[] { id1, 1, 7, "hello", "first", sent, true }, new object[] { m.id, m.SenderId, m.MemberId, m.MsgTitle, m.MsgContent, m.AddTime, m.IsRead });

            m.MsgTitle = "changed";
            m.IsRead = false;
            bll.Update(m);
            Assert.Equal("changed", bll.GetModel("MemberId=7 and IsRead=0 and SenderId=1").MsgTitle);

            Assert.Equal(new[] { id2, id1 }, bll.GetModelList("MemberId=7", "id desc").Select(x => x.id));
            Assert.Equal(2, bll.GetRecordCount("MemberId=7"));
            DataRowCollection top = bll.GetList("MsgTitle", 1, "and MemberId=7", "id").Tables[0].Rows;
            Assert.Equal("changed", Assert.Single(top.Cast<DataRow>())["MsgTitle"]);

            // rows 2 to 2 (first and last row, as Fast.GetPagerIndex gives them), newest first
            DataTable page = bll.GetListByPage("MemberId=7", "id desc", 2, 2).Tables[0];
            Assert.Equal(id1, Convert.ToInt32(Assert.Single(page.Rows.Cast<DataRow>())["id"]));
            Assert.Equal(2, Convert.ToInt32(page.Rows[0]["_TotalCount"]));

            Assert.Equal(1, bll.Delete(id2));
            Assert.Equal(1, bll.GetRecordCount(""));
            Assert.True(DbHelperSQL.TabExists("brabenix_Message"));
            Assert.False(DbHelperSQL.TabExists("Setting"));
        }

        [Fact]
        public void QueryListSkipsNullsAndConvertsColumnTypes()
        {
            DbHelperSQL.ExecuteSql("insert into brabenix_Message (SenderId, MemberId, MsgTitle, IsRead) values (3, 9, null, 1)");
            List<Model.Message> list = DbHelperSQL.QueryList<Model.Message>("select id, SenderId, MemberId, MsgTitle, IsRead, 'extra' as Other from brabenix_Message where MemberId = @m",
                new List<SqlParameter> { new SqlParameter("@m", 9) });
            Model.Message m = Assert.Single(list);
            Assert.Equal(3, m.SenderId);
            Assert.True(m.IsRead);
            Assert.Equal("", m.MsgTitle);
            Assert.Empty(DbHelperSQL.QueryList<Model.Message>("select * from brabenix_Message where MemberId = 0", null));
        }

        [Fact]
        public void TemplateHelperMergesTheTemplateIntoTheResponse()
        {
            File.WriteAllText(Path.Combine(dir, "list.html"), "Hi $name: #foreach($r in $rows)[$r.MsgTitle]#end");
            DataTable t = new DataTable();
            t.Columns.Add("MsgTitle");
            t.Rows.Add("a");
            t.Rows.Add("b");
            DataSet ds = new DataSet();
            ds.Tables.Add(t);
            StringWriter output = new StringWriter();
            HttpResponse response = new HttpResponse(output);
            HttpContext.Current = new HttpContext(new HttpRequest("list.html", "http://localhost/list.html", ""), response);
            try
            {
                Web.Lib.TemplateHelper th = new Web.Lib.TemplateHelper(dir);
                th.Put("name", "Ann");
                th.Put("rows", ds);
                th.Display("list.html");
                response.Flush();
                Assert.Equal("Hi Ann: [a][b]", output.ToString());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
