/*
 * Holds one event log entry: an id, free-text info, a role number and a timestamp, each exposed
 * through a DbProperty-tagged property. The constructor sets the info to empty and the time to
 * local DateTime.Now.
 */
using System;
using System.Runtime.CompilerServices;
namespace Model
{
	/// <summary>
	/// 日志表
	/// </summary>
	[Serializable]
	public class EvenLog
	{
		#region Model
		private int _id;
		private string _eveninfo;
		private DateTime _addtime;
		/// <summary>
		/// Not set by the constructor, so RoleType is 0 unless assigned.
		/// </summary>
		private int _roletype;
        /// <summary>
        /// Only the string and date are initialised here; id and RoleType keep the int default 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public EvenLog() {
            _eveninfo="";
            _addtime=DateTime.Now;
        }
		/// <summary>
		/// id
		/// </summary>
        [DBUtility.DbProperty("id", true)]
		public int id
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _id = value; }
		}
        [DBUtility.DbProperty("EvenInfo")]
		public string EvenInfo
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _eveninfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _eveninfo = value; }
		}
        [DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _addtime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _addtime = value; }
		}
        [DBUtility.DbProperty("RoleType")]
		public int RoleType
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _roletype; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _roletype = value; }
		}
		#endregion Model

	}
}
