/*
 * Holds one customer's virtual server as a mutable record, with each property mapped by DbProperty
 * to a column. It repeats the plan's CPUNum, DDR, SATA, BW, Flow and system fields, so a
 * customer's server carries its own values, and adds ServerHome, State and OKDate.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	/// IDC_VPSUser:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class IDC_VPSUser
	{
		/// <summary>
		/// Seeds Ips, Memo and system with empty strings, so they are never null on a new instance;
		/// OKDate starts at DateTime.MinValue until it is set.
		/// </summary>
		public IDC_VPSUser()
		{
            _ips = "";
            _memo = "";
            _system = "";
		}
		#region Model
        private int _id;
        private int _bw;
        private int _serverhome;
        /// <summary>
        /// Addresses are held as text; IpNum is set separately and holds the count, and nothing
        /// here keeps the two in step.
        /// </summary>
        private string _ips;
        private int _flow;
        private string _memo;
        private int _state;
        private DateTime _okdate;
        private int _cpunum;
        private int _ddr;
        private int _sata;
        private string _system;
        private int _ipnum;


		/// <summary>
		/// Only id passes true as a second DbProperty argument.
		/// </summary>
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 理论带宽
		/// </summary>
		[DbProperty("BW")]
		public int BW
		{
			set{ _bw=value;}
			get{return _bw;}
		}
		/// <summary>
		/// 归属服务器
		/// </summary>
		[DbProperty("ServerHome")]
		public int ServerHome
		{
			set{ _serverhome=value;}
			get{return _serverhome;}
		}
		/// <summary>
		/// 公网ｉｐ
		/// </summary>
		[DbProperty("Ips")]
		public string Ips
		{
			set{ _ips=value;}
			get{return _ips;}
		}
		/// <summary>
		/// 固定流量
		/// </summary>
		[DbProperty("Flow")]
		public int Flow
		{
			set{ _flow=value;}
			get{return _flow;}
		}
		/// <summary>
		/// 备注
		/// </summary>
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		/// <summary>
		/// 状态
		/// </summary>
		[DbProperty("State")]
		public int State
		{
			set{ _state=value;}
			get{return _state;}
		}
		/// <summary>
		/// 办理日期
		/// </summary>
		[DbProperty("OKDate")]
		public DateTime OKDate
		{
			set{ _okdate=value;}
			get{return _okdate;}
		}

		/// <summary>
		/// ＣＰＵ数量
		/// </summary>
		[DbProperty("CPUNum")]
		public int CPUNum
		{
			set{ _cpunum=value;}
			get{return _cpunum;}
		}
		/// <summary>
		/// 内存
		/// </summary>
		[DbProperty("DDR")]
		public int DDR
		{
			set{ _ddr=value;}
			get{return _ddr;}
		}
		/// <summary>
		/// 硬盘
		/// </summary>
		[DbProperty("SATA")]
		public int SATA
		{
			set{ _sata=value;}
			get{return _sata;}
		}
		/// <summary>
		/// 系统
		/// </summary>
        [DbProperty("system")]
		public string system
		{
			set{ _system=value;}
			get{return _system;}
		}
        [DbProperty("IpNum")]
        public int IpNum
        {
            set{ _ipnum=value;}
            get{return _ipnum;}
        }
		#endregion Model

	}
}
