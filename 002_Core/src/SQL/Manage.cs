using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Newtonsoft.Json;

namespace Core.SQL
{
    /// <summary>
    /// All members are static and the class keeps no fields. Each call takes its port, admin
    /// credentials and target names from the SqlManage argument.
    /// </summary>
    public class Manage
    {
        /// <summary>
        /// 测试SQLServer连接
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static bool TestSQLServer( CommonLib.Model.SqlManage MSSQL)
        {
            // Success means the port, login and password all work. Any exception from building the
            // connection or running the probe query lands in the catch and turns into false.
            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
                // The query's result is discarded. It is there only so the helper actually reaches
                // the server with these credentials.
                helper.GetSingle("SELECT name FROM master..sysdatabases");
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }


        /// <summary>
        /// 转义方括号内的对象名
        /// </summary>
        private static string SafeName(string value)
        {
            // Doubles each closing bracket so the value stays inside a [..] delimited identifier;
            // for example, "a]b" becomes "a]]b". A null value is returned unchanged.
            return value == null ? value : value.Replace("]", "]]");
        }


        /// <summary>
        /// 转义单引号内的字符串
        /// </summary>
        private static string SafeText(string value)
        {
            // Doubles each single quote so the value fits inside a '...' or N'...' literal; for
            // example, "it's" becomes "it''s". A null value is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }


        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <returns></returns>
        public static bool CreateDB(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                // Connects to master because the target database does not exist yet.
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";

                // Replaces Constant.Link with backslashes and forces a trailing backslash so
                // DBName can be appended directly; for example, "D:\Data" becomes "D:\Data\". An
                // empty SQLFilePath makes Substring throw, and the method returns false.
                string FilePath = MSSQL.SQLFilePath.Replace(Constant.Link, "\\");

                if (FilePath.Substring(FilePath.Length - 1, 1) != "\\") { FilePath = FilePath + "\\"; }

                // Creates DBName.MDF and DBName_log.LDF in that folder, with initial sizes of
                // db_MaxSize and lg_MaxSize in MB. ClearDBLog finds the log file by this same
                // "<DBName>_log" logical name.
                helper.ExecuteSql(
                    @"CREATE DATABASE ["
                    + SafeName(MSSQL.DBName) + @"] ON
                        Primary
                        ( NAME = N'" + SafeText(MSSQL.DBName) + "',FILENAME =N'" + SafeText(FilePath) + SafeText(MSSQL.DBName) + @".MDF' , SIZE = " + MSSQL.db_MaxSize + @"MB , FILEGROWTH = 10240KB )
                        LOG ON
                        ( NAME = N'" + SafeText(MSSQL.DBName) + "_log', FILENAME = N'" + SafeText(FilePath) + SafeText(MSSQL.DBName) + @"_log.LDF' , SIZE = " + MSSQL.lg_MaxSize + @"MB , FILEGROWTH = 10%)
                        COLLATE Chinese_PRC_CI_AS");

                return true;
            }
            catch (Exception ex)
            {
                //写错误日记
                try
                {
                    // The path is rebuilt here because the first copy is scoped to the try block.
                    // If the original failure came from this normalization, it throws again here,
                    // the inner catch drops it, and nothing is logged.
                    string FilePath = MSSQL.SQLFilePath.Replace(Constant.Link, "\\");

                    if (FilePath.Substring(FilePath.Length - 1, 1) != "\\") { FilePath = FilePath + "\\"; }

                    // The logged statement is built from the raw values, so it differs from the
                    // executed text whenever a name contains ] or '.
                    Log.WriteLog(ex.ToString() +
                        Environment.NewLine +
                        @"CREATE DATABASE ["
                    + MSSQL.DBName + @"] ON
                        Primary
                        ( NAME = N'" + MSSQL.DBName + "',FILENAME =N'" + FilePath + MSSQL.DBName + @".MDF' , SIZE = " + MSSQL.db_MaxSize + @"MB , FILEGROWTH = 10240KB )
                        LOG ON
                        ( NAME = N'" + MSSQL.DBName + "_log', FILENAME = N'" + FilePath + MSSQL.DBName + @"_log.LDF' , SIZE = " + MSSQL.lg_MaxSize + @"MB , FILEGROWTH = 10%)
                        COLLATE Chinese_PRC_CI_AS");
                }
                catch (Exception)
                {

                }
                // Callers only ever see false; any detail is in the log.
                return false;
            }
        }

        /// <summary>
        /// 创建SQL用户
        /// </summary>
        /// <returns></returns>
        public static bool CreateSQLUser(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";

                // Caps the number of databases on the instance, and system databases count because
                // sys.databases lists them. For example, with PublicSN.DataBaseNum at 10 and 10
                // rows present, no login is created and false returns without a log entry.
                DataRowCollection rows = helper.Query("select name from sys.databases").Tables[0].Rows;
                if (rows.Count >= PublicSN.DataBaseNum)
                {
                    return false;
                }
                // check_policy=off makes the server skip its password policy check for this
                // password. The login's default database is DBName.
                helper.ExecuteSql("Create login [" + SafeName(MSSQL.SQLUser) + "] with password='" + SafeText(MSSQL.SQLPwd) + "' ,default_database=[" + SafeName(MSSQL.DBName) + "], check_policy=off");

                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 设置数据库SQL账户权限
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static bool SetACL(CommonLib.Model.SqlManage MSSQL)
        {

            DbHelperSQL helper = new DbHelperSQL();
            // Connects inside DBName rather than master because the fallback's sp_addrolemember
            // acts on users of the current database.
            helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=" + MSSQL.DBName + ";User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";


            try
            {
                // The first choice makes the login the database owner, which maps it to dbo inside
                // DBName.
                helper.ExecuteSql("ALTER AUTHORIZATION ON DATABASE::[" + SafeName(MSSQL.DBName) + "] TO [" + SafeName(MSSQL.SQLUser) + "]");
            }
            catch (Exception ex1)
            {
                Log.WriteLog(ex1.ToString() + "设置数据库SQL账户(ALTER AUTHORIZATION ON DATABASE::[" + MSSQL.DBName + "] TO [" + MSSQL.SQLUser + "])权限拉取权限失败，使用方法2");

                //如果失败，尝试为其赋予 dbowner db_backupoperator 等用户角色

                try
                {
                    // This fallback runs only if ALTER AUTHORIZATION throws. sp_addrolemember
                    // takes a database user, so it succeeds only if a user named SQLUser already
                    // exists in DBName. Both EXEC statements go in one batch.
                    helper.ExecuteSql("EXEC sp_addrolemember 'db_owner', '" + SafeText(MSSQL.SQLUser) + "'\r\n" +
                        "EXEC sp_addrolemember 'db_backupoperator', '" + SafeText(MSSQL.SQLUser) + "'");
                }
                catch (Exception ex2)
                {
                    Log.WriteLog(ex2.ToString() + Environment.NewLine + "设置数据库SQL账户(2)(ALTER AUTHORIZATION ON DATABASE::[" + MSSQL.DBName + "] TO [" + MSSQL.SQLUser + "])权限拉取权限失败，也使用方法2 用户权限无法授权");
                    return false;
                }
            }

            try
            {
                // Runs after either ownership path has succeeded. Failing here still returns false
                // even though the database rights were already granted, so callers cannot tell the
                // two failures apart.
                helper.ExecuteSql("EXEC sp_addsrvrolemember '" + SafeText(MSSQL.SQLUser) + "', 'processadmin'");
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.ToString() + Environment.NewLine +
                    "设置数据库SQL账户(EXEC sp_addsrvrolemember '" + MSSQL.SQLUser + "', 'processadmin')拉取权限失败");
                return false;
            }



            return true;
        }


        /// <summary>
        /// 移除数据库SQL账户权限
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static bool DelAccess(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                // Hands ownership of DBName back to ManageUser. DROP LOGIN fails while the login
                // still owns a database, so this step matters before DropSQLUser. Exceptions are
                // swallowed without logging.
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=" + MSSQL.DBName + ";User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";

                helper.ExecuteSql("ALTER AUTHORIZATION ON DATABASE::[" + SafeName(MSSQL.DBName) + "] TO [" + SafeName(MSSQL.ManageUser) + "]");

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }



        /// <summary>
        /// 移除数据库SQL账户Cteate Login  Database User
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static bool DropSQLUser(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                // Drops only the server-level login. A database user mapped to it inside DBName
                // goes away only when the database itself is dropped.
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";

                helper.ExecuteSql("DROP LOGIN  [" + SafeName(MSSQL.SQLUser) + "]");

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }



        /// <summary>
        /// 移除数据数据库
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static bool DropDB(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";


                // SINGLE_USER WITH ROLLBACK IMMEDIATE ends other sessions and rolls back their
                // open transactions, so the DROP that follows is not blocked by connections to
                // DBName. If the drop then fails, the database is left in single-user mode.
                helper.ExecuteSql("alter database [" + SafeName(MSSQL.DBName) + "] set single_user with rollback imMediate");

                helper.ExecuteSql("Drop database [" + SafeName(MSSQL.DBName) + "]");

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }




        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns>备份文件夹的临时FTP账号及密码</returns>
        public static CommonLib.ReturnModel BackUpData(CommonLib.Model.SqlManage MSSQL, int SQLBackType)
        {
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                // Only the string assignment sits inside this try. A wrong port or password
                // surfaces later at Query, which is outside any try, and reaches the caller as an
                // exception.
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }

            string SQLstr = "";


            // For Express, the query names the database in a three-part name; for other editions,
            // it switches context with USE in the same batch. Both read the file list of the
            // database named SQLUser, not DBName.
            if (MSSQL.Edition == ((int)CommonLib.Enums.SqlEdition.SqlExpress).ToString())
            {
                SQLstr = @"select size,physical_name from [" + SafeName(MSSQL.SQLUser) + @"].sys.database_files;";
            }
            else
            {
                SQLstr = @"use [" + SafeName(MSSQL.SQLUser) + @"] select size,physical_name from sys.database_files;";
            }


            DataRowCollection rows = helper.Query(SQLstr).Tables[0].Rows;


            // With no rows there is no file path to derive a folder from, so the method stops
            // before touching the disk.
            if (rows.Count <= 0)
            {
                Model.ReturnState = false;
                Model.BackInfo = "未读取到有效的 数据库文件/数据库日志 文件地址";
                return Model;
            }


            // Derives the folder of the first file; for example, "D:\Data\shop.mdf" splits into
            // "D:", "Data" and "shop.mdf", and the loop joins all but the last into "D:\Data\".
            // The backup folder is that path plus SQLUser, Constant.BackUpFile and a timestamp to
            // the second.
            string FilePath = rows[0]["physical_name"].ToString();
            string[] path = FilePath.Split('\\');
            string DataPath = "";


            for (int i = 0; i < path.Length - 1; i++)
            {
                DataPath = DataPath + path[i] + "\\";
            }

            FilePath = DataPath + MSSQL.SQLUser + Constant.BackUpFile + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");


            // The folder is created from this process, so it lands in the same place as the
            // server's files because both are on the local machine.
            if (!Directory.Exists(FilePath)) { Directory.CreateDirectory(FilePath); }


            // The .bak file name uses a second DateTime.Now call, so its timestamp can be a second
            // later than the folder name's.
            if (SQLBackType == (int)CommonLib.Enums.SQLBackType.BakFile)  //备份文件
            {

                SQLstr =
                   @" BACKUP DATABASE [" + SafeName(MSSQL.DBName) + @"] 
                    TO DISK = N'" + SafeText(FilePath) + @"\" + SafeText(MSSQL.DBName) + Constant.BackUpFile + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + @".bak'";

                helper.ExecuteSql(SQLstr);
            }

            else   //复制 数据库文件，日志文件
            {
                // Copying live files needs the database offline so they are closed and consistent.
                // The finally block brings it back online even when a copy throws, and the
                // exception then propagates.
                helper.ExecuteSql("alter database [" + SafeName(MSSQL.DBName) + @"] set offline");

                try
                {
                    foreach (DataRow RowItem in rows)
                    {
                        string DataFile = RowItem["physical_name"].ToString();
                        // Keeps each file name and swaps the DataPath prefix for the new folder;
                        // for example, "D:\Data\shop.mdf" becomes "<folder>\shop.mdf".
                        File.Copy(DataFile, DataFile.Replace(DataPath, FilePath + "\\"));
                    }
                }
                finally
                {
                    SQLstr = "alter database [" + SafeName(MSSQL.DBName) + @"] set online";

                    helper.ExecuteSql(SQLstr);
                }
            }



            Model.ReturnState = true;
            // On success, BackInfo holds the string array of FTP user name and password, read-only
            // over the backup folder, not a message.
            Model.BackInfo = CreateTempFtp(FilePath, true, 0);
            return Model;
        }


        /// <summary>
        /// Creates an empty, timestamped folder beside the files of the database named SQLUser,
        /// using the same path rule as BackUpData. It then opens a writable FTP account on that
        /// folder, and ReStoreDataBase later finds the folder through that account's HomeDir.
        /// </summary>
        public static CommonLib.ReturnModel CreateReStoreFTP(CommonLib.Model.SqlManage MSSQL)
        {
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }


            string SQLstr = "";


            if (MSSQL.Edition == ((int)CommonLib.Enums.SqlEdition.SqlExpress).ToString())
            {
                SQLstr = @"select size,physical_name from [" + SafeName(MSSQL.SQLUser) + @"].sys.database_files;";
            }
            else
            {
                SQLstr = @"use [" + SafeName(MSSQL.SQLUser) + @"] select size,physical_name from sys.database_files;";
            }


            DataRowCollection fileRows = helper.Query(SQLstr).Tables[0].Rows;


            if (fileRows.Count <= 0)
            {
                Model.ReturnState = false;
                Model.BackInfo = "未读取到有效的 数据库文件/数据库日志 文件地址";
                return Model;
            }




            string FilePath = fileRows[0]["physical_name"].ToString();
            string[] path = FilePath.Split('\\');
            string DataPath = "";


            for (int i = 0; i < path.Length - 1; i++)
            {
                DataPath = DataPath + path[i] + "\\";
            }

            FilePath = DataPath + MSSQL.SQLUser + Constant.BackUpFile + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");


            if (!Directory.Exists(FilePath)) { Directory.CreateDirectory(FilePath); }




            Model.ReturnState = true;
            // The upload quota is the sum of both configured sizes; for example, db_MaxSize 500
            // plus lg_MaxSize 100 allows 600 MB.
            Model.BackInfo = CreateTempFtp(FilePath, false, MSSQL.db_MaxSize + MSSQL.lg_MaxSize);
            return Model;

        }



        /// <summary>
        /// Creates an FTP account locked to FloderPath that expires one day after creation, and
        /// returns {user, password}. The user name is "sbf" plus a timestamp to the second, so two
        /// calls within the same second produce the same name.
        /// </summary>
        public static string[] CreateTempFtp(string FloderPath, bool ReadOnly, int MaxSize)
        {
            CommonLib.Model.Ftp Ftp = new CommonLib.Model.Ftp();
            string pwd = CommonLib.Helper.RandNum(6);
            string User = "sbf" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");


            // Read-only accounts get no quota; writable accounts get a quota of MaxSize megabytes.
            if (ReadOnly)
            {
                Ftp.QuotaEnable = false;
                Ftp.QuotaMax = "255";
                Ftp.Access = FloderPath + "|RL";
            }
            else
            {
                Ftp.QuotaEnable = true;
                // The long factors keep the byte count from overflowing int. For example, 3000 MB
                // gives 3,145,728,000, which is above int.MaxValue.
                Ftp.QuotaMax = (MaxSize * 1024L * 1024L).ToString();
                Ftp.Access = FloderPath + "|RWAMELCDP";
            }


            Ftp.ChangePass = false;
            Ftp.Disable = false;
            Ftp.Expiration = DateTime.Now.AddDays(1);
            Ftp.Free = 5;
            Ftp.HomeDir = FloderPath;
            Ftp.HostId = 0;
            Ftp.LockHomeDir = true;
            Ftp.MaxDown = 1048576;
            Ftp.MaxUp = 1048576;
            Ftp.MaxUsers = -1;
            Ftp.Password = pwd;
            Ftp.Sameip = 10;
            Ftp.Timeout = -1;
            Ftp.User = User;

            // The return value of CreateUser is not checked; the credentials are returned either
            // way.
            ServU.Control.CreateUser(Ftp);

            string[] temp1 = new string[2];
            temp1[0] = User;
            temp1[1] = pwd;
            return temp1;
        }





        /// <summary>
        /// Shrinks DBName's log in three steps: it switches to SIMPLE recovery so the inactive log
        /// can be truncated, shrinks "&lt;DBName&gt;_log" toward 1 MB, then returns to FULL. If the
        /// shrink throws, the third step is skipped and the database stays in SIMPLE recovery.
        /// </summary>
        public static bool ClearDBLog(CommonLib.Model.SqlManage MSSQL)
        {
            try
            {
                DbHelperSQL helper = new DbHelperSQL();
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=" + MSSQL.DBName + ";User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";


                helper.ExecuteSql("ALTER DATABASE [" + SafeName(MSSQL.DBName) + @"] 
                                        SET RECOVERY SIMPLE WITH NO_WAIT");


                helper.ExecuteSql("DBCC SHRINKFILE(N'" + SafeText(MSSQL.DBName) + "_log' ,1);");


                helper.ExecuteSql("ALTER DATABASE [" + SafeName(MSSQL.DBName) + @"] 
                                        SET RECOVERY full WITH NO_WAIT");


                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }




        /// <summary>
        /// Reads the file list of the database named SQLUser. On success, BackInfo holds a two-item
        /// string array: log size in MB at [0] and data size in MB at [1], and a side with no file
        /// stays "".
        /// </summary>
        public static CommonLib.ReturnModel GetUsedSize(CommonLib.Model.SqlManage MSSQL)
        {
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }

            string SQLstr = "";

            if (MSSQL.Edition == ((int)CommonLib.Enums.SqlEdition.SqlExpress).ToString())
            {
                SQLstr = @"select size,physical_name from [" + SafeName(MSSQL.SQLUser) + @"].sys.database_files;";
            }
            else
            {
                SQLstr = @"use [" + SafeName(MSSQL.SQLUser) + @"] select size,physical_name from sys.database_files;";
            }


            DataRowCollection rows = helper.Query(SQLstr).Tables[0].Rows;


            if (rows.Count <= 0)
            {
                Model.ReturnState = false;
                Model.BackInfo = "未读取到有效的 数据库文件/数据库日志 文件地址";
                return Model;
            }




            string[] Model_size = new string[2];
            Model_size[0] = "";
            Model_size[1] = "";


            foreach (DataRow item in rows)
            {
                // A path that contains Constant.LDF after lowercasing counts as log; any other
                // path counts as data. With several files of one kind, the last row wins.
                if (item["physical_name"].ToString().ToLower().Contains(Constant.LDF))
                {
                    // The size column is in 8 KB pages, so dividing by 128 gives MB; for example,
                    // 2560 pages becomes 20 and 100 pages becomes 0.78.
                    Model_size[0] = Math.Round((CommonLib.ToObj.GetDecimal(item["size"].ToString(), 0) / 128), 2).ToString();
                }
                else
                {
                    Model_size[1] = Math.Round((CommonLib.ToObj.GetDecimal(item["size"].ToString(), 0) / 128), 2).ToString();
                }
            }


            Model.ReturnState = true;
            Model.BackInfo = Model_size;
            return Model;

        }



        /// <summary>
        /// Restores DBName from the files uploaded to ftpUser's home folder, either a single .bak
        /// or an .mdf/.ldf pair. The restored files are written over the current file locations,
        /// and rights are then reapplied with SetACL.
        /// </summary>
        public static CommonLib.ReturnModel ReStoreDataBase(CommonLib.Model.SqlManage MSSQL, string ftpUser)
        {
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }




            string SQLstr = "";

            if (MSSQL.Edition == ((int)CommonLib.Enums.SqlEdition.SqlExpress).ToString())
            {
                SQLstr = @"select size,physical_name from [" + SafeName(MSSQL.SQLUser) + @"].sys.database_files;";
            }
            else
            {
                SQLstr = @"use [" + SafeName(MSSQL.SQLUser) + @"] select size,physical_name from sys.database_files;";
            }


            DataRowCollection rows = helper.Query(SQLstr).Tables[0].Rows;


            // Both a data path and a log path are needed as restore targets, so fewer than two
            // files stops here.
            if (rows.Count < 2)
            {
                Model.ReturnState = false;
                Model.BackInfo = "数据库文件缺失异常，正常有 2个文件，只有 " + rows.Count + " 个；";
                return Model;
            }



            // After the loop, files[0] holds the log path and files[1] the data path. A path whose
            // last four characters, lowercased, equal Constant.MDF is data; every other path
            // counts as log.
            string[] files = new string[2];
            files[0] = "";
            files[1] = "";

            foreach (DataRow item in rows)
            {
                string filepath = item["physical_name"].ToString();
                if (filepath.Substring(filepath.Length - 4, 4).ToLower() == Constant.MDF)
                {
                    files[1] = filepath;
                }
                else
                {
                    files[0] = filepath;
                }
            }


            // A null result means the folder held the wrong set of files. An empty list means the
            // account or its folder was not found.
            List<string> ftpfiles = GetSqlFtpFile(ftpUser);

            if (ftpfiles == null)
            {
                Model.ReturnState = false;
                Model.BackInfo = "ftp 提供的还原数据文件异常";
                return Model;
            }

            if (ftpfiles.Count == 0)
            {
                Model.ReturnState = false;
                Model.BackInfo = "ftp 提供的还原数据文件异常";
                return Model;
            }


            // A single file has already been checked by GetSqlFtpFile to end in Constant.Bak.
            if (ftpfiles.Count == 1)
            {
                //提供的是bak文件

                DataRowCollection logfilerows = helper.Query("select database_name from msdb.dbo.backupset").Tables[0].Rows;

                try
                {
                    // The database goes offline before the backup is read. If reading fails, the
                    // catch puts it back online so a bad .bak does not leave it unreachable.
                    helper.ExecuteSql("alter database [" + SafeName(MSSQL.DBName) + @"] set offline");

                    // RESTORE FILELISTONLY returns one row per file in the backup, with its
                    // LogicalName and Type, and replaces the rows read from msdb above.
                    logfilerows = helper.Query("Restore FileListOnly FROM Disk ='" + SafeText(ftpfiles[0]) + @"'").Tables[0].Rows;

                }
                catch (Exception ex)
                {
                    helper.ExecuteSqlAndClearConn("alter database [" + SafeName(MSSQL.DBName) + @"] set online");
                    Model.ReturnState = false;
                    Model.BackInfo = "获取备份bak文件内 分文件情况失败";
                    return Model;
                }


                if (logfilerows.Count <= 0)
                {
                    Model.ReturnState = false;
                    Model.BackInfo = "备份包内 文件分布情况异常";
                    return Model;
                }

                string data_FileLogicName = "";
                string log_FileLogicName = "";
                foreach (DataRow NewItem in logfilerows)
                {
                    // Type "L" marks the log file, and any other type counts as data. Only the
                    // last name of each kind is kept.
                    if (NewItem["Type"].ToString().ToLower() == "l")
                    {
                        log_FileLogicName = NewItem["LogicalName"].ToString();
                    }
                    else
                    {
                        data_FileLogicName = NewItem["LogicalName"].ToString();
                    }


                }

                // WITH MOVE maps the backup's logical names onto the existing physical paths. The
                // restored files therefore replace the current ones in place, whatever folder the
                // backup was taken from.
                string SQL = "Restore database [" + SafeName(MSSQL.DBName) + @"] from disk ='" + SafeText(ftpfiles[0]) + @"' 
                              WITH move '" + SafeText(data_FileLogicName) + @"'to '" + SafeText(files[1]) + @"'
                              ,move '" + SafeText(log_FileLogicName) + @"'to '" + SafeText(files[0]) + @"'";


                try
                {
                    helper.ExecuteSql(SQL);

                    helper.ExecuteSqlAndClearConn("alter database [" + SafeName(MSSQL.DBName) + @"] set online");
                }
                catch (Exception ex)
                {
                    Log.WriteLog(ex.ToString() + Environment.NewLine + SQL);
                    helper.ExecuteSqlAndClearConn("alter database [" + SafeName(MSSQL.DBName) + @"] set online");
                    Model.ReturnState = false;
                    Model.BackInfo = "还原数据库文件出现异常";
                    return Model;
                }



                // A restore brings back the owner and users stored in the backup, so SetACL runs
                // again for SQLUser. A false here still leaves the data restored.
                if (!SetACL(MSSQL))
                {
                    Model.ReturnState = false;
                    Model.BackInfo = "数据库已还原,但修改权限出现异常";
                    return Model;
                }

                Model.ReturnState = true;
                Model.BackInfo = "还原数据库成功";
                return Model;
            }


            // Two files are an .mdf/.ldf pair. Each one overwrites its current counterpart while
            // the database is offline, and the finally block brings the database back online even
            // if a copy throws.
            if (ftpfiles.Count == 2)
            {
                //提供的文件为  .mdf   .ldf

                helper.ExecuteSql("alter database [" + SafeName(MSSQL.DBName) + @"] set offline");

                try
                {
                    foreach (string filepath in ftpfiles)
                    {
                        if ((filepath.ToLower().Substring(filepath.Length - 4, 4) == Constant.MDF))
                        {
                            File.Copy(filepath, files[1], true);
                        }
                        else
                        {
                            File.Copy(filepath, files[0], true);
                        }
                    }
                }
                finally
                {
                    helper.ExecuteSqlAndClearConn("alter database [" + SafeName(MSSQL.DBName) + @"] set online");
                }

                if (!SetACL(MSSQL))
                {
                    Model.ReturnState = false;
                    Model.BackInfo = "数据库已还原,但修改权限出现异常";
                    return Model;
                }

                Model.ReturnState = true;
                Model.BackInfo = "还原数据库成功";
                return Model;
            }


            Model.ReturnState = false;
            Model.BackInfo = "还原数据库出现异常";
            return Model;
        }


        /// <summary>
        /// 获取SQL库 文件情况
        /// </summary>
        /// <param name="ftpUser"></param>
        /// <returns></returns>
        public static List<string> GetSqlFtpFile(string ftpUser)
        {
            // Looks up the FTP account by name and lists only the files directly in its home
            // folder, not subfolders. The list is returned only when those files form a valid
            // restore set.
            List<string> ResoluteFiles = new List<string>();

            CommonLib.Model.Ftp ftp = ServU.Control.GetFTPUser(ftpUser);

            // A missing account or folder yields an empty list rather than null; ReStoreDataBase
            // handles both outcomes.
            if (ftp == null) { return ResoluteFiles; }


            string sqlFilePath = ftp.HomeDir;

            if (!Directory.Exists(sqlFilePath)) { return ResoluteFiles; }


            string[] files = Directory.GetFiles(sqlFilePath);
            foreach (var item in files)
            {
                ResoluteFiles.Add(item);
            }



            // One file must end in Constant.Bak; two files must be one Constant.MDF and one
            // Constant.LDF, in either order, compared lowercased. Zero files or more than two fall
            // through to null.
            switch (ResoluteFiles.Count)
            {
                case 1:
                    if (ResoluteFiles[0].Substring(ResoluteFiles[0].Length - 4, 4).ToLower() != Constant.Bak) { return null; }
                    return ResoluteFiles;
                case 2:
                    //case  "1.MDF 2.LDF"
                    string aa = ResoluteFiles[0].ToLower();
                    string bb = ResoluteFiles[1].ToLower();

                    if ((aa.Substring(aa.Length - 4, 4) == Constant.MDF && bb.Substring(bb.Length - 4, 4) == Constant.LDF) ||
                         (bb.Substring(bb.Length - 4, 4) == Constant.MDF && aa.Substring(aa.Length - 4, 4) == Constant.LDF))
                    {
                        return ResoluteFiles;
                    }
                    return null;
            }
            return null;
        }



        /// <summary>
        /// 更改数据库文件大小
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel ChangetMaxSize(CommonLib.Model.SqlManage MSSQL)
        {
            // Resizes the log file, then the data file, of the database named SQLUser, addressing
            // them by the logical names "<SQLUser>_log" and "<SQLUser>". These match CreateDB's
            // names only when SQLUser equals DBName. Both Edition branches run the same
            // statements.
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }

            try
            {
                if (MSSQL.Edition == ((int)CommonLib.Enums.SqlEdition.SqlExpress).ToString())
                {
                    // If the data resize throws after the log resize succeeded, the log keeps its
                    // new size and the result is still Constant.Error.
                    helper.ExecuteSql(@"ALTER DATABASE [" + SafeName(MSSQL.SQLUser) + "] MODIFY FILE ( NAME = N'" + SafeText(MSSQL.SQLUser) + "_log', SIZE = " + MSSQL.lg_MaxSize + "MB)");

                    helper.ExecuteSql(@"ALTER DATABASE [" + SafeName(MSSQL.SQLUser) + "] MODIFY FILE ( NAME = N'" + SafeText(MSSQL.SQLUser) + "', SIZE = " + MSSQL.db_MaxSize + "MB)");
                }
                else
                {
                    helper.ExecuteSql(@"ALTER DATABASE [" + SafeName(MSSQL.SQLUser) + "] MODIFY FILE ( NAME = N'" + SafeText(MSSQL.SQLUser) + "_log', SIZE = " + MSSQL.lg_MaxSize + "MB)");

                    helper.ExecuteSql(@"ALTER DATABASE [" + SafeName(MSSQL.SQLUser) + "] MODIFY FILE ( NAME = N'" + SafeText(MSSQL.SQLUser) + "', SIZE = " + MSSQL.db_MaxSize + "MB)");
                }


                Model.ReturnState = true;
                Model.BackInfo = Constant.Sucess;
                return Model;
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = Constant.Error;

                // Only these fields are serialized, so ManagePwd and SQLPwd stay out of the log.
                CommonLib.Helper.WriteTxtLog("变更数据库文件异常:" + JsonConvert.SerializeObject(new { MSSQL.Port, MSSQL.Edition, MSSQL.DBName, MSSQL.SQLUser, MSSQL.db_MaxSize, MSSQL.lg_MaxSize }));


                return Model;
            }

        }



        /// <summary>
        /// 修修改SQL账号 密码
        /// </summary>
        /// <param name="MSSQL"></param>
        /// <returns></returns>
        public static CommonLib.ReturnModel ChangePwd(CommonLib.Model.SqlManage MSSQL)
        {
            CommonLib.ReturnModel Model = new CommonLib.ReturnModel();

            DbHelperSQL helper = new DbHelperSQL();
            try
            {
                helper.connectionString = "Data Source=127.0.0.1," + MSSQL.Port + ";Initial Catalog=master;User ID=" + MSSQL.ManageUser + ";Password=" + MSSQL.ManagePwd + "";
            }
            catch (Exception ex)
            {
                Model.ReturnState = false;
                Model.BackInfo = "连接数据库失败";
                return Model;
            }


            try
            {
                // Changes only the password; other login settings, such as check_policy from
                // CreateSQLUser, are left as they were.
                helper.ExecuteSql("alter login [" + SafeName(MSSQL.SQLUser) + @"] with password='" + SafeText(MSSQL.SQLPwd) + "'");

                Model.ReturnState = true;
                Model.BackInfo = Constant.Sucess;
                return Model;
            }
            catch (Exception)
            {
                Model.ReturnState = false;
                Model.BackInfo = Constant.Error;
                return Model;
            }
        }
    }
}
