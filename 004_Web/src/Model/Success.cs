/*
 * Holds one showcase site entry: its name, a class id, the site URL, a picture URL, a descriptive
 * Info text and an agent user id, each a plain get/set property tagged with DbProperty. The class
 * is Serializable, and all its fields are strings and ints.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类Success (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class Success
	{
		public Success()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// Text fields start as empty strings, and ClassId and AgentUserId start at 0, so a new
		/// entry reports 0 for both until they are set.
		/// </summary>
		private string _sitename="";
		private int _classid;
		private string _siteurl="";
		private string _picurl="";
		private string _info="";
		private int _agentuserid;
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DBUtility.DbProperty("SiteName")]
		public string SiteName
		{
			set{ _sitename=value;}
			get{return _sitename;}
		}
		[DBUtility.DbProperty("ClassId")]
		public int ClassId
		{
			set{ _classid=value;}
			get{return _classid;}
		}
		[DBUtility.DbProperty("SiteUrl")]
		public string SiteUrl
		{
			set{ _siteurl=value;}
			get{return _siteurl;}
		}
		[DBUtility.DbProperty("PicUrl")]
		public string PicUrl
		{
			set{ _picurl=value;}
			get{return _picurl;}
		}
		[DBUtility.DbProperty("Info")]
		public string Info
		{
			set{ _info=value;}
			get{return _info;}
		}
		/// <summary>
		/// 代理用户ID
		/// </summary>
		[DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		#endregion Model

	}
}
