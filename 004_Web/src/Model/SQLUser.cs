/*
 * Holds one hosted SQL database account: login name, password and database name, database and log
 * size limits, a server id and edition number, the storage file path, the dates and FTP strings of
 * the last backup and restore, and the int fields FreeClassType and FreeControlId. Every property
 * is a plain get/set over a private field with no validation, tagged with DbProperty, and id alone
 * passes true as a second argument.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类SQLUser (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class SQLUser
	{
		public SQLUser()
		{}
		#region Model
		private int _id;
		private string _loginname="";
		private string _dbname="";
		private string _loginpass="";
		/// <summary>
		/// db_MaxSize and lg_MaxSize start at 0 here, unlike the 20 and 10 defaults in SqlTemp, so
		/// a new SQLUser does not pick up those limits by itself.
		/// </summary>
		private int _db_maxsize;
		private int _lg_maxsize;
		private int _serverid;
		/// <summary>
		/// SQLEdition starts at 1 rather than 0 on a new instance.
		/// </summary>
		private int _sqledition=1;
		private string _filepath="";
		/// <summary>
		/// DateTime.Now is read once per instance at construction, in local time, so a new record
		/// reports its creation moment as both backup and restore date rather than
		/// DateTime.MinValue.
		/// </summary>
		private DateTime _backupdate=DateTime.Now;
		private string _backupftp="";
		private DateTime _restoredate=DateTime.Now;
		private string _restoreftp="";
		/// <summary>
		/// FreeClassType and FreeControlId start at 0 until assigned.
		/// </summary>
		private int _freeclasstype;
		private int _freecontrolid;
		[DBUtility.DbProperty("BackUpDate")]
		public DateTime BackUpDate
		{
			set{ _backupdate=value;}
			get{return _backupdate;}
		}
		[DBUtility.DbProperty("BackUpFtp")]
		public string BackUpFtp
		{
			set{ _backupftp=value;}
			get{return _backupftp;}
		}
		[DBUtility.DbProperty("ReStoreDate")]
		public DateTime ReStoreDate
		{
			set{ _restoredate=value;}
			get{return _restoredate;}
		}
		[DBUtility.DbProperty("ReStoreFtp")]
		public string ReStoreFtp
		{
			set{ _restoreftp=value;}
			get{return _restoreftp;}
		}
		/// <summary>
		/// SQLServerVersion
		/// </summary>
		[DBUtility.DbProperty("SQLEdition")]
		public int SQLEdition
		{
			set{ _sqledition=value;}
			get{return _sqledition;}
		}
		/// <summary>
		/// 数据库存储路径
		/// </summary>
		[DBUtility.DbProperty("FilePath")]
		public string FilePath
		{
			set{ _filepath=value;}
			get{return _filepath;}
		}
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 登陆帐号
		/// </summary>
		[DBUtility.DbProperty("LoginName")]
		public string LoginName
		{
			set{ _loginname=value;}
			get{return _loginname;}
		}
		/// <summary>
		/// 数据库名称
		/// </summary>
		[DBUtility.DbProperty("DBName")]
		public string DBName
		{
			set{ _dbname=value;}
			get{return _dbname;}
		}
		/// <summary>
		/// 用户密码
		/// </summary>
		[DBUtility.DbProperty("LoginPass")]
		public string LoginPass
		{
			set{ _loginpass=value;}
			get{return _loginpass;}
		}
		/// <summary>
		/// 容量大小(M)
		/// </summary>
		[DBUtility.DbProperty("db_MaxSize")]
		public int db_MaxSize
		{
			set{ _db_maxsize=value;}
			get{return _db_maxsize;}
		}
		/// <summary>
		/// 日志容量(M)
		/// </summary>
		[DBUtility.DbProperty("lg_MaxSize")]
		public int lg_MaxSize
		{
			set{ _lg_maxsize=value;}
			get{return _lg_maxsize;}
		}
		[DBUtility.DbProperty("ServerId")]
		public int ServerId
		{
			set{ _serverid=value;}
			get{return _serverid;}
		}
		/// <summary>
		/// 客户类型
		/// </summary>
		[DBUtility.DbProperty("FreeClassType")]
		public int FreeClassType
		{
			set{ _freeclasstype=value;}
			get{return _freeclasstype;}
		}
		/// <summary>
		/// 业务编码
		/// </summary>
		[DBUtility.DbProperty("FreeControlId")]
		public int FreeControlId
		{
			set{ _freecontrolid=value;}
			get{return _freecontrolid;}
		}
		#endregion Model

	}
}
