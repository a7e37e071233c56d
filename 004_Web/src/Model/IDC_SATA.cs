/*
 * Holds one disk row as properties that each map to the column named in DbProperty. The class is
 * Serializable and all its fields are int or string.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_SATA
	/// <summary>
	/// IDC_SATA:实体类
	/// </summary>
	[Serializable]
	public class IDC_SATA
	{
		public IDC_SATA()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// String fields default to "", so a fresh instance never returns null unless null is
		/// assigned explicitly.
		/// </summary>
		private string _sataname="";
		private string _rongliang="";
		private string _jiekou="";
		private string _zhuansu="";
		private string _memo="";
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("SATAName")]
		public string SATAName
		{
			set{ _sataname=value;}
			get{return _sataname;}
		}
		[DbProperty("rongliang")]
		public string rongliang
		{
			set{ _rongliang=value;}
			get{return _rongliang;}
		}
		[DbProperty("jiekou")]
		public string jiekou
		{
			set{ _jiekou=value;}
			get{return _jiekou;}
		}
		[DbProperty("zhuansu")]
		public string zhuansu
		{
			set{ _zhuansu=value;}
			get{return _zhuansu;}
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
