/*
 * Turns positional string arrays into SqlManage settings, passes them to the Manage layer that
 * does the SQL Server work, and reports the outcome as a ReturnModel holding a success flag and an
 * ErrorCode. Each public method fills a fresh SqlManage inside a try block, so a null or too-short
 * array, or any other exception while reading it, yields ReturnState false with AnalysisErr. Slots
 * 0 to 2 are ManageUser, Port and ManagePwd in every method except CreateDBAndUser, which uses its
 * own ten-slot order. Because of that shared layout, DropDBAndUser and GetUsedSize can pass their
 * own arrays to TestSQLServer as a connection pre-check. No state is kept between calls.
 */
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using Core.SQL;

namespace Core.BLL
{
    /// <summary>
    /// Class SQL.
    /// </summary>
    public class SQL
    {
        /// <summary>
        /// Changes the maximum size.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ChangeMaxSize(string[] SQLStr)
        {
            // Expects seven slots: ManageUser, Port, ManagePwd, Edition, SQLUser, db_MaxSize and
            // lg_MaxSize; the two sizes are read with GetInt32 given a default of 0.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.Edition = SQLStr[3];
                sqlsetting.SQLUser = SQLStr[4];
                sqlsetting.db_MaxSize = SQLStr[5].GetInt32(0);
                sqlsetting.lg_MaxSize = SQLStr[6].GetInt32(0);
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            // Only ReturnState of the Manage result is read; its BackInfo is replaced here by
            // ChangeSQLMaxSize or ChangeSQLMaxSizeErr.
            if (Manage.ChangetMaxSize(sqlsetting).ReturnState)
            {
                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.ChangeSQLMaxSize;
            }
            else
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.ChangeSQLMaxSizeErr;
            }
            return returnmodel;
        }
        /// <summary>
        /// Tests the SQLServer.
        /// </summary>
        /// <param name="SQLStr">SQLStr.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel TestSQLServer(string[] SQLStr)
        {
            // Reads only slots 0 to 2 and ignores anything after them, so a longer array from
            // another method can be passed in unchanged.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            // Manage.TestSQLServer gives a plain bool, which becomes SQLlinkOK or SQLlinkErr.
            if (Manage.TestSQLServer(sqlsetting))
            {
                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.SQLlinkOK;
            }
            else
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.SQLlinkErr;
            }
            return returnmodel;
        }
        /// <summary>
        /// Dels the access.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DelAccess(string[] SQLStr)
        {
            // Five slots: ManageUser, Port, ManagePwd, SQLUser and DBName.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.SQLUser = SQLStr[3];
                sqlsetting.DBName = SQLStr[4];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            // Success returns early; reaching the lines after this block means Manage.DelAccess
            // returned false.
            if (Manage.DelAccess(sqlsetting))
            {
                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.SQLDelAccess;
                return returnmodel;
            }
            returnmodel.ReturnState = false;
            returnmodel.BackInfo = ErrorCode.SQLDelAccessErr;
            return returnmodel;
        }
        /// <summary>
        /// Sets the ACL.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel SetACL(string[] SQLStr)
        {
            // Uses the same five-slot layout as DelAccess and reports with the same SQLDelAccess
            // and SQLDelAccessErr codes, so a caller reading only BackInfo cannot tell the two
            // operations apart.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.SQLUser = SQLStr[3];
                sqlsetting.DBName = SQLStr[4];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            if (Manage.SetACL(sqlsetting))
            {
                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.SQLDelAccess;
                return returnmodel;
            }
            returnmodel.ReturnState = false;
            returnmodel.BackInfo = ErrorCode.SQLDelAccessErr;
            return returnmodel;
        }
        /// <summary>
        /// Creates the database and user.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateDBAndUser(string[] SQLStr)
        {
            // Reads ten slots in this order: db_MaxSize, DBName, Edition, lg_MaxSize, ManagePwd,
            // ManageUser, Port, SQLFilePath, SQLPwd, SQLUser; an array built in the shared layout
            // would be misread here.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            #region 数据转换
            try
            {
                sqlsetting.db_MaxSize = SQLStr[0].GetInt32(0);
                sqlsetting.DBName = SQLStr[1];
                sqlsetting.Edition = SQLStr[2];
                sqlsetting.lg_MaxSize = SQLStr[3].GetInt32(0);
                sqlsetting.ManagePwd = SQLStr[4];
                sqlsetting.ManageUser = SQLStr[5];
                // Falls back to 1433, the SQL Server default port, like the other methods.
                sqlsetting.Port = SQLStr[6].GetInt32(1433);
                sqlsetting.SQLFilePath = SQLStr[7];
                sqlsetting.SQLPwd = SQLStr[8];
                sqlsetting.SQLUser = SQLStr[9];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            #endregion

            #region 测试SQL Server
            // Before creating anything, connects with the manage credentials and runs select
            // @@version; any failure while connecting, querying or reading the first row returns
            // SQLlinkErr, and no Manage call is made.
            DbHelperSQL DBH = new DbHelperSQL();
            try
            {
                var connBuilder = new SqlConnectionStringBuilder();
                // The comma form, for example "localhost,1433", is how SqlClient takes an explicit
                // TCP port in DataSource, so only a server on this machine is reached.
                connBuilder.DataSource = "localhost," + sqlsetting.Port;
                connBuilder.UserID = sqlsetting.ManageUser;
                connBuilder.Password = sqlsetting.ManagePwd;
                // The builder quotes the credential values it is given, so a password that
                // contains a semicolon stays a single value in the connection string.
                DBH.connectionString = connBuilder.ConnectionString;
                var sqlversion = DBH.Query("select @@version");
                if (sqlversion.Tables[0].Rows.Count >= 0)
                {
                    var SQLbuildNumber = sqlversion.Tables[0].Rows[0][0].ToString().GetInt32(0);//SQLbuildNumber
                }
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.SQLlinkErr;
                return returnmodel;
            }
            #endregion

            // Runs CreateDB, then CreateSQLUser, then SetACL, and stops at the first one that
            // returns false with that step's own code; this method issues no cleanup, so earlier
            // steps are not undone.
            try
            {
                if (!Manage.CreateDB(sqlsetting))
                {
                    returnmodel.ReturnState = false;
                    returnmodel.BackInfo = ErrorCode.SQLCreateDBErr;
                    return returnmodel;
                }

                if (!Manage.CreateSQLUser(sqlsetting))
                {
                    returnmodel.ReturnState = false;
                    returnmodel.BackInfo = ErrorCode.SQLCreateUserErr;
                    return returnmodel;
                }


                // An ACL failure is reported with SQLDelAccessErr, the same code the SetACL entry
                // point uses.
                if (!Manage.SetACL(sqlsetting))
                {
                    returnmodel.ReturnState = false;
                    returnmodel.BackInfo = ErrorCode.SQLDelAccessErr;
                    return returnmodel;
                }

                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.SQLCreateOK;
            }
            catch
            {
                // Exceptions from any of the three Manage calls end here as
                // SQLCreateErrorException, which keeps them apart from the false-return codes
                // above.
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.SQLCreateErrorException;
            }
            return returnmodel;
        }
        /// <summary>
        /// Drops the database and user.
        /// </summary>
        /// <param name="SQLStr">The SQLStr.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DropDBAndUser(string[] SQLStr)
        {
            // Same five-slot layout as DelAccess: ManageUser, Port, ManagePwd, SQLUser, DBName.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.SQLUser = SQLStr[3];
                sqlsetting.DBName = SQLStr[4];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            // The whole array goes to TestSQLServer, which reads slots 0 to 2 again; if the server
            // can't be reached, that ReturnModel is returned unchanged and nothing is dropped.
            ReturnModel DBTest = TestSQLServer(SQLStr);
            if (!DBTest.ReturnState)
                return DBTest;
            // The login is dropped before the database; SQLDropDB is reported only when both drops
            // succeed.
            bool userDropped = Manage.DropSQLUser(sqlsetting);
            bool dbDropped = Manage.DropDB(sqlsetting);
            // Both drops run whatever the other's result, because each is stored in its own
            // variable before the &&. For example, a failed login drop with a successful database
            // drop still removes the database but reports 命令失败.
            returnmodel.ReturnState = userDropped && dbDropped;
            returnmodel.BackInfo = returnmodel.ReturnState ? ErrorCode.SQLDropDB : ErrorCode.命令失败;
            return returnmodel;
        }
        /// <summary>
        /// Backups the data.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel BackUpData(string[] SQLStr)
        {
            // Six setting slots like ReStoreDataBase, plus BackTime in slot 6, read with GetInt32
            // given a default of 0.
            ReturnModel returnmodel = new ReturnModel();
            var sqlsetting = new SqlManage();
            var BackTime = 0;
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.Edition = SQLStr[3];
                sqlsetting.SQLUser = SQLStr[4];
                sqlsetting.DBName = SQLStr[5];
                BackTime = SQLStr[6].GetInt32(0);
                
                // The Manage result is returned as it is; because the call sits inside the try, an
                // exception during the backup is also reported as AnalysisErr.
                return Manage.BackUpData(sqlsetting, BackTime);
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }

        }
        /// <summary>
        /// Clears the database log.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ClearDBLog(string[] SQLStr)
        {
            // Four slots: ManageUser, Port, ManagePwd and DBName.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.DBName = SQLStr[3];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            if (Manage.ClearDBLog(sqlsetting))
            {
                returnmodel.ReturnState = true;
                returnmodel.BackInfo = ErrorCode.DBClearLog;
                return returnmodel;
            }
            // ReturnState stays true even when Manage.ClearDBLog returns false; only BackInfo
            // tells the two outcomes apart, DBClearLog against DBClearLogNo.
            returnmodel.ReturnState = true;
            returnmodel.BackInfo = ErrorCode.DBClearLogNo;
            return returnmodel;
        }
        /// <summary>
        /// Gets the size of the used.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel GetUsedSize(string[] SQLStr)
        {
            // Four slots: ManageUser, Port, ManagePwd and SQLUser.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.SQLUser = SQLStr[3];
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
            // Connection pre-check as in DropDBAndUser; after it passes, the ReturnModel from
            // Manage.GetUsedSize is returned unchanged.
            ReturnModel DBTest = TestSQLServer(SQLStr);
            if (!DBTest.ReturnState)
                return DBTest;
            var Usedsize = Manage.GetUsedSize(sqlsetting);
            return Usedsize;
        }
        /// <summary>
        /// Creates the re store FTP.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateReStoreFTP(string[] SQLStr)
        {
            // Same seven-slot layout as ChangeMaxSize, with no DBName; the Manage call is inside
            // the try, so its exceptions are also reported as AnalysisErr.
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.Edition = SQLStr[3];
                sqlsetting.SQLUser = SQLStr[4];
                sqlsetting.db_MaxSize = SQLStr[5].GetInt32(0);
                sqlsetting.lg_MaxSize = SQLStr[6].GetInt32(0);
                return Manage.CreateReStoreFTP(sqlsetting);
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
        }
        /// <summary>
        /// Res the store data base.
        /// </summary>
        /// <param name="SQLStr">The SQL settings.</param>
        /// <returns>ReturnModel.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ReStoreDataBase(string[] SQLStr)
        {
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();
            try
            {
                // Slots 0 to 5 match BackUpData, and slot 6 holds the path passed to
                // Manage.ReStoreDataBase; an exception from the restore call is also reported as
                // AnalysisErr.
                var Path = "";
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.Edition = SQLStr[3];
                sqlsetting.SQLUser = SQLStr[4];
                sqlsetting.DBName = SQLStr[5];
                Path = SQLStr[6];
                return Manage.ReStoreDataBase(sqlsetting, Path);
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
        }
        /// <summary>
        /// Reads SQLUser and SQLPwd from slots 3 and 4 after the three shared manage slots and
        /// returns the result of Manage.ChangePwd unchanged; any exception, whether from parsing or
        /// from the call, becomes AnalysisErr.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ChangePwd(string[] SQLStr)
        {
            ReturnModel returnmodel = new ReturnModel();
            SqlManage sqlsetting = new SqlManage();

            try
            {
                sqlsetting.ManageUser = SQLStr[0];
                sqlsetting.Port = SQLStr[1].GetInt32(1433);
                sqlsetting.ManagePwd = SQLStr[2];
                sqlsetting.SQLUser = SQLStr[3];
                sqlsetting.SQLPwd = SQLStr[4];
                return Manage.ChangePwd(sqlsetting);
            }
            catch
            {
                returnmodel.ReturnState = false;
                returnmodel.BackInfo = ErrorCode.AnalysisErr;
                return returnmodel;
            }
        }
    }
}
