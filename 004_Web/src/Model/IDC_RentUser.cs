/*
 * Holds one customer's rented-server row as flat properties with no logic. Hardware details are
 * kept as strings, while bandwidth, flow, state, data-centre and IP count are ints. OKDate is a
 * non-nullable DateTime, so it always carries some value.
 */
using System;
using DBUtility;

namespace Model
{
	#region IDC_RentUser
	/// <summary>
	/// IDC_RentUser:实体类
	/// </summary>
	[Serializable]
	public class IDC_RentUser
	{
		public IDC_RentUser()
		{}
		#region Model
		/// <summary>
		/// IpNum is a separate int column from the Ips string, and nothing here keeps the two
		/// consistent.
		/// </summary>
		private int _ipnum;
		private int _id;
		/// <summary>
		/// CPU, DDR, SATA, CPT and Box are strings defaulting to "", whereas IDC_Rent stores the
		/// same column names as ints.
		/// </summary>
		private string _cpu="";
		private string _ddr="";
		private string _sata="";
		private string _cpt="";
		private int _bw;
		private int _serverhome;
		private string _ips="";
		private int _flow;
		private string _memo="";
		private string _box="";
		private string _ptr="";
		/// <summary>
		/// State defaults to 0 and takes any int, since no range is enforced.
		/// </summary>
		private int _state;
		/// <summary>
		/// Left unset, OKDate holds DateTime.MinValue (0001-01-01), which many SQL date types
		/// cannot store.
		/// </summary>
		private DateTime _okdate;
		[DbProperty("IpNum")]
		public int IpNum
		{
			set{ _ipnum=value;}
			get{return _ipnum;}
		}

		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("CPU")]
		public string CPU
		{
			set{ _cpu=value;}
			get{return _cpu;}
		}
		[DbProperty("DDR")]
		public string DDR
		{
			set{ _ddr=value;}
			get{return _ddr;}
		}
		[DbProperty("SATA")]
		public string SATA
		{
			set{ _sata=value;}
			get{return _sata;}
		}
		[DbProperty("CPT")]
		public string CPT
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
		[DbProperty("ServerHome")]
		public int ServerHome
		{
			set{ _serverhome=value;}
			get{return _serverhome;}
		}
		[DbProperty("Ips")]
		public string Ips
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
		public string Box
		{
			set{ _box=value;}
			get{return _box;}
		}
		[DbProperty("PTR")]
		public string PTR
		{
			set{ _ptr=value;}
			get{return _ptr;}
		}
		[DbProperty("State")]
		public int State
		{
			set{ _state=value;}
			get{return _state;}
		}
		[DbProperty("OKDate")]
		public DateTime OKDate
		{
			set{ _okdate=value;}
			get{return _okdate;}
		}
		#endregion Model

	}
	#endregion
}
