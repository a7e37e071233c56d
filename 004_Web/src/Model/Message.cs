/*
 * Holds one site message row for a member, with title, body, sender id and a read flag. Building
 * one stamps AddTime with the current local time and leaves IsRead false.
 */
using System;

namespace Model
{
	[Serializable]
    public class Message
	{
		public Message()
		{
            _msgcontent = "";
            _addtime = DateTime.Now;
            _msgtitle = "";
		}
		#region Model
		/// <summary>
		/// id and SenderId are set to 0 explicitly and MemberId is 0 by default. A message built
		/// here therefore has 0 for its own id, its sender and its recipient until each is
		/// assigned.
		/// </summary>
		private int _id = 0;
		private string _msgcontent;
		private DateTime _addtime;
		private int _memberid;
		private bool _isread = false;
		private string _msgtitle;
        
		private int _senderid = 0;
        [DBUtility.DbProperty("SenderId")]
        public int SenderId
        {
            get { return _senderid; }
            set { _senderid = value; }
        }

        [DBUtility.DbProperty("id", true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
        [DBUtility.DbProperty("MsgContent")]
		public string MsgContent
		{
			set{ _msgcontent=value;}
			get{return _msgcontent;}
		}
        [DBUtility.DbProperty("MsgTitle")]
        public string MsgTitle
        {
            set { _msgtitle = value; }
            get { return _msgtitle; }
        }
        [DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
        [DBUtility.DbProperty("MemberId")]
		public int MemberId
		{
			set{ _memberid=value;}
			get{return _memberid;}
		}
        [DBUtility.DbProperty("IsRead")]
		public bool IsRead
		{
			set{ _isread=value;}
			get{return _isread;}
		}
		#endregion Model

	}
}
