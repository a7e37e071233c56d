using System.Data;
using System.Data.OleDb;

namespace DBUtility
{
    /// <summary>
    /// Access数据库访问类
    /// </summary>
    public class DbHelperOleDb
    {
        private string connectionString;
        /// <param name="dbFile">数据库文件(可带附加连接参数)</param>
        public DbHelperOleDb(string dbFile)
        {
            connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFile;
        }
        public DataSet Query(string SQLString)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                DataSet ds = new DataSet();
                connection.Open();
                new OleDbDataAdapter(SQLString, connection).Fill(ds, "ds");
                return ds;
            }
        }
    }
}
