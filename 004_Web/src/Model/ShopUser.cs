/*
 * Holds a per-user shop record with the same IsDatePro, Attr and UserAttr properties as ShopTemp,
 * plus a Memo string but no template name; all properties are plain get/set over private fields.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类ShopUser (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class ShopUser
	{
		public ShopUser()
		{}
		#region Model
		private int _id;
		private bool _isdatepro;
		/// <summary>
		/// Attr, UserAttr and Memo start as empty strings, so a new record holds no null text.
		/// </summary>
		private string _attr="";
		private string _userattr="";
		private string _memo="";
		[DBUtility.DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DBUtility.DbProperty("IsDatePro")]
		public bool IsDatePro
		{
			set{ _isdatepro=value;}
			get{return _isdatepro;}
		}
		[DBUtility.DbProperty("Attr")]
		public string Attr
		{
			set{ _attr=value;}
			get{return _attr;}
		}
		[DBUtility.DbProperty("UserAttr")]
		public string UserAttr
		{
			set{ _userattr=value;}
			get{return _userattr;}
		}
		#endregion Model

	}
}
