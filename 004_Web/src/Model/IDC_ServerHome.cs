/*
 * Holds one data-centre row as plain properties, each tied to the column given in its DbProperty
 * attribute, with id as the key column.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_ServerHome
	/// <summary>
	/// IDC_ServerHome:实体类
	/// </summary>
	[Serializable]
	public class IDC_ServerHome
	{
		public IDC_ServerHome()
		{}
		#region Model
		private int _id;
		private string _homename="";
		private string _homeinfo="";
		private string _nettype="";
		private string _memo="";
		/// <summary>
		/// Orders is an int that defaults to 0, so rows saved without setting it all share that
		/// same value.
		/// </summary>
		private int _orders;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("HomeName")]
		public string HomeName
		{
			set{ _homename=value;}
			get{return _homename;}
		}
		[DbProperty("HomeInfo")]
		public string HomeInfo
		{
			set{ _homeinfo=value;}
			get{return _homeinfo;}
		}
		[DbProperty("NetType")]
		public string NetType
		{
			set{ _nettype=value;}
			get{return _nettype;}
		}
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		[DbProperty("Orders")]
		public int Orders
		{
			set{ _orders=value;}
			get{return _orders;}
		}
		#endregion Model

	}
	#endregion
}
