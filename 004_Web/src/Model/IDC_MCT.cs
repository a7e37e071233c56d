/*
 * Holds one chassis row as simple properties, each bound by DbProperty to a column, with id marked
 * as the key.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_MCT
	/// <summary>
	/// IDC_MCT:实体类
	/// </summary>
	[Serializable]
	public class IDC_MCT
	{
		public IDC_MCT()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// Only MCTName has a non-empty default. A record saved without setting it carries "SATA"
		/// in the MCTName column.
		/// </summary>
		private string _mctname="SATA";
		private string _mcttype="";
		private string _memo="";
		private string _power="";
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("MCTName")]
		public string MCTName
		{
			set{ _mctname=value;}
			get{return _mctname;}
		}
		[DbProperty("MCTType")]
		public string MCTType
		{
			set{ _mcttype=value;}
			get{return _mcttype;}
		}
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		[DbProperty("Power")]
		public string Power
		{
			set{ _power=value;}
			get{return _power;}
		}
		#endregion Model

	}
	#endregion
}
