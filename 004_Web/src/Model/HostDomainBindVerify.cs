/*
 * Holds one domain verification record: the domain, a place id, the verification kind and a path,
 * plus the time it was added. The properties only get and set private fields and check no value.
 */
using System;
using DBUtility;
namespace Model
{/// <summary>
	 /// 域名验证表
	///模型HostDomainBindVerify
	/// </summary>
	[Serializable]
	public class HostDomainBindVerify
	{
				public HostDomainBindVerify()
        {
            this._binddomain = "";
            // Reads the local clock when the object is built, so a new record carries its creation
            // time unless the caller assigns AddTime.
            this._addtime = DateTime.Now;
            this._bindpath = "";
		}
        #region Model
		private int _id;
		private string _binddomain;
		private int  _placeid;
		private int  _bindtype;
		private DateTime _addtime;
		private string _bindpath;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("BindDomain")]
		public string BindDomain
		{
			set{ _binddomain=value;}
			get{return _binddomain;}
		}
		[DbProperty("PlaceId")]
		public int PlaceId
		{
			set{ _placeid=value;}
			get{return _placeid;}
		}
		/// <summary>
		/// 0-营销版本域名验证 1- 服务版本域名验证
		/// </summary>
		[DbProperty("BindType")]
		public int BindType
		{
			set{ _bindtype=value;}
			get{return _bindtype;}
		}
		[DbProperty("AddTime")]
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		[DbProperty("BindPath")]
		public string BindPath
		{
			set{ _bindpath=value;}
			get{return _bindpath;}
		}
		#endregion Model

	}
}
