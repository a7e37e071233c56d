using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// SQL Server数据库访问，连接串由调用方按服务器设置
    /// </summary>
    public class DbHelperSQL
    {
        public string connectionString;

        public int ExecuteSql(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行后清空该连接的连接池，使数据库可被其他会话独占
        /// </summary>
        public int ExecuteSqlAndClearConn(string SQLString)
        {
            int rows = ExecuteSql(SQLString);
            SqlConnection.ClearPool(new SqlConnection(connectionString));
            return rows;
        }

        public object GetSingle(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteScalar();
            }
        }

        public DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                new SqlDataAdapter(SQLString, connection).Fill(ds, "ds");
                return ds;
            }
        }
    }
}
