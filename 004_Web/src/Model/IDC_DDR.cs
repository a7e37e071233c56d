/*
 * Holds one memory-module row as a flat set of properties, each tagged with the column it maps to.
 * There is no validation, so any string, including null, can be assigned and will be stored as
 * given.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_DDR
	/// <summary>
	/// IDC_DDR:实体类
	/// </summary>
	[Serializable]
	public class IDC_DDR
	{
		public IDC_DDR()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// The string fields start empty, so an unassigned column reads back as "", and id reads
		/// back as 0.
		/// </summary>
		private string _ddrname="";
		private string _ddrtype="";
		private string _zhupin="";
		private string _rongliang="";
		private string _memo="";
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("DDRName")]
		public string DDRName
		{
			set{ _ddrname=value;}
			get{return _ddrname;}
		}
		[DbProperty("DDRType")]
		public string DDRType
		{
			set{ _ddrtype=value;}
			get{return _ddrtype;}
		}
		[DbProperty("zhupin")]
		public string zhupin
		{
			set{ _zhupin=value;}
			get{return _zhupin;}
		}
		[DbProperty("rongliang")]
		public string rongliang
		{
			set{ _rongliang=value;}
			get{return _rongliang;}
		}
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		#endregion Model

	}
	#endregion
}
