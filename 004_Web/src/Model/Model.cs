/*
 * Holds one database row per object: script extension mappings tied to a server, managed servers
 * with connection, database, mail, FTP and archive settings, customer service entries, and
 * per-agent service contact entries. Every public property wraps one private field and carries a
 * DbProperty attribute naming its column, so whatever reads those attributes moves values between
 * rows and these objects. Constructors fill the string fields with empty strings and give some
 * numeric and boolean fields non-zero defaults. As a result, a new object holds no null strings
 * until a setter stores one. Setters do no checking, so any value, including null or a negative
 * number, is kept exactly as given.
 */
using System; 

namespace Model
{
	/// <summary>
	/// 脚本映射表
	/// </summary>
	[Serializable]
	public class ScriptMaps
	{
		/// <summary>
		/// Only the string columns are set here, each to an empty string. The id, Flags and
		/// ServerId fields keep the int default of 0, so an unsaved mapping points at server 0
		/// until ServerId is assigned.
		/// </summary>
		public ScriptMaps()
		{
			_extension = "";
			_scriptprocessor = "";
			_includedverbs = "";
			_dotnetedition = "";
		}
		#region Model
		/// <summary>
		/// The id column is the only one whose DbProperty attribute gets a second argument, true.
		/// The same pairing appears on the id of every class in this document.
		/// </summary>
		private int _id;
		private string _extension;
		private string _scriptprocessor;
		private int _flags;
		private string _includedverbs;
		private string _dotnetedition;
		private int _serverid;
		/// <summary>
		/// ID
		/// </summary>
		[DBUtility.DbProperty("id", true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 扩展名
		/// </summary>
		[DBUtility.DbProperty("Extension")]
		public string Extension
		{
			set{ _extension=value;}
			get{return _extension;}
		}
		/// <summary>
		/// 脚本处理程序
		/// </summary>
		[DBUtility.DbProperty("ScriptProcessor")]
		public string ScriptProcessor
		{
			set{ _scriptprocessor=value;}
			get{return _scriptprocessor;}
		}
		/// <summary>
		/// 标志
		/// </summary>
		[DBUtility.DbProperty("Flags")]
		public int Flags
		{
			// Flags is kept as a plain int, and this class gives its bits no meaning.
			set{ _flags=value;}
			get{return _flags;}
		}
		/// <summary>
		/// 包含动词
		/// </summary>
		[DBUtility.DbProperty("IncludedVerbs")]
		public string IncludedVerbs
		{
			set{ _includedverbs=value;}
			get{return _includedverbs;}
		}
		/// <summary>
		/// DotNetEdition has no summary comment like its neighbours. It still starts as an empty
		/// string from the constructor, so reading it before any assignment gives "" rather than
		/// null.
		/// </summary>
		[DBUtility.DbProperty("DotNetEdition")]
		public string DotNetEdition
		{
			set{ _dotnetedition=value;}
			get{return _dotnetedition;}
		}
		/// <summary>
		/// 服务器ID
		/// </summary>
		[DBUtility.DbProperty("ServerId")]
		public int ServerId
		{
			set{ _serverid=value;}
			get{return _serverid;}
		}
		#endregion Model
	}
}
namespace Model
{
	/// <summary>
	/// 服务器
	/// </summary>
	[Serializable]
	public class Servers
	{
		/// <summary>
		/// Defaults set here are what a new server row holds when a caller assigns nothing else.
		/// ServerState and Orders are not touched, so a new server starts with ServerState false
		/// and Orders 0.
		/// </summary>
		public Servers()
		{
			_servername = "";
			_serverip = "";
			// ServerPort starts at 2390 instead of 0, so code that never sets it writes 2390 to
			// the column.
			_serverport = 2390;
			_serverpass = "";
			_serverinfo = "";
			_bindip = "";
			_server_mailurl = "";
			_server_mailsetuppath = "";
			_server_phpmyadminurl = "";
			// DomainBindCheckBeian starts true. Server_OpenRar is the only other boolean set here;
			// ServerState is left at false.
			_domainbindcheckbeian = true;
			_server_sqladmin = "";
			_server_sqlpwd = "";
			// 1433 and 3306 are the standard listening ports of SQL Server and MySQL, and a row
			// keeps them unless overridden.
			_server_sqlport = 1433;
			_server_mysqladmin = "";
			_server_mysqlpwd = "";
			_server_mysqlport = 3306;
			_server_mysqldatapath = "";
			// The archive and FTP limits start at 50, 50, 10, 500, 500 and 5. This class attaches
			// no unit or range to them, so code that reads these values decides what they mean.
			_server_hostrarmax = 50;
			_server_hostunrarmax = 50;
			_server_openrar = true;
			_server_ftpfree =10;
			_server_ftpmaxup = 500;
			_server_ftpmaxdown = 500;
			_server_ftpsameip = 5;
			// Server_SQLEdition starts at 1, not 0. Server_HostBindDomain then starts empty like
			// the other strings.
			_server_sqledition = 1;
			_server_hostbinddomain = "";
		}
		#region Model
		private int _id;
		private string _servername;
		private string _serverip;
		private int _serverport;
		private string _serverpass;
		private bool _serverstate;
		private string _serverinfo;
		private string _bindip;
		private string _server_mailurl;
		private string _server_mailsetuppath;
		private string _server_phpmyadminurl;
		private bool _domainbindcheckbeian;
		private string _server_sqladmin;
		private string _server_sqlpwd;
		private int _server_sqlport;
		private string _server_mysqladmin;
		private string _server_mysqlpwd;
		private int _server_mysqlport;
		private string _server_mysqldatapath;
		private int _server_hostrarmax;
		private int _server_hostunrarmax;
		private bool _server_openrar;
		private int _server_ftpfree;
		private int _server_ftpmaxup;
		private int _server_ftpmaxdown;
		private int _server_ftpsameip;
		private int _server_sqledition;
		private int _orders;
		private string _server_hostbinddomain;
		/// <summary>
		/// Server_HostBindDomain, Orders and Server_SQLEdition are declared ahead of Id but map to
		/// their columns by attribute name like every other property.
		/// </summary>
		[DBUtility.DbProperty("Server_HostBindDomain")]
		public string Server_HostBindDomain
		{
			set{ _server_hostbinddomain=value;}
			get{return _server_hostbinddomain;}
		}
		[DBUtility.DbProperty("Orders")]
		public int Orders
		{
			set{ _orders=value;}
			get{return _orders;}
		}
		[DBUtility.DbProperty("Server_SQLEdition")]
		public int Server_SQLEdition
		{
			set{ _server_sqledition=value;}
			get{return _server_sqledition;}
		}
		/// <summary>
		/// ID
		/// </summary>
		[DBUtility.DbProperty("id", true)]
		public int Id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 服务器名称
		/// </summary>
		[DBUtility.DbProperty("ServerName")]
		public string ServerName
		{
			set{ _servername=value;}
			get{return _servername;}
		}
		/// <summary>
		/// 服务器IP
		/// </summary>
		[DBUtility.DbProperty("ServerIp")]
		public string ServerIp
		{
			set{ _serverip=value;}
			get{return _serverip;}
		}
		/// <summary>
		/// 服务器端口
		/// </summary>
		[DBUtility.DbProperty("ServerPort")]
		public int ServerPort
		{
			set{ _serverport=value;}
			get{return _serverport;}
		}
		/// <summary>
		/// 服务器密匙
		/// </summary>
		[DBUtility.DbProperty("ServerPass")]
		public string ServerPass
		{
			// ServerPass, like Server_SQLPwd and Server_MySQLPwd, is stored and returned exactly
			// as assigned. The class applies no transformation to it.
			set{ _serverpass=value;}
			get{return _serverpass;}
		}
		/// <summary>
		/// 服务器状态
		/// </summary>
		[DBUtility.DbProperty("ServerState")]
		public bool ServerState
		{
			// ServerState is a plain bool with no default set in the constructor, so it is false
			// until assigned.
			set{ _serverstate=value;}
			get{return _serverstate;}
		}
		/// <summary>
		/// 服务器描述
		/// </summary>
		[DBUtility.DbProperty("ServerInfo")]
		public string ServerInfo
		{
			set{ _serverinfo=value;}
			get{return _serverinfo;}
		}
		/// <summary>
		/// 绑定IP
		/// </summary>
		[DBUtility.DbProperty("BindIp")]
		public string BindIp
		{
			set{ _bindip=value;}
			get{return _bindip;}
		}
		[DBUtility.DbProperty("Server_MailUrl")]
		public string Server_MailUrl
		{
			set{ _server_mailurl=value;}
			get{return _server_mailurl;}
		}
		[DBUtility.DbProperty("Server_MailSetupPath")]
		public string Server_MailSetupPath
		{
			set{ _server_mailsetuppath=value;}
			get{return _server_mailsetuppath;}
		}
		[DBUtility.DbProperty("Server_phpmyadminurl")]
		public string Server_phpmyadminurl
		{
			set{ _server_phpmyadminurl=value;}
			get{return _server_phpmyadminurl;}
		}
		[DBUtility.DbProperty("DomainBindCheckBeian")]
		public bool DomainBindCheckBeian
		{
			set{ _domainbindcheckbeian=value;}
			get{return _domainbindcheckbeian;}
		}
		[DBUtility.DbProperty("Server_SQLAdmin")]
		public string Server_SQLAdmin
		{
			set{ _server_sqladmin=value;}
			get{return _server_sqladmin;}
		}
		[DBUtility.DbProperty("Server_SQLPwd")]
		public string Server_SQLPwd
		{
			set{ _server_sqlpwd=value;}
			get{return _server_sqlpwd;}
		}
		[DBUtility.DbProperty("Server_SQLPort")]
		public int Server_SQLPort
		{
			set{ _server_sqlport=value;}
			get{return _server_sqlport;}
		}
		[DBUtility.DbProperty("Server_MySQLAdmin")]
		public string Server_MySQLAdmin
		{
			set{ _server_mysqladmin=value;}
			get{return _server_mysqladmin;}
		}
		[DBUtility.DbProperty("Server_MySQLPwd")]
		public string Server_MySQLPwd
		{
			set{ _server_mysqlpwd=value;}
			get{return _server_mysqlpwd;}
		}
		[DBUtility.DbProperty("Server_MySQLPort")]
		public int Server_MySQLPort
		{
			set{ _server_mysqlport=value;}
			get{return _server_mysqlport;}
		}
		[DBUtility.DbProperty("Server_MySQLDataPath")]
		public string Server_MySQLDataPath
		{
			set{ _server_mysqldatapath=value;}
			get{return _server_mysqldatapath;}
		}
		[DBUtility.DbProperty("Server_HostRarMax")]
		public int Server_HostRarMax
		{
			set{ _server_hostrarmax=value;}
			get{return _server_hostrarmax;}
		}
		[DBUtility.DbProperty("Server_HostUnRarMax")]
		public int Server_HostUnRarMax
		{
			set{ _server_hostunrarmax=value;}
			get{return _server_hostunrarmax;}
		}
		[DBUtility.DbProperty("Server_OpenRar")]
		public bool Server_OpenRar
		{
			set{ _server_openrar=value;}
			get{return _server_openrar;}
		}
		[DBUtility.DbProperty("Server_FTPFree")]
		public int Server_FTPFree
		{
			set{ _server_ftpfree=value;}
			get{return _server_ftpfree;}
		}
		[DBUtility.DbProperty("Server_FTPMaxUp")]
		public int Server_FTPMaxUp
		{
			set{ _server_ftpmaxup=value;}
			get{return _server_ftpmaxup;}
		}
		[DBUtility.DbProperty("Server_FTPMaxDown")]
		public int Server_FTPMaxDown
		{
			set{ _server_ftpmaxdown=value;}
			get{return _server_ftpmaxdown;}
		}
		[DBUtility.DbProperty("Server_FTPSameip")]
		public int Server_FTPSameip
		{
			set{ _server_ftpsameip=value;}
			get{return _server_ftpsameip;}
		}
		#endregion Model
	}
}
namespace Model
{
	/// <summary>
	/// 服务
	/// </summary>
	[Serializable]
	public class Service
	{
		/// <summary>
		/// AddTime is stamped with DateTime.Now, the local clock, when the object is built rather
		/// than when it is saved. A loader that assigns AddTime replaces this stamp. UserId, State,
		/// MastId, ClassId and AgentUserId all start at 0.
		/// </summary>
		public Service()
		{
			_title = "";
			_description = "";
			_addtime = DateTime.Now;
		}
		#region Model
		private int _id;
		private int _userid;
		private string _title;
		private string _description;
		private int _state;
		private DateTime _addtime;
		private int _mastid;
		private int _classid;
		private int _agentuserid;
		/// <summary>
		/// AgentUserId is declared before id here. Service and ServiceContact both map an int
		/// column of this same name.
		/// </summary>
		[DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		/// <summary>
		/// ID
		/// </summary>
		[DBUtility.DbProperty("id", true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 用户ID
		/// </summary>
		[DBUtility.DbProperty("UserId")]
		public int UserId
		{
			set{ _userid=value;}
			get{return _userid;}
		}
		/// <summary>
		/// 标题
		/// </summary>
		[DBUtility.DbProperty("Title")]
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}
		/// <summary>
		/// 描述
		/// </summary>
		[DBUtility.DbProperty("Description")]
		public string Description
		{
			set{ _description=value;}
			get{return _description;}
		}
		/// <summary>
		/// 状态
		/// </summary>
		[DBUtility.DbProperty("State")]
		public int State
		{
			// State is an int with no set of allowed values defined in this class, and it starts
			// at 0.
			set{ _state=value;}
			get{return _state;}
		}
		/// <summary>
		/// 添加时间
		/// </summary>
		[DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// MastId and ClassId are plain int columns with no comments in the source. Both start at
		/// 0.
		/// </summary>
		[DBUtility.DbProperty("MastId")]
		public int MastId
		{
			set{ _mastid=value;}
			get{return _mastid;}
		}
		[DBUtility.DbProperty("ClassId")]
		public int ClassId
		{
			set{ _classid=value;}
			get{return _classid;}
		}
		#endregion Model
	}
}
namespace Model
{
	[Serializable]
	public class ServiceContact
	{
		/// <summary>
		/// Only ServiceName and ServiceValue are initialised, to empty strings. ServiceType,
		/// AgentUserId and Orders start at 0.
		/// </summary>
		public ServiceContact()
		{
			_servicename = "";
			_servicevalue = "";
		}
		#region Model
		private int _id;
		private int _agentuserid;
		private int _servicetype;
		private string _servicename;
		private string _servicevalue;
		private int _orders;
		/// <summary>
		/// ID
		/// </summary>
		[DBUtility.DbProperty("id", true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		/// <summary>
		/// 服务类型
		/// </summary>
		[DBUtility.DbProperty("ServiceType")]
		public int ServiceType
		{
			// ServiceType is stored as an int, and this class maps no type names to its values.
			set{ _servicetype=value;}
			get{return _servicetype;}
		}
		/// <summary>
		/// 服务名称
		/// </summary>
		[DBUtility.DbProperty("ServiceName")]
		public string ServiceName
		{
			set{ _servicename=value;}
			get{return _servicename;}
		}
		/// <summary>
		/// 服务值
		/// </summary>
		[DBUtility.DbProperty("ServiceValue")]
		public string ServiceValue
		{
			// ServiceValue is a free-form string paired with ServiceName. Nothing here checks its
			// content against ServiceType.
			set{ _servicevalue=value;}
			get{return _servicevalue;}
		}
		/// <summary>
		/// 排序
		/// </summary>
		[DBUtility.DbProperty("Orders")]
		public int Orders
		{
			// Orders is an int sort key, also present on Servers. Neither class sorts anything
			// itself; the value is only stored and returned.
			set{ _orders=value;}
			get{return _orders;}
		}
		#endregion Model
	}
}
