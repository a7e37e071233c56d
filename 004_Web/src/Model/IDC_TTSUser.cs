/*
 * Holds one customer's hosted server as a mutable record, mapped column by column through
 * DbProperty like the plan record. The constructor seeds Ips, Memo and Box with empty strings, so
 * a new instance never returns null for those three. OKDate stays at DateTime.MinValue and the
 * numbers stay at zero until set.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	///IDC_TTSUser:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class IDC_TTSUser
	{
        public IDC_TTSUser()
		{
            _ips = "";
            _memo = "";
            _box = "";
		}
		#region Model
		private int _id;
		private int _bw;
		private int _serverhome;
		/// <summary>
		/// Ips holds the addresses as text and IpNum holds a count; nothing here keeps the two in
		/// step, so both need updating together.
		/// </summary>
		private string _ips;
		private int _flow;
		private string _memo;
		/// <summary>
		/// Box is text here, unlike the integer Box of the plan record.
		/// </summary>
		private string _box;
		private int _state;
		private DateTime _okdate;
        private int _ipnum;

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
		/// 具体硬件
		/// </summary>
		[DbProperty("Box")]
		public string Box
		{
			set{ _box=value;}
			get{return _box;}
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
		#endregion Model

	}
}
