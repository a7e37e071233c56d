using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace DBUtility
{
    /// <summary>
    /// SQL Server数据访问类,连接字符串取自Web.config的connectionStrings/ConnectionString
    /// </summary>
    public abstract class DbHelperSQL
    {
        public static string connectionString = ConnectionFromConfig();

        private static string ConnectionFromConfig()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["ConnectionString"];
            return setting == null ? "" : setting.ConnectionString;
        }

        private static SqlCommand PrepareCommand(SqlConnection connection, string SQLString, List<SqlParameter> cmdParms)
        {
            SqlCommand cmd = new SqlCommand(SQLString, connection);
            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                {
                    if (parm.Value == null)
                        parm.Value = DBNull.Value;
                    cmd.Parameters.Add(parm);
                }
            }
            connection.Open();
            return cmd;
        }

        #region 执行SQL语句
        public static int ExecuteSql(string SQLString)
        {
            return ExecuteSql(SQLString, null);
        }
        public static int ExecuteSql(string SQLString, List<SqlParameter> cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                int rows = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return rows;
            }
        }
        /// <summary>
        /// 返回查询结果的第一行第一列,无结果时为null
        /// </summary>
        public static object GetSingle(string SQLString)
        {
            return GetSingle(SQLString, null);
        }
        public static object GetSingle(string SQLString, List<SqlParameter> cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return (obj == null || obj == DBNull.Value) ? null : obj;
            }
        }
        #endregion

        #region 查询
        public static DataSet Query(string SQLString)
        {
            return Query(SQLString, null);
        }
        public static DataSet Query(string SQLString, List<SqlParameter> cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds, "ds");
                cmd.Parameters.Clear();
                return ds;
            }
        }
        /// <summary>
        /// 查询并把每一行按DbProperty特性映射为实体
        /// </summary>
        public static List<T> QueryList<T>(string SQLString, List<SqlParameter> cmdParms) where T : class
        {
            List<T> list = new List<T>();
            DataTable table = Query(SQLString, cmdParms).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                T entity = Activator.CreateInstance<T>();
                foreach (PropertyInfo info in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    DbPropertyAttribute atte = Attribute.GetCustomAttribute(info, typeof(DbPropertyAttribute)) as DbPropertyAttribute;
                    if (atte == null || !info.CanWrite || !table.Columns.Contains(atte.FieldName) || row[atte.FieldName] == DBNull.Value)
                        continue;
                    info.SetValue(entity, ToType(row[atte.FieldName], info.PropertyType), null);
                }
                list.Add(entity);
            }
            return list;
        }
        private static object ToType(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt32(value));
            if (type == typeof(bool) && value is string)
                return (string)value == "1" || ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(value, type);
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 字段的最大值加1
        /// </summary>
        public static int GetMaxID(string FieldName, string TableName)
        {
            return GetMaxID(FieldName, TableName, "");
        }
        public static int GetMaxID(string FieldName, string TableName, string strWhere)
        {
            object obj = GetSingle("select max(" + FieldName + ")+1 from " + TableName + (string.IsNullOrEmpty(strWhere) ? "" : " where " + strWhere));
            return obj == null ? 1 : Convert.ToInt32(obj);
        }
        /// <summary>
        /// 表是否存在
        /// </summary>
        public static bool TabExists(string TableName)
        {
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@name", TableName));
            object obj = GetSingle("select count(1) from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @name", parms);
            return obj != null && Convert.ToInt32(obj) > 0;
        }
        #endregion
    }
}
