using System.Data;
using MySql.Data.MySqlClient;

namespace Core
{
    /// <summary>
    /// MySQL数据库访问，连接串由调用方按服务器设置
    /// </summary>
    public class DbHelperMySQL
    {
        public string connectionString;

        public int ExecuteSql(string SQLString)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public object GetSingle(string SQLString)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand cmd = new MySqlCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteScalar();
            }
        }

        public DataSet Query(string SQLString)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                new MySqlDataAdapter(SQLString, connection).Fill(ds, "ds");
                return ds;
            }
        }
    }
}
