/*
 * Holds one mail account record for a domain, mapped column by column through DbProperty. Its Size
 * and Num carry the same kinds of limits as a template's mxSize and mxUser.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	/// MailUser:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class MailUser
	{
		/// <summary>
		/// Leaves every field unset: Domain and PassWord stay null, and every number starts at
		/// zero, including FreeClassType, where zero is the value marked as paid mode.
		/// </summary>
		public MailUser()
		{}
		#region Model
		private int _id;
		private string _domain;
		private string _password;
		private int _size;
		private int _num;
		private int _serverid;
		private int _freeclasstype;
		/// <summary>
		/// FreeControlId is a plain int with no link to FreeClassType enforced here; it stays zero
		/// unless set.
		/// </summary>
		private int _freecontrolid;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 域名
		/// </summary>
		[DbProperty("Domain")]
		public string Domain
		{
			set{ _domain=value;}
			get{return _domain;}
		}
		/// <summary>
		/// 密码
		/// </summary>
		[DbProperty("PassWord")]
		public string PassWord
		{
			set{ _password=value;}
			get{return _password;}
		}
		/// <summary>
		/// 最大总空间 M
		/// </summary>
		[DbProperty("Size")]
		public int Size
		{
			set{ _size=value;}
			get{return _size;}
		}
		/// <summary>
		/// 最大邮箱数量
		/// </summary>
		[DbProperty("Num")]
		public int Num
		{
			set{ _num=value;}
			get{return _num;}
		}
		/// <summary>
		/// 服务器
		/// </summary>
		[DbProperty("ServerId")]
		public int ServerId
		{
			set{ _serverid=value;}
			get{return _serverid;}
		}
		/// <summary>
		/// 免费模式：０付费模式　１免费模式
		/// </summary>
		[DbProperty("FreeClassType")]
		public int FreeClassType
		{
			set{ _freeclasstype=value;}
			get{return _freeclasstype;}
		}
		/// <summary>
		/// 免费时所属用户ＩＤ
		/// </summary>
		[DbProperty("FreeControlId")]
		public int FreeControlId
		{
			set{ _freecontrolid=value;}
			get{return _freecontrolid;}
		}
		#endregion Model

	}
}
