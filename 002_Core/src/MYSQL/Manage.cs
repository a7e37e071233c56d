using CommonLib;
using CommonLib.Model;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.MYSQL
{
    public class Manage
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling backslashes and then
        /// single quotes, so O'Brien\x becomes O''Brien\\x; null yields an empty literal.
        /// </summary>
        private static string EscapeString(string value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace(@"\", @"\\").Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in backticks and doubles any backtick inside it, so a`b becomes `a``b`;
        /// null becomes the empty identifier ``.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            if (name == null)
            {
                name = "";
            }
            return "`" + name.Replace("`", "``") + "`";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DropUser(MySQLManage MySQL)
        {

            DbHelperMySQL connection = new DbHelperMySQL();

            try
            {
                // Port and both manage credentials are placed into the connection string as given,
                // without escaping.
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // The host part is fixed to 'localhost', so only that account is dropped; if the
                // user does not exist the server raises an error and the method returns false.
                connection.ExecuteSql("drop user '" + EscapeString(MySQL.SQLUser) + "'@'localhost';");
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DropDB(MySQLManage MySQL)
        {

            DbHelperMySQL connection = new DbHelperMySQL();

            try
            {
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // If the database does not exist the statement fails and the method returns false.
                connection.ExecuteSql("drop database " + QuoteIdentifier(MySQL.DBName) + ";");
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TestSQLServer(MySQLManage MySQL)
        {

            DbHelperMySQL connection = new DbHelperMySQL();

            try
            {
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // The returned value is ignored; the query succeeding is what proves the port and
                // manage credentials work.
                connection.GetSingle("select 1;");
                return true;
            }
            catch
            {
                return false;
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateDB(MySQLManage MySQL)
        {
            try
            {
                DbHelperMySQL connection = new DbHelperMySQL();
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";

                // Lists every schema the manage account can see, which includes the server's own
                // system schemas.
                var DBCList = connection.Query("select SCHEMA_NAME from information_schema.SCHEMATA;").Tables[0].Rows;
                // Creation is refused once the schema count reaches the limit; with DataBaseNum 10
                // and 10 schemas listed, the method returns false and creates nothing.
                if (DBCList.Count >= PublicSN.DataBaseNum)
                {
                    return false;
                }
                else
                {
                    connection.ExecuteSql("create database " + QuoteIdentifier(MySQL.DBName) + " default character set utf8 collate utf8_general_ci;");
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateUserAndSetACL(MySQLManage MySQL)
        {
            try
            {
                DbHelperMySQL connection = new DbHelperMySQL();
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // On servers that accept IDENTIFIED BY in GRANT, this one statement creates the
                // account if needed, sets its password and grants every privilege on the database;
                // WITH GRANT OPTION lets that user pass those privileges on.
                connection.ExecuteSql("grant all privileges on " + QuoteIdentifier(MySQL.DBName) + ".* to '" + EscapeString(MySQL.SQLUser) + "'@'localhost' identified by '" + EscapeString(MySQL.SQLPwd) + "'  with grant option;");
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ChangePWD(MySQLManage MySQL)
        {
            try
            {
                DbHelperMySQL connection = new DbHelperMySQL();
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // PASSWORD() hashes the new password on the server before it is stored.
                connection.ExecuteSql("SET PASSWORD FOR '" + EscapeString(MySQL.SQLUser) + "'@'localhost' = PASSWORD('" + EscapeString(MySQL.SQLPwd) + "');");
                return true;
            }
            catch (Exception ex)
            {
                // The logged statement masks the password with asterisks and keeps only the
                // escaped user name.
                Log.WriteLog(ex.ToString() + System.Environment.NewLine + "SET PASSWORD FOR '" + EscapeString(MySQL.SQLUser) + "'@'localhost' = PASSWORD('******');");
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel GetDBUsedSize(MySQLManage MySQL)
        {
            ReturnModel R = new ReturnModel();
            // The replacement is case-sensitive and changes every occurrence of \MySql\bin in the
            // joined path.
            string dbpath = (MySQL.DBPath + @"\" + MySQL.DBName).Replace(@"\MySql\bin", @"\");

            if (System.IO.Directory.Exists(dbpath))
            {
                R.ReturnState = true;
                // Converts bytes to megabytes in decimal, so 5,242,880 bytes gives 5. BackInfo
                // holds this number on success but a message string on failure, so callers must
                // check ReturnState before using it.
                R.BackInfo = ((decimal)CommonLib.Helper.GetDirectoryLength(dbpath) / 1024) / 1024;
                return R;
            }
            else
            {
                R.ReturnState = false;
                R.BackInfo = "获取文件夹失败！";
                return R;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetACL(MySQLManage MySQL)
        {
            try
            {
                DbHelperMySQL connection = new DbHelperMySQL();
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // Has no IDENTIFIED BY, so the account must already exist for this grant to
                // succeed.
                connection.ExecuteSql("grant all privileges on " + QuoteIdentifier(MySQL.DBName) + ".* to '" + EscapeString(MySQL.SQLUser) + "'@'localhost';");
                return true;
            }
            catch
            {
                return false;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool REVOKEACL(MySQLManage MySQL)
        {
            try
            {
                DbHelperMySQL connection = new DbHelperMySQL();
                connection.connectionString = "server=" + "127.0.0.1" + ";port=" + MySQL.Port + ";user id=" + MySQL.ManageUser + ";password=" + MySQL.ManagePwd + ";";
                // Removes privileges on this database only; the account itself and its rights
                // elsewhere stay.
                connection.ExecuteSql("REVOKE all ON " + QuoteIdentifier(MySQL.DBName) + ".* FROM '" + EscapeString(MySQL.SQLUser) + "'@'localhost';");
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
