/*
 * Holds one record of site-wide configuration: site name and title, search keywords and
 * description, footer text, mail server settings and switches, online payment, activation and
 * agreement settings, a bound domain, a mail template, logo, phone, a function-switch string and a
 * default template number. Every property is a plain get/set over a private field with no checks,
 * and each carries a DbProperty attribute whose string mostly repeats the property name. The class
 * is marked Serializable, and all its fields are strings, ints and bools, so an instance can be
 * serialized whole.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类Setting (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class Setting
	{
		public Setting()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// String fields start as the empty string rather than null, so reading any text property
		/// of a freshly constructed Setting yields empty text; the setters do not block a later
		/// null.
		/// </summary>
		private string _sitename="";
		private string _sitetitle="";
		private string _keywords="";
		private string _description="";
		private string _footcontact="";
		private string _smtpserver="";
		private string _smtpusername="";
		private string _smtppass="";
		private string _smtpsender="";
		/// <summary>
		/// Bool switches start false and the int fields start at 0, so a new Setting has mail,
		/// online payment and activation off until they are set.
		/// </summary>
		private bool _openmail;
		private string _adminmail="";
		private bool _openpayonline;
		private int _vcurrency;
		private int _backmoney;
		private bool _useactivation;
		private int _reguseragreement;
		private int _agentuserid;
		private string _binddomain="";
		private string _mailtemplate="";
		private string _sitetel="";
		private string _sitelogo="";
		private string _functionswitch="";
		private int _templateid;
		/// <summary>
		/// SiteLogo, SiteTel, MailTemplate and BindDomain carry no summary, and like the rest their
		/// setters store any value as given.
		/// </summary>
		[DBUtility.DbProperty("SiteLogo")]
		public string SiteLogo
		{
			set{ _sitelogo=value;}
			get{return _sitelogo;}
		}
		[DBUtility.DbProperty("SiteTel")]
		public string SiteTel
		{
			set{ _sitetel=value;}
			get{return _sitetel;}
		}
		[DBUtility.DbProperty("MailTemplate")]
		public string MailTemplate
		{
			set{ _mailtemplate=value;}
			get{return _mailtemplate;}
		}
		[DBUtility.DbProperty("BindDomain")]
		public string BindDomain
		{
			set{ _binddomain=value;}
			get{return _binddomain;}
		}
		/// <summary>
		/// 主键ID
		/// </summary>
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			// id is the only property whose DbProperty attribute passes true as a second argument,
			// which sets it apart from every other column here.
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 网站名称
		/// </summary>
		[DBUtility.DbProperty("SiteName")]
		public string SiteName
		{
			set{ _sitename=value;}
			get{return _sitename;}
		}
		/// <summary>
		/// 网站标题
		/// </summary>
		[DBUtility.DbProperty("SiteTitle")]
		public string SiteTitle
		{
			set{ _sitetitle=value;}
			get{return _sitetitle;}
		}
		/// <summary>
		/// 网站关健字
		/// </summary>
		[DBUtility.DbProperty("keywords")]
		public string keywords
		{
			set{ _keywords=value;}
			get{return _keywords;}
		}
		/// <summary>
		/// 网站简要说明
		/// </summary>
		[DBUtility.DbProperty("description")]
		public string description
		{
			set{ _description=value;}
			get{return _description;}
		}
		/// <summary>
		/// 底部版权
		/// </summary>
		[DBUtility.DbProperty("FootContact")]
		public string FootContact
		{
			set{ _footcontact=value;}
			get{return _footcontact;}
		}
		/// <summary>
		/// 邮箱服务器
		/// </summary>
		[DBUtility.DbProperty("SmtpServer")]
		public string SmtpServer
		{
			set{ _smtpserver=value;}
			get{return _smtpserver;}
		}
		/// <summary>
		/// 邮箱用户名
		/// </summary>
		[DBUtility.DbProperty("SmtpUserName")]
		public string SmtpUserName
		{
			set{ _smtpusername=value;}
			get{return _smtpusername;}
		}
		/// <summary>
		/// 邮箱密码
		/// </summary>
		[DBUtility.DbProperty("SmtpPass")]
		public string SmtpPass
		{
			set{ _smtppass=value;}
			get{return _smtppass;}
		}
		/// <summary>
		/// 邮箱发送E-Mail
		/// </summary>
		[DBUtility.DbProperty("SmtpSender")]
		public string SmtpSender
		{
			set{ _smtpsender=value;}
			get{return _smtpsender;}
		}
		/// <summary>
		/// 是否开通邮件服务
		/// </summary>
		[DBUtility.DbProperty("OpenMail")]
		public bool OpenMail
		{
			set{ _openmail=value;}
			get{return _openmail;}
		}
		/// <summary>
		/// 管理员接收邮箱地址
		/// </summary>
		[DBUtility.DbProperty("AdminMail")]
		public string AdminMail
		{
			set{ _adminmail=value;}
			get{return _adminmail;}
		}
		/// <summary>
		/// 开通在线支付
		/// </summary>
		[DBUtility.DbProperty("OpenPayOnline")]
		public bool OpenPayOnline
		{
			set{ _openpayonline=value;}
			get{return _openpayonline;}
		}
		/// <summary>
		/// vCurrency and BackMoney are plain ints with no range check, so negative values are
		/// stored as given.
		/// </summary>
		[DBUtility.DbProperty("vCurrency")]
		public int vCurrency
		{
			set{ _vcurrency=value;}
			get{return _vcurrency;}
		}
		[DBUtility.DbProperty("BackMoney")]
		public int BackMoney
		{
			set{ _backmoney=value;}
			get{return _backmoney;}
		}
		/// <summary>
		/// 开启用户激活模式
		/// </summary>
		[DBUtility.DbProperty("UseActivation")]
		public bool UseActivation
		{
			set{ _useactivation=value;}
			get{return _useactivation;}
		}
		/// <summary>
		/// RegUserAgreement is an int rather than a bool, so it is not limited to two values.
		/// </summary>
		[DBUtility.DbProperty("RegUserAgreement")]
		public int RegUserAgreement
		{
			set{ _reguseragreement=value;}
			get{return _reguseragreement;}
		}
		[DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		/// <summary>
		/// FunctionSwitch is kept as one free-form string; nothing in this class parses or splits
		/// it.
		/// </summary>
		[DBUtility.DbProperty("FunctionSwitch")]
		public string FunctionSwitch
		{
			set{ _functionswitch=value;}
			get{return _functionswitch;}
		}
		/// <summary>
		/// 默认模板编号
		/// </summary>
		[DBUtility.DbProperty("TemplateId")]
		public int TemplateId
		{
			// TemplateId starts at 0, which a new instance reports until a template number is
			// assigned.
			set{ _templateid=value;}
			get{return _templateid;}
		}
		#endregion Model

	}
}
