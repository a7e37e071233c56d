/*
 * Holds a shop template record: an id, a template name, the IsDatePro flag and two attribute
 * strings, Attr and UserAttr, each a plain get/set property tagged with DbProperty.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类ShopTemp (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class ShopTemp
	{
		public ShopTemp()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// String fields start empty rather than null on a new instance, and IsDatePro starts
		/// false.
		/// </summary>
		private string _tempname="";
		private bool _isdatepro;
		private string _attr="";
		private string _userattr="";
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DBUtility.DbProperty("TempName")]
		public string TempName
		{
			set{ _tempname=value;}
			get{return _tempname;}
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
		/// <summary>
		/// 价格及其货币单位(积分商城显示)
		/// </summary>
		[DBUtility.DbProperty("Price")]
		public decimal Price { get; set; }
		[DBUtility.DbProperty("Currency")]
		public string Currency { get; set; }
		#endregion Model

	}
}
