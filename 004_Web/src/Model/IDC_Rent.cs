/*
 * Holds one rental-plan row as simple properties with no behaviour. The hardware columns CPU, DDR,
 * SATA, CPT and Box are ints here, while IDC_RentUser keeps the same column names as strings. The
 * four price columns are strings, so any arithmetic on them needs a parse first.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_Rent
	/// <summary>
	/// IDC_Rent:实体类
	/// </summary>
	[Serializable]
	public class IDC_Rent
	{
		public IDC_Rent()
		{}
		#region Model
		/// <summary>
		/// Diy defaults to false, so a plan built without setting it is saved as false.
		/// </summary>
		private bool _diy;
		private int _id;
		/// <summary>
		/// Unlike the other strings, _rentname has no initializer, so RentName is null on a new
		/// instance until it is assigned.
		/// </summary>
		private string _rentname;
		/// <summary>
		/// All int members default to 0, which is indistinguishable from an explicit zero once
		/// written to the column.
		/// </summary>
		private int _cpu;
		private int _ddr;
		private int _sata;
		private int _cpt;
		private int _bw;
		private int _ips;
		private int _flow;
		private string _memo="";
		private int _box;
		/// <summary>
		/// The price strings start empty, so parsing an unset one as a number throws a
		/// FormatException.
		/// </summary>
		private string _mon_ptr="";
		private string _th_ptr="";
		private string _hf_ptr="";
		private string _year_ptr="";
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
		}

		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("RentName")]
		public string RentName
		{
			set{ _rentname=value;}
			get{return _rentname;}
		}
		[DbProperty("CPU")]
		public int CPU
		{
			set{ _cpu=value;}
			get{return _cpu;}
		}
		[DbProperty("DDR")]
		public int DDR
		{
			set{ _ddr=value;}
			get{return _ddr;}
		}
		[DbProperty("SATA")]
		public int SATA
		{
			set{ _sata=value;}
			get{return _sata;}
		}
		[DbProperty("CPT")]
		public int CPT
		{
			set{ _cpt=value;}
			get{return _cpt;}
		}
		[DbProperty("BW")]
		public int BW
		{
			set{ _bw=value;}
			get{return _bw;}
		}
		[DbProperty("Ips")]
		public int Ips
		{
			set{ _ips=value;}
			get{return _ips;}
		}
		[DbProperty("Flow")]
		public int Flow
		{
			set{ _flow=value;}
			get{return _flow;}
		}
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		[DbProperty("Box")]
		public int Box
		{
			set{ _box=value;}
			get{return _box;}
		}
		[DbProperty("Mon_PTR")]
		public string Mon_PTR
		{
			set{ _mon_ptr=value;}
			get{return _mon_ptr;}
		}
		[DbProperty("Th_PTR")]
		public string Th_PTR
		{
			set{ _th_ptr=value;}
			get{return _th_ptr;}
		}
		[DbProperty("Hf_PTR")]
		public string Hf_PTR
		{
			set{ _hf_ptr=value;}
			get{return _hf_ptr;}
		}
		[DbProperty("Year_PTR")]
		public string Year_PTR
		{
			set{ _year_ptr=value;}
			get{return _year_ptr;}
		}
		#endregion Model

	}
	#endregion
}
