/*
 * Describes one downloadable file offered to agents as a [Serializable] set of private fields,
 * each exposed by a DbProperty-tagged get/set property whose string matches the property name. The
 * constructor sets the strings to empty and AddTime to the current local time; the ints and
 * IsShare start at their defaults. Accessors do no checking, so counts, flags and paths are stored
 * as given.
 */
using System;
using System.Runtime.CompilerServices;
namespace Model
{
	[Serializable]
	public class Download
	{
		#region Model
		/// <summary>
		/// Stays 0 until assigned; its property is the only one whose DbProperty attribute passes
		/// true as a second argument.
		/// </summary>
		private int _id;
		private string _downloadname;
		private string _fileurl;
		private string _fileico;
		private int _agentuserid;
		/// <summary>
		/// Not set by the constructor, so a new download starts with IsShare false.
		/// </summary>
		private bool _isshare;
		private DateTime _addtime;
		/// <summary>
		/// Starts at 0; nothing in this class increments it, so counting downloads is left to
		/// callers.
		/// </summary>
		private int _downnum;
		private string _downinfo;
		private int _classid;
		private string _titlecolor;
        /// <summary>
        /// All string fields start empty so readers never see null on a fresh object. DateTime.Now
        /// gives local time at construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public Download() {
            _downloadname="";
            _fileurl="";
            _fileico="";
            _addtime=DateTime.Now;
            _downinfo="";
            _titlecolor="";
        }

        /// <summary>
        /// Declared before id, but the order of the properties here has no effect on the getters or
        /// setters themselves.
        /// </summary>
        [DBUtility.DbProperty("ClassId")]
		public int ClassId
		{
             [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _classid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _classid = value; }
		}
        [DBUtility.DbProperty("id", true)]
		public int id
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _id = value; }
		}
        [DBUtility.DbProperty("DownloadName")]
		public string DownloadName
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _downloadname; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _downloadname = value; }
		}
        [DBUtility.DbProperty("FileUrl")]
		public string FileUrl
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _fileurl; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _fileurl = value; }
		}
        [DBUtility.DbProperty("FileICO")]
		public string FileICO
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _fileico; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _fileico = value; }
		}
        [DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _agentuserid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _agentuserid = value; }
		}
        [DBUtility.DbProperty("IsShare")]
		public bool IsShare
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _isshare; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _isshare = value; }
		}
        [DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _addtime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _addtime = value; }
		}
        /// <summary>
        /// The setter takes any int, including negative values, and does no incrementing of its
        /// own.
        /// </summary>
        [DBUtility.DbProperty("DownNum")]
		public int DownNum
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _downnum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _downnum = value; }
		}
        [DBUtility.DbProperty("DownInfo")]
		public string DownInfo
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _downinfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _downinfo = value; }
		}
        [DBUtility.DbProperty("TitleColor")]
		public string TitleColor
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get{ return _titlecolor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
			set{ _titlecolor = value; }
		}
		#endregion Model

	}
}
