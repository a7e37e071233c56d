/*
 * Manages FTP user records in a vuser table through DbHelperOleDb: it creates, looks up and
 * deletes users, and updates their password, quota flag and QuotaMax. Passwords pass through
 * ServUPwd before being written, both on creation and on change. As a result the Password column
 * holds a prefix plus an MD5 digest rather than the plain text. QuotaMax is written from two
 * sources: a megabyte figure converted to bytes, or the measured size of the user's HomeDir from
 * the recursive GetDirectoryLength. The class holds no state, and the methods that touch the table
 * each make their own DbHelperOleDb calls, matching rows on the User column.
 */
using System;
using CommonLib;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Runtime.CompilerServices;
using CommonLib.Model;

namespace Core.ServU
{
	/// <summary>
	/// ServU接口
	/// </summary>
	public class Control
	{
		/// <summary>
		/// 检验用户是否存在
		/// </summary>
		/// <param name="User"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Exists(string User)
		{
			// Counts rows with the given User through a parameterized query, and
			// DbHelperOleDb.Exists turns that count into the bool.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select count(1) from vuser");
			strSql.Append(" where User=@User");
			OleDbParameter[] parameters = {
					new OleDbParameter("@User", OleDbType.VarChar,50)			};
			parameters[0].Value = User;

			return DbHelperOleDb.Exists(strSql.ToString(), parameters);
		}

		/// <summary>
		/// ServU的UI加密
		/// </summary>
		/// <param name="pwd"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ServUPwd(string pwd)
		{
			// The prefix is mixed into the hash and also stored in front of the digest, so the
			// saved value begins with the same prefix that was hashed; for prefix "ab" and
			// password "x" the result is "ab" + md5("abx").
			string RandNum = Helper.RandNum(2);
			pwd = RandNum + Helper.md5((RandNum + pwd), 32);
			return pwd;
		}

		/// <summary>
		/// ServU创建用户
		/// </summary>
		/// <param name="FtpMode"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CreateUser(Ftp FtpMode)
		{
			// The duplicate check runs outside the try block, so a failing query throws to the
			// caller instead of being logged. An existing User makes the method return false
			// without inserting.
			DataSet DSUser = DbHelperOleDb.Query("select * from vuser where User='" + (FtpMode.User ?? string.Empty).Replace("'", "''") + "'");
			if (DSUser.Tables[0].Rows.Count > 0)
			{
				return false;
			}
			try
			{
				StringBuilder strSql = new StringBuilder();
				strSql.Append("insert into Vuser(User,Access,Disable,ChangePass,");
				strSql.Append("Password,HomeDir,MaxUsers,Expiration,QuotaEnable,");
				strSql.Append("QuotaMax,LockHomeDir,MaxUp,MaxDown,Free,Sameip,Timeout,HostId) values(");
				strSql.Append("@User,@Access,@Disable,@ChangePass,@Password,");
				strSql.Append("@HomeDir,@MaxUsers,@Expiration,@QuotaEnable,@QuotaMax,");
				strSql.Append("@LockHomeDir,@MaxUp,@MaxDown,@Free,@Sameip,@Timeout,@HostId)");
				// OLE DB binds parameters by position, so this array and the values assigned below
				// must stay in the same order as the placeholders in the insert text.
				OleDbParameter[] parameters = {
					new OleDbParameter("@User", OleDbType.VarChar,50),
					new OleDbParameter("@Access", OleDbType.VarChar,200),
					new OleDbParameter("@Disable", OleDbType.Boolean,1),
					new OleDbParameter("@ChangePass", OleDbType.Boolean,1),
					new OleDbParameter("@Password", OleDbType.VarChar,50),
					new OleDbParameter("@HomeDir", OleDbType.VarChar,255),        
					new OleDbParameter("@MaxUsers", OleDbType.Integer,4),
					new OleDbParameter("@Expiration", OleDbType.Date),
					new OleDbParameter("@QuotaEnable", OleDbType.Boolean,1),        
					new OleDbParameter("@QuotaMax", OleDbType.VarChar,50),
					new OleDbParameter("@LockHomeDir", OleDbType.Boolean,1),
					new OleDbParameter("@MaxUp", OleDbType.Integer,4),
					new OleDbParameter("@MaxDown", OleDbType.Integer,4),
					new OleDbParameter("@Free", OleDbType.Integer,4),
					new OleDbParameter("@Sameip", OleDbType.Integer,4),
					new OleDbParameter("@Timeout", OleDbType.Integer,4),
					new OleDbParameter("@HostId", OleDbType.Integer,4)
											};
				parameters[0].Value = FtpMode.User;
				parameters[1].Value = FtpMode.Access;
				parameters[2].Value = FtpMode.Disable;
				parameters[3].Value = FtpMode.ChangePass;
				// Only the form returned by ServUPwd is stored, and GetFTPUser later returns this
				// stored form, not the plain password.
				parameters[4].Value = ServUPwd(FtpMode.Password);
				parameters[5].Value = FtpMode.HomeDir;
				parameters[6].Value = FtpMode.MaxUsers;
				parameters[7].Value = FtpMode.Expiration;
				parameters[8].Value = FtpMode.QuotaEnable;
				parameters[9].Value = FtpMode.QuotaMax;
				parameters[10].Value = FtpMode.LockHomeDir;
				parameters[11].Value = FtpMode.MaxUp;
				parameters[12].Value = FtpMode.MaxDown;
				parameters[13].Value = FtpMode.Free;
				parameters[14].Value = FtpMode.Sameip;
				parameters[15].Value = FtpMode.Timeout;
				parameters[16].Value = FtpMode.HostId;
				int SqlResult;
				// Returns true only when at least one row was inserted; any exception during the
				// insert is written by Helper.WriteTxtLog and reported as false.
				SqlResult = DbHelperOleDb.ExecuteSql(strSql.ToString(), parameters);
				if (SqlResult > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				Helper.WriteTxtLog(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// ServU删除用户
		/// </summary>
		/// <param name="User"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DeleteUser(string User)
		{
			// Single quotes in the name are doubled before it is placed in the literal, and a null
			// name becomes an empty string.
			DbHelperOleDb.ExecuteSql(string.Format("delete from vuser where User='{0}'", (User ?? string.Empty).Replace("'", "''")));
		}

		/// <summary>
		/// ServU修改用户配额
		/// </summary>
		/// <param name="User"></param>

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateUserQuotaMax(string User, int QuotaSize)
		{
			// Converts megabytes to bytes and stores the result as text. The cast to long before
			// multiplying keeps large sizes from overflowing int; for example, 4096 MB gives
			// 4294967296, which is above int.MaxValue.
			long QuotaBytes = (long)QuotaSize * 1024 * 1024;
			DbHelperOleDb.ExecuteSql(string.Format("update vuser set QuotaMax='{0}' where User='{1}'", QuotaBytes.ToString(), (User ?? string.Empty).Replace("'", "''")));
		}
		/// <summary>
		/// 检查用户文件夹大小并更新QuotaMax。
		/// </summary>
		/// <param name="User"></param>
		/// <param name="GetType">0或1</param>
		/// <returns></returns>

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ReturnModel CheckAndUpdateUsedSpace(string User, string GetType)
		{
			ReturnModel model = new ReturnModel();
			// When no row matches, the result is ReturnState false with BackInfo 0.
			DataRowCollection Drc = DbHelperOleDb.Query(string.Format("SELECT * FROM vuser WHERE User ='{0}';", (User ?? string.Empty).Replace("'", "''"))).Tables[0].Rows;
			if (Drc.Count <= 0)
			{
				model.ReturnState = false;
				model.BackInfo = 0;
				return model;
			}
			else
			{
				// With GetType "1" the home directory is measured, and that byte count overwrites
				// QuotaMax and is returned. Any other value, including null, reads back the stored
				// QuotaMax instead.
				if (GetType == "1")
				{
					string HomeDir = Drc[0]["HomeDir"].ToString();
					long FolderLength = GetDirectoryLength(HomeDir);
					DbHelperOleDb.ExecuteSql(string.Format("update vuser set QuotaMax='{0}' where User='{1}'", FolderLength.ToString(), (User ?? string.Empty).Replace("'", "''")));
					model.ReturnState = true;
					model.BackInfo = FolderLength;
					return model;
				}
				else
				{
					// An empty QuotaMax returns the same false/0 as a missing user, so callers
					// cannot tell the two apart. A non-numeric value makes long.Parse throw.
					if (string.IsNullOrEmpty(Drc[0]["QuotaMax"].ToString()))
					{
						model.ReturnState = false;
						model.BackInfo = 0;
						return model;
					}
					model.ReturnState = true;
					model.BackInfo = long.Parse(Drc[0]["QuotaMax"].ToString());
					return model;
				}
			}
		}

		/// <summary>
		/// 获取文件夹大小
		/// </summary>
		/// <param name="dirPath"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long GetDirectoryLength(string dirPath)
		{
			//判断给定的路径是否存在,如果不存在则退出 
			if (!Directory.Exists(dirPath))
				return 0;
			// Sums the file lengths in this directory and then adds each subdirectory's total by
			// recursion. A root holding a 10-byte file and one subfolder with a 20-byte file gives
			// 30; a path that doesn't exist counts as 0.
			long len = 0;

			//定义一个DirectoryInfo对象 
			DirectoryInfo di = new DirectoryInfo(dirPath);

			//通过GetFiles方法,获取di目录中的所有文件的大小 
			foreach (FileInfo fi in di.GetFiles())
			{
				len += fi.Length;
			}

			//获取di中所有的文件夹,并存到一个新的对象数组中,以进行递归 
			DirectoryInfo[] dis = di.GetDirectories();
			if (dis.Length > 0)
			{
				for (int i = 0; i < dis.Length; i++)
				{
					// Each subdirectory is measured by a full call, so errors raised by GetFiles
					// or GetDirectories at any depth propagate up to the first caller.
					len += GetDirectoryLength(dis[i].FullName);
				}
			}
			return len;
		}
		/// <summary>
		/// 修改密码
		/// </summary>
		/// <param name="User"></param>
		/// <param name="PassWord"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdatePWD(string User, string PassWord)
		{
			// The new password goes through ServUPwd, so it has the same prefix-plus-digest form
			// that CreateUser stores.
			DbHelperOleDb.ExecuteSql(string.Format("update vuser set Password='{0}' where User='{1}'", ServUPwd(PassWord), (User ?? string.Empty).Replace("'", "''")));
		}

		/// <summary>
		/// 启用与禁用配额功能。
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void QuotaEnable(string User, bool IsEnable)
		{
			// Parameterized update of the QuotaEnable flag; an unknown user updates no rows, and
			// nothing is returned to report it.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update vuser set QuotaEnable=@QuotaEnable");
			strSql.Append(" where User=@User");
			OleDbParameter[] parameters = {
					new OleDbParameter("@QuotaEnable", OleDbType.Boolean),
					new OleDbParameter("@User", OleDbType.VarChar,50)		};
			parameters[0].Value = IsEnable;
			parameters[1].Value = User;
			DbHelperOleDb.ExecuteSql(strSql.ToString(), parameters);
		}

		/// <summary>
		/// Returns null when no row matches, otherwise maps the first row to an Ftp. Fields that
		/// fail conversion fall back to false or 0, and Expiration falls back to DateTime.Now.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ftp GetFTPUser(string UserName)
		{
			DataRowCollection Drc = DbHelperOleDb.Query("select * from vuser where User='" + (UserName ?? string.Empty).Replace("'", "''") + "'").Tables[0].Rows;
			if (Drc.Count <= 0)
			{
				return null;
			}
			Ftp FtpMode = new Ftp();
			FtpMode.Access = Drc[0]["Access"].ToString();
			FtpMode.ChangePass = ToObj.Getbool(Drc[0]["ChangePass"].ToString(), false);
			FtpMode.Disable = ToObj.Getbool(Drc[0]["Disable"].ToString(), false);
			FtpMode.Expiration = ToObj.GetDateTime(Drc[0]["Expiration"].ToString(), DateTime.Now);
			FtpMode.Free = ToObj.GetInt32(Drc[0]["Free"].ToString(), 0);
			FtpMode.HomeDir = Drc[0]["HomeDir"].ToString();
			FtpMode.HostId = ToObj.GetInt32(Drc[0]["HostId"].ToString(), 0);
			FtpMode.LockHomeDir = ToObj.Getbool(Drc[0]["LockHomeDir"].ToString(), false);
			FtpMode.MaxDown = ToObj.GetInt32(Drc[0]["MaxDown"].ToString(), 0);
			// DataRow lookup by column name is case-insensitive, so "maxUP" finds the MaxUp
			// column.
			FtpMode.MaxUp = ToObj.GetInt32(Drc[0]["maxUP"].ToString(), 0);
			FtpMode.MaxUsers = ToObj.GetInt32(Drc[0]["MaxUsers"].ToString(), 0);
			// Password receives the stored prefix-plus-digest value, not the password the user
			// typed.
			FtpMode.Password = Drc[0]["Password"].ToString();
			FtpMode.QuotaEnable = ToObj.Getbool(Drc[0]["QuotaEnable"].ToString(), false);
			FtpMode.QuotaMax = Drc[0]["QuotaMax"].ToString();
			FtpMode.Sameip = ToObj.GetInt32(Drc[0]["Sameip"].ToString(), 0);
			FtpMode.User = Drc[0]["User"].ToString();
			return FtpMode;
		}
	}
}
