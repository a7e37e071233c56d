/*
 * Unpacks positional string arrays into a MySQLManage settings object and forwards them to
 * Core.MYSQL.Manage to test the server, create or drop databases and users, change passwords and
 * change privileges. Each outcome is wrapped in a ReturnModel. Every method except TestSQLServer
 * reads its array inside a try block, so a short array returns MySQL_Params_EX. Most methods take
 * the admin user, port and admin password from indices 0–2, but CreateDBAndUser uses its own
 * order. DropDBAndUser runs TestSQLServer on the same array before it drops anything.
 */
using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using Core.MYSQL;
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace Core.BLL
{
	public class MySQL
	{
		/// <summary>
		/// Reads [ManageUser, Port, ManagePwd, DBPath] without a try block, so a short array throws
		/// to the caller. 3306 is given to ToObj.GetInt32 as the default port. DBPath must be an
		/// existing directory before the server is asked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel TestSQLServer(string[] SqlStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			mySQLManage.ManageUser = SqlStr[0];
			mySQLManage.Port = ToObj.GetInt32(SqlStr[1], 3306);
			mySQLManage.ManagePwd = SqlStr[2];
			mySQLManage.DBPath = SqlStr[3];
			if (!System.IO.Directory.Exists(mySQLManage.DBPath))
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_DBPath_NOTEXITS;
				return returnModel;
			}
			if (Core.MYSQL.Manage.TestSQLServer(mySQLManage))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.MySQL_Test_Success;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.MySQL_Test_Error;
			return returnModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel DropDBAndUser(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.ManageUser = SQLStr[0];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[1], 3306);
				mySQLManage.ManagePwd = SQLStr[2];
				mySQLManage.DBPath = SQLStr[3];
				mySQLManage.SQLUser = SQLStr[4];
				mySQLManage.DBName = SQLStr[5];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			// TestSQLServer reads indices 0–3 of the same array, and the block above has already
			// shown they are present. A failed check is returned unchanged and nothing is dropped.
			ReturnModel serverCheck = TestSQLServer(SQLStr);
			if (!serverCheck.ReturnState)
			{
				return serverCheck;
			}
			// The database is dropped before its user. Success is reported once the server check
			// has passed, whatever DropDB and DropUser return.
			Core.MYSQL.Manage.DropDB(mySQLManage);
			Core.MYSQL.Manage.DropUser(mySQLManage);
			returnModel.ReturnState = true;
			returnModel.BackInfo = ErrorCode.MySQL_Del_Success;
			return returnModel;
		}

		/// <summary>
		/// Expects [ManageUser, Port, ManagePwd, DBPath, DBName]. Manage's ReturnModel is returned
		/// as is, so its state and content are defined there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel GetDBUsedSize(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.ManageUser = SQLStr[0];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[1], 3306);
				mySQLManage.ManagePwd = SQLStr[2];
				mySQLManage.DBPath = SQLStr[3];
				mySQLManage.DBName = SQLStr[4];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			return Core.MYSQL.Manage.GetDBUsedSize(mySQLManage);
		}

		/// <summary>
		/// Expects [ManageUser, Port, ManagePwd, SQLUser, SQLPwd]. BackInfo is literal success or
		/// failure text rather than an ErrorCode value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel ChangePWD(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.ManageUser = SQLStr[0];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[1], 3306);
				mySQLManage.ManagePwd = SQLStr[2];
				mySQLManage.SQLUser = SQLStr[3];
				mySQLManage.SQLPwd = SQLStr[4];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			if (Core.MYSQL.Manage.ChangePWD(mySQLManage))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = "修改密码成功";
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = "修改密码失败";
			return returnModel;
		}

		/// <summary>
		/// Expects [DBName, ManagePwd, ManageUser, Port, SQLPwd, SQLUser], an order unlike the
		/// other methods here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel CreateDBAndUser(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.DBName = SQLStr[0];
				mySQLManage.ManagePwd = SQLStr[1];
				mySQLManage.ManageUser = SQLStr[2];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[3], 3306);
				mySQLManage.SQLPwd = SQLStr[4];
				mySQLManage.SQLUser = SQLStr[5];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			DbHelperMySQL dbHelperMySQL = new DbHelperMySQL();
			try
			{
				dbHelperMySQL.connectionString = "server=127.0.0.1;Port=" + mySQLManage.Port + ";database=mysql;UID=" + mySQLManage.ManageUser + ";password=" + mySQLManage.ManagePwd;
				DataSet dataSet = dbHelperMySQL.Query("select count(*) as Count from user");
				if (dataSet.Tables[0].Rows.Count >= 0)
				{
					ToObj.GetInt32(dataSet.Tables[0].Rows[0]["Count"].ToString(), 0);
				}
			}
			catch (Exception ex)
			{
				string shownConnection = dbHelperMySQL.connectionString ?? "";
				int passwordIndex = shownConnection.IndexOf(";password=", StringComparison.OrdinalIgnoreCase);
				if (passwordIndex >= 0)
				{
					shownConnection = shownConnection.Substring(0, passwordIndex);
				}
				returnModel.ReturnState = false;
				// The message joins the error code, the exception message, the exception source
				// and the trimmed connection string, with fixed labels and newlines between them.
				string[] messageParts = new string[8]
				{
					ErrorCode.MySQL_Test_Error.ToString(),
					"-异常消息:",
					ex.Message,
					"\n异常对象:",
					ex.Source,
					":",
					shownConnection,
					"\n"
				};
				returnModel.BackInfo = string.Concat(messageParts);
				return returnModel;
			}
			try
			{
				// The database is created first, and if that fails the user is not created. Any
				// exception from either step returns MySQL_DB_CREATEINFO_EX.
				if (!Core.MYSQL.Manage.CreateDB(mySQLManage))
				{
					returnModel.ReturnState = false;
					returnModel.BackInfo = ErrorCode.MySQL_DB_NOT_CREATE;
					return returnModel;
				}
				if (!Core.MYSQL.Manage.CreateUserAndSetACL(mySQLManage))
				{
					returnModel.ReturnState = false;
					returnModel.BackInfo = ErrorCode.MySQL_USER_NOT_CREATE;
					return returnModel;
				}
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_DB_CREATEINFO_EX;
				return returnModel;
			}
			returnModel.ReturnState = true;
			returnModel.BackInfo = ErrorCode.MySQL_DB_NOT_CREATE_Success;
			return returnModel;
		}

		/// <summary>
		/// Expects [ManageUser, Port, ManagePwd, SQLUser, DBName]; Manage's boolean maps to the
		/// success or fail code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel REVOKEACL(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.ManageUser = SQLStr[0];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[1], 3306);
				mySQLManage.ManagePwd = SQLStr[2];
				mySQLManage.SQLUser = SQLStr[3];
				mySQLManage.DBName = SQLStr[4];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			if (Core.MYSQL.Manage.REVOKEACL(mySQLManage))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.MySQL_REVOKEACL_Success;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.MySQL_REVOKEACL_Fail;
			return returnModel;
		}

		/// <summary>
		/// Uses the same array layout as REVOKEACL and reports through the same ErrorCode values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel SetACL(string[] SQLStr)
		{
			ReturnModel returnModel = new ReturnModel();
			MySQLManage mySQLManage = new MySQLManage();
			try
			{
				mySQLManage.ManageUser = SQLStr[0];
				mySQLManage.Port = ToObj.GetInt32(SQLStr[1], 3306);
				mySQLManage.ManagePwd = SQLStr[2];
				mySQLManage.SQLUser = SQLStr[3];
				mySQLManage.DBName = SQLStr[4];
			}
			catch
			{
				returnModel.ReturnState = false;
				returnModel.BackInfo = ErrorCode.MySQL_Params_EX;
				return returnModel;
			}
			if (Core.MYSQL.Manage.SetACL(mySQLManage))
			{
				returnModel.ReturnState = true;
				returnModel.BackInfo = ErrorCode.MySQL_REVOKEACL_Success;
				return returnModel;
			}
			returnModel.ReturnState = false;
			returnModel.BackInfo = ErrorCode.MySQL_REVOKEACL_Fail;
			return returnModel;
		}
	}
}
