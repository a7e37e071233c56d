/*
 * Holds one customer's virtual host. It records the server, bound domains and IP, port, site path,
 * FTP login, IIS settings such as script maps, ISAPI, MIME and error pages, and ids for its app
 * pool, databases and mail. Many fields mirror the template record with the Temp suffix dropped
 * from the id names, and ServerId, Domains, BindIp and the FTP fields exist only here. The
 * properties store and return values only; no text format or numeric range is checked.
 */
using System;
using DBUtility;
namespace Model
{/// <summary>
	 /// 用户虚拟主机
	///模型HostUser
	/// </summary>
	[Serializable]
	public class HostUser
	{
				public HostUser()
        {
            // Most text fields start empty, but the constructor never sets _domains or
            // _defaultdoc. They stay null until assigned, so code that reads Domains or defaultDOC
            // on a fresh object must allow for null.
            this._hostname = "";
            this._scriptmaps = "";
            this._httperrors = "";
            // Space starts at 100 as on the template, but _bandwidth is not set here and stays 0,
            // unlike the template's 100.
            this._space = 100;
            // The escaped backslashes give the text X:\VirtualHost\domain with single separators.
            this._userpath = "X:\\VirtualHost\\domain";
            this._ftpuser = "";
            this._ftppass = "";
            this._dotnetedition = "";
            this._defaultexids = "";
            // Port 80 is the standard HTTP port, matching the template's default.
            this._port = 80;
            this._bindip = "";
            this._isapi = "";
            this._mime = "";
            this._iisver = "";
		}
        #region Model
		private int _id;
		private string _hostname;
		private int _bandwidth;
		private string _domains;
		private string _defaultdoc;
		private long _iis;
		private string _scriptmaps;
		private string _httperrors;
		private int  _apppoolid;
		private int  _sqlid;
		private int  _mysqlid;
		/// <summary>
		/// The constructor leaves this false, so a new host is not in shared database mode unless a
		/// caller sets it, which is the opposite of a new template.
		/// </summary>
		private bool  _freesqltype;
		private int  _mailid;
		private int  _space;
		private int  _flow;
		private int  _vpath;
		private string _userpath;
		private string _ftpuser;
		private string _ftppass;
		private bool  _diy;
		private int  _serverid;
		private string _dotnetedition;
		private string _defaultexids;
		private int _port;
		private string _bindip;
		private string _isapi;
		private string _mime;
		private string _iisver;

		/// <summary>
		/// IISVer, ISAPI and MIME are plain strings that start empty; no format is enforced on them
		/// here.
		/// </summary>
		[DbProperty("IISVer")]
		public string IISVer
		{
			set{ _iisver=value;}
			get{return _iisver;}
		}
        /// <summary>
		/// 应用扩展
		/// </summary>
		[DbProperty("ISAPI")]
		public string ISAPI
		{
			set{ _isapi=value;}
			get{return _isapi;}
		}
        /// <summary>
		/// MIME类型
		/// </summary>
		[DbProperty("MIME")]
		public string MIME
		{
			set{ _mime=value;}
			get{return _mime;}
		}
		/// <summary>
		/// Only id passes true to DbProperty, which sets it apart from every other column on this
		/// record.
		/// </summary>
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 虚拟主机名称
		/// </summary>
		[DbProperty("HostName")]
		public string HostName
		{
			set{ _hostname=value;}
			get{return _hostname;}
		}
		/// <summary>
		/// 带宽
		/// </summary>
		[DbProperty("BandWidth")]
		public int BandWidth
		{
			set{ _bandwidth=value;}
			get{return _bandwidth;}
		}
		/// <summary>
		/// 绑定的域名
		/// </summary>
		[DbProperty("Domains")]
		public string Domains
		{
			set{ _domains=value;}
			get{return _domains;}
		}
		/// <summary>
		/// 默认文档
		/// </summary>
		[DbProperty("defaultDOC")]
		public string defaultDOC
		{
			set{ _defaultdoc=value;}
			get{return _defaultdoc;}
		}
		/// <summary>
		/// IIS功能
		/// </summary>
		[DbProperty("IIS")]
		public long IIS
		{
			set{ _iis=value;}
			get{return _iis;}
		}
		/// <summary>
		/// IIS脚本映射
		/// </summary>
		[DbProperty("Scriptmaps")]
		public string Scriptmaps
		{
			set{ _scriptmaps=value;}
			get{return _scriptmaps;}
		}
		/// <summary>
		/// http错误页面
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
		[DbProperty("AppPoolId")]
		public int AppPoolId
		{
			set{ _apppoolid=value;}
			get{return _apppoolid;}
		}
		/// <summary>
		/// 数据库
		/// </summary>
		[DbProperty("SQLId")]
		public int SQLId
		{
			set{ _sqlid=value;}
			get{return _sqlid;}
		}
		/// <summary>
		/// mysql数据库
		/// </summary>
		[DbProperty("MySQLId")]
		public int MySQLId
		{
			set{ _mysqlid=value;}
			get{return _mysqlid;}
		}
		/// <summary>
		/// true--共享数据库
		/// </summary>
		[DbProperty("FreeSQLType")]
		public bool FreeSQLType
		{
			set{ _freesqltype=value;}
			get{return _freesqltype;}
		}
		/// <summary>
		/// 企业邮箱
		/// </summary>
		[DbProperty("MailId")]
		public int MailId
		{
			set{ _mailid=value;}
			get{return _mailid;}
		}
		/// <summary>
		/// 空间
		/// </summary>
		[DbProperty("Space")]
		public int Space
		{
			set{ _space=value;}
			get{return _space;}
		}
		/// <summary>
		/// 流量
		/// </summary>
		[DbProperty("Flow")]
		public int Flow
		{
			set{ _flow=value;}
			get{return _flow;}
		}
		/// <summary>
		/// 虚拟目录
		/// </summary>
		[DbProperty("vPath")]
		public int vPath
		{
			set{ _vpath=value;}
			get{return _vpath;}
		}
		/// <summary>
		/// 网站目录
		/// </summary>
		[DbProperty("UserPath")]
		public string UserPath
		{
			set{ _userpath=value;}
			get{return _userpath;}
		}
		/// <summary>
		/// FTP用户
		/// </summary>
		[DbProperty("FtpUser")]
		public string FtpUser
		{
			set{ _ftpuser=value;}
			get{return _ftpuser;}
		}
		/// <summary>
		/// FTP密码
		/// </summary>
		[DbProperty("FtpPass")]
		public string FtpPass
		{
			set{ _ftppass=value;}
			get{return _ftppass;}
		}
		/// <summary>
		/// 允许自定义？
		/// </summary>
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
		}
		/// <summary>
		/// 服务商ID
		/// </summary>
		[DbProperty("ServerId")]
		public int ServerId
		{
			// ServerId has no counterpart on the template, so it must be set for each host; it
			// stays 0 after construction.
			set{ _serverid=value;}
			get{return _serverid;}
		}
		/// <summary>
		/// .NET版本
		/// </summary>
		[DbProperty("DotNetEdition")]
		public string DotNetEdition
		{
			set{ _dotnetedition=value;}
			get{return _dotnetedition;}
		}
		/// <summary>
		/// 可用扩展
		/// </summary>
		[DbProperty("DefaultExIds")]
		public string DefaultExIds
		{
			// This is a string like the template's DefaultExTempId, and it starts empty.
			set{ _defaultexids=value;}
			get{return _defaultexids;}
		}
		[DbProperty("Port")]
		public int Port
		{
			set{ _port=value;}
			get{return _port;}
		}
		[DbProperty("BindIp")]
		public string BindIp
		{
			set{ _bindip=value;}
			get{return _bindip;}
		}
		#endregion Model

	}
}
