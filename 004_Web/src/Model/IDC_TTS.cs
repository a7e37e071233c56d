/*
 * Holds one hosted server plan as a mutable record: every public property reads and writes its own
 * private field, and its DbProperty attribute names the column it maps to. The empty constructor
 * leaves strings null, numbers zero and Diy false until they are set.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	/// IDC_TTS:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class IDC_TTS
	{
		public IDC_TTS()
		{}
		#region Model
		private int _id;
		private string _ttsname;
		private int _bw;
		/// <summary>
		/// Ips is a count here, while the customer record IDC_TTSUser keeps the addresses as a
		/// string in its Ips and the count in IpNum.
		/// </summary>
		private int _ips;
		private int _box;
		private int _mct;
		private int _flow;
		private string _memo;
		private bool _diy;
		/// <summary>
		/// 实体空间
		/// </summary>
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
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
		/// Only id passes true as a second DbProperty argument.
		/// </summary>
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 类型名称　１１
		/// </summary>
		[DbProperty("TTSName")]
		public string TTSName
		{
			set{ _ttsname=value;}
			get{return _ttsname;}
		}
		/// <summary>
		/// 理论带宽 ５１２Ｋ
		/// </summary>
		[DbProperty("BW")]
		public int BW
		{
			set{ _bw=value;}
			get{return _bw;}
		}
		/// <summary>
		/// 公网ＩＰ数量
		/// </summary>
		[DbProperty("Ips")]
		public int Ips
		{
			set{ _ips=value;}
			get{return _ips;}
		}
		/// <summary>
		/// 物理机硬件
		/// </summary>
		[DbProperty("Box")]
		public int Box
		{
			set{ _box=value;}
			get{return _box;}
		}
		/// <summary>
		/// 默认(1)或自定义(0)
		/// </summary>
		[DbProperty("MCT")]
		public int MCT
		{
			set{ _mct=value;}
			get{return _mct;}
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
