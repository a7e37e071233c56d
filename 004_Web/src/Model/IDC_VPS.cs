/*
 * Holds one virtual server plan as a mutable record whose properties each map to the column named
 * in their DbProperty attribute. The constructor sets VPSName, Server, system and Memo to empty
 * strings, so on a new instance these four read as "" rather than null. The numeric fields start
 * at zero and Diy starts at false.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	/// IDC_VPS:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class IDC_VPS
	{
		public IDC_VPS()
		{
            _vpsname = "";
            _server = "";
            _system = "";
            _memo = "";
		}
		#region Model
		private int _id;
		private string _vpsname;
		private string _server;
		private int _cpunum;
		/// <summary>
		/// Both the property and its column name are spelled in lowercase as system.
		/// </summary>
		private string _system;
		private int _ddr;
		private int _sata;
		private int _bw;
		/// <summary>
		/// Ips is a count here, while the customer record IDC_VPSUser keeps the addresses as a
		/// string in its Ips and the count in IpNum.
		/// </summary>
		private int _ips;
		private int _flow;
		private bool _diy;
		private string _memo;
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
		/// 名称
		/// </summary>
		[DbProperty("VPSName")]
		public string VPSName
		{
			set{ _vpsname=value;}
			get{return _vpsname;}
		}
		/// <summary>
		/// 架构
		/// </summary>
		[DbProperty("Server")]
		public string Server
		{
			set{ _server=value;}
			get{return _server;}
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
		/// 系统
		/// </summary>
		[DbProperty("system")]
		public string system
		{
			set{ _system=value;}
			get{return _system;}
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
		/// 带宽
		/// </summary>
		[DbProperty("BW")]
		public int BW
		{
			set{ _bw=value;}
			get{return _bw;}
		}
		/// <summary>
		/// 公网ip数量
		/// </summary>
		[DbProperty("Ips")]
		public int Ips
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
		/// 是否定制
		/// </summary>
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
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
		#endregion Model

	}
}
