/*
 * Describes a virtual host plan template. It holds limits such as bandwidth, space and virtual
 * directories, plus default documents, error pages, script maps, and ids for the app pool, SQL
 * Server, MySQL and mail templates it uses. Most fields have a counterpart of the same type on the
 * per-host record, so changing one usually means checking the other. The constructor gives a
 * starting plan, and the properties only store and return values with no range checks.
 */
using System;
using DBUtility;
namespace Model
{/// <summary>
	 /// 虚拟主机模板
	///模型HostTemp
	/// </summary>
	[Serializable]
	public class HostTemp
	{
				public HostTemp()
        {
            this._modelname = "";
            // Bandwidth and space start at 100 rather than 0. Flow and vPath stay at 0 because the
            // constructor never sets them.
            this._bandwidth = 100;
            this._defaultdoc = "";
            this._iis = 100L;
            this._httperrors = "";
            // A new template starts in the shared database mode, while a new per-host record
            // leaves its FreeSQLType false.
            this._freesqltype = true;
            this._sharesitenum = 10;
            this._space = 100;
            // The doubled backslash is a C# escape, so the stored path has a single backslash
            // after the drive letter.
            this._userpath = "x:\\xxx";
            // Port 80 is the standard HTTP port, the same default the per-host record uses.
            this._port = 80;
            // This is a string despite the Id suffix, and it starts empty rather than null like
            // the other text fields set here.
            this._defaultextempid = "";
            this._scriptmaps = "";
		}
        #region Model
		private int _id;
		private string _modelname;
		private int _bandwidth;
		private string _defaultdoc;
		private long _iis;
		private string _httperrors;
		/// <summary>
		/// The template ids start at 0 because the constructor does not set them, and nothing here
		/// checks that a non-zero id refers to an existing template.
		/// </summary>
		private int  _apppooltempid;
		private int  _sqltempid;
		private int  _mysqltempid;
		private bool  _freesqltype;
		private int  _mailtempid;
		private bool  _isaloneapp;
		private int  _sharesitenum;
		private int  _space;
		private int  _flow;
		private int  _vpath;
		private string _userpath;
		private bool  _diy;
		private int _port;
		private string _defaultextempid;
		private string _scriptmaps;
		[DbProperty("ScriptMaps")]
		public string ScriptMaps
		{
			set{ _scriptmaps=value;}
			get{return _scriptmaps;}
		}
		[DbProperty("Port")]
		public int Port
		{
			set{ _port=value;}
			get{return _port;}
		}
		/// <summary>
		/// This is the only property that passes the extra true argument to DbProperty; the other
		/// columns pass the name alone.
		/// </summary>
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("DefaultExTempId")]
		public string DefaultExTempId
		{
			set{ _defaultextempid=value;}
			get{return _defaultextempid;}
		}
		/// <summary>
		/// 模板名称
		/// </summary>
		[DbProperty("ModelName")]
		public string ModelName
		{
			set{ _modelname=value;}
			get{return _modelname;}
		}
		/// <summary>
		/// 0-不限
		/// </summary>
		[DbProperty("BandWidth")]
		public int BandWidth
		{
			set{ _bandwidth=value;}
			get{return _bandwidth;}
		}
		/// <summary>
		/// 默认文档(id.aspx,id.htm...)
		/// </summary>
		[DbProperty("defaultDOC")]
		public string defaultDOC
		{
			set{ _defaultdoc=value;}
			get{return _defaultdoc;}
		}
		/// <summary>
		/// IIS功能模块
		/// </summary>
		[DbProperty("IIS")]
		public long IIS
		{
			set{ _iis=value;}
			get{return _iis;}
		}
		/// <summary>
		/// http错误页面设置
		/// </summary>
		[DbProperty("HttpErrors")]
		public string HttpErrors
		{
			set{ _httperrors=value;}
			get{return _httperrors;}
		}
		/// <summary>
		/// 应用程序池
		/// </summary>
		[DbProperty("AppPoolTempId")]
		public int AppPoolTempId
		{
			set{ _apppooltempid=value;}
			get{return _apppooltempid;}
		}
		/// <summary>
		/// 数据库sqlserver
		/// </summary>
		[DbProperty("SqlTempId")]
		public int SqlTempId
		{
			set{ _sqltempid=value;}
			get{return _sqltempid;}
		}
		/// <summary>
		/// 数据库mysql
		/// </summary>
		[DbProperty("MySqlTempId")]
		public int MySqlTempId
		{
			set{ _mysqltempid=value;}
			get{return _mysqltempid;}
		}
		/// <summary>
		/// true-共享数据库 false-保护模式数据库
		/// </summary>
		[DbProperty("FreeSQLType")]
		public bool FreeSQLType
		{
			set{ _freesqltype=value;}
			get{return _freesqltype;}
		}
		/// <summary>
		/// 邮箱
		/// </summary>
		[DbProperty("MailTempId")]
		public int MailTempId
		{
			set{ _mailtempid=value;}
			get{return _mailtempid;}
		}
		[DbProperty("IsaloneApp")]
		public bool IsaloneApp
		{
			set{ _isaloneapp=value;}
			get{return _isaloneapp;}
		}
		/// <summary>
		/// 0-很多
		/// </summary>
		[DbProperty("ShareSiteNum")]
		public int ShareSiteNum
		{
			set{ _sharesitenum=value;}
			get{return _sharesitenum;}
		}
		/// <summary>
		/// 0-不限空间
		/// </summary>
		[DbProperty("Space")]
		public int Space
		{
			set{ _space=value;}
			get{return _space;}
		}
		[DbProperty("Flow")]
		public int Flow
		{
			set{ _flow=value;}
			get{return _flow;}
		}
		/// <summary>
		/// 0-不限虚拟目录
		/// </summary>
		[DbProperty("vPath")]
		public int vPath
		{
			set{ _vpath=value;}
			get{return _vpath;}
		}
		/// <summary>
		/// 默认网站目录(X:)
		/// </summary>
		[DbProperty("UserPath")]
		public string UserPath
		{
			set{ _userpath=value;}
			get{return _userpath;}
		}
		/// <summary>
		/// 允许客户自定义设置
		/// </summary>
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
		}
		#endregion Model

	}
}
