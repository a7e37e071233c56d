using System;
using System.Data;
using System.Data.OleDb;

namespace Core
{
    /// <summary>
    /// Serv-U用户库(OleDb)访问，连接串取setup.ini的[system] servudb
    /// </summary>
    public class DbHelperOleDb
    {
        public static string connectionString = ReadConnectionString();

        private static string ReadConnectionString()
        {
            IniFiles iniFiles = new IniFiles();
            iniFiles.IniFile(CommonLib.Common.GetAppPath() + "setup.ini");
            return iniFiles.GetString("system", "servudb", "");
        }

        /// <summary>
        /// 连接Serv-U用户库；未设servudb时不建连接(Mono的OleDbConnection连其终结器都抛异常，会结束进程)
        /// </summary>
        private static OleDbConnection Connection()
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new InvalidOperationException("setup.ini: servudb");
            }
            return new OleDbConnection(connectionString);
        }

        public static int ExecuteSql(string SQLString, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = Connection())
            using (OleDbCommand cmd = new OleDbCommand(SQLString, connection))
            {
                cmd.Parameters.AddRange(cmdParms);
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public static bool Exists(string strSql, params OleDbParameter[] cmdParms)
        {
            using (OleDbConnection connection = Connection())
            using (OleDbCommand cmd = new OleDbCommand(strSql, connection))
            {
                cmd.Parameters.AddRange(cmdParms);
                connection.Open();
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        public static DataSet Query(string SQLString)
        {
            using (OleDbConnection connection = Connection())
            {
                DataSet ds = new DataSet();
                new OleDbDataAdapter(SQLString, connection).Fill(ds, "ds");
                return ds;
            }
        }
    }
}
