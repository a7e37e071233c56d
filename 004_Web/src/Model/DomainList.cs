/*
 * Represents one domain suffix row with its product name, position, default selection, agent flag,
 * type and title colour, each property tied to a column by DbProperty; only id takes the extra
 * true argument.
 */
using System;
using DBUtility;
namespace Model
{
	/// <summary>
	/// 实体类DomainList
	/// </summary>
	[Serializable]
	public class DomainList
	{
		public DomainList()
		{
			// The three string fields start empty rather than null, so readers can use them
			// without a null check until a setter assigns null.
			this._productname = "";
			this._domainroot = "";
			this._titlecolor = "";
		}
		#region Model
		private int _id;
		private string _productname;
		private string _domainroot;
		/// <summary>
		/// Fields not set in the constructor keep their .NET defaults: false for both flags and 0
		/// for id, DomainType and Orders.
		/// </summary>
		private bool _defaultcheck;
		private bool _DisAgent;
        private int _domaintype;
        private int _orders;
        private string _titlecolor;
		[DbProperty("Orders")]
		public int Orders
		{
			set{ _orders=value;}
			get{return _orders;}
		}
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("ProductName")]
		public string ProductName
		{
			set{ _productname=value;}
			get{return _productname;}
		}
		[DbProperty("DomainRoot")]
		public string DomainRoot
		{
			set{ _domainroot=value;}
			get{return _domainroot;}
		}
		[DbProperty("DefaultCheck")]
		public bool DefaultCheck
		{
			set{ _defaultcheck=value;}
			get{return _defaultcheck;}
		}
		[DbProperty("DisAgent")]
		public bool DisAgent
		{
			set{ _DisAgent=value;}
			get{return _DisAgent;}
		}
		[DbProperty("DomainType")]
		public int DomainType
		{
			set{ _domaintype=value;}
			get{return _domaintype;}
		}
		[DbProperty("TitleColor")]
		public string TitleColor
		{
			set{ _titlecolor=value;}
			get{return _titlecolor;}
		}
		#endregion Model
	}
}
