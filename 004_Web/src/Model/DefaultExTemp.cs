/*
 * Holds one extension template row (id, name, info, folder), each property tied to a column by
 * DbProperty, with id the only one given the extra true argument.
 */
using System;
using DBUtility;
namespace Model
{
	/// <summary>
	/// DefaultExTemp:实体类
	/// </summary>
	[Serializable]
	public class DefaultExTemp
	{
		public DefaultExTemp()
		{
			// A new instance starts with ExName set to what DESEncrypt.Decrypt returns for a fixed
			// string, until a setter replaces it.
			this._exname = DESEncrypt.Decrypt("ivhvWEZQIXouMbNdUGFmpxLAJ2c5zzM8");
		}
		#region Model
		private int _id;
		private string _exname;
		private string _exinfo;
		private string _exfloder;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("ExName")]
		public string ExName
		{
			set{ _exname=value;}
			get{return _exname;}
		}
		[DbProperty("ExInfo")]
		public string ExInfo
		{
			set{ _exinfo=value;}
			get{return _exinfo;}
		}
		[DbProperty("ExFloder")]
		public string ExFloder
		{
			set{ _exfloder=value;}
			get{return _exfloder;}
		}
		#endregion Model
	}
}
