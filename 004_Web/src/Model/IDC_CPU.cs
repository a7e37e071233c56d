/*
 * Holds one processor row as plain get/set properties with no logic of their own. Each property
 * carries a DbProperty attribute naming the column it reads and writes. The class is marked
 * Serializable, and every field is an int or a string, so the whole object can be serialized.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_CPU
	/// <summary>
	/// IDC_CPU:实体类
	/// </summary>
	[Serializable]
	public class IDC_CPU
	{
		public IDC_CPU()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// Every string field starts as an empty string, so a new instance returns "" rather than
		/// null for any column not yet assigned, while id starts at 0.
		/// </summary>
		private string _cpuname="";
		private string _zhupin="";
		private string _zongxian="";
		private string _yiji="";
		private string _erji="";
		private string _hexinnum="";
		private string _memo="";
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("CPUName")]
		public string CPUName
		{
			set{ _cpuname=value;}
			get{return _cpuname;}
		}
		[DbProperty("zhupin")]
		public string zhupin
		{
			set{ _zhupin=value;}
			get{return _zhupin;}
		}
		[DbProperty("zongxian")]
		public string zongxian
		{
			set{ _zongxian=value;}
			get{return _zongxian;}
		}
		[DbProperty("yiji")]
		public string yiji
		{
			set{ _yiji=value;}
			get{return _yiji;}
		}
		[DbProperty("erji")]
		public string erji
		{
			set{ _erji=value;}
			get{return _erji;}
		}
		[DbProperty("hexinNum")]
		public string hexinNum
		{
			set{ _hexinnum=value;}
			get{return _hexinnum;}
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
