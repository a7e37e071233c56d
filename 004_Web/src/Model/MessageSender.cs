/*
 * Holds one bulk message job row: title and body, a recipient user name, an integer target value,
 * a mail flag, the counters LastMaxMemberId and AllUserNum, and an IsComplete flag. The
 * constructor stamps AddTime with the current local time and empties the three strings. Every
 * number is left at 0 and both flags at false.
 */
using System;

namespace Model
{
    [Serializable]
    public class MessageSender
    {
        /// <summary>
        /// Title, MsgContent and ReciveUserName start as empty strings rather than null. A job
        /// built here without a recipient name therefore holds an empty name, not a missing one.
        /// </summary>
        public MessageSender()
        {
            _msgcontent = "";
            _title = "";
            _addtime = DateTime.Now;
            _reciveusername = "";
        }
        #region Model
        private int _id;
        private string _msgcontent;
        private string _title;
        private DateTime _addtime;
        private int _agentuserid;
        /// <summary>
        /// LastMaxMemberId and AllUserNum both start at 0 and this class puts no bounds on them.
        /// Nor does it set IsComplete from them: each changes only through its own setter.
        /// </summary>
        private int _lastmaxmemberid;
        private int _sendmsgtarget;
        private bool _sendmail;
        private string _reciveusername;
        private bool _iscomplete;
        private int _allusernum;
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("Title")]
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        [DBUtility.DbProperty("MsgContent")]
        public string MsgContent
        {
            set { _msgcontent = value; }
            get { return _msgcontent; }
        }
        [DBUtility.DbProperty("AddTime")]
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set { _agentuserid = value; }
            get { return _agentuserid; }
        }
        [DBUtility.DbProperty("LastMaxMemberId")]
        public int LastMaxMemberId
        {
            set { _lastmaxmemberid = value; }
            get { return _lastmaxmemberid; }
        }
        /// <summary>
        /// SendMsgTarget is a plain int with no range check and defaults to 0. SendMail defaults to
        /// false.
        /// </summary>
        [DBUtility.DbProperty("SendMsgTarget")]
        public int SendMsgTarget
        {
            set { _sendmsgtarget = value; }
            get { return _sendmsgtarget; }
        }
        [DBUtility.DbProperty("SendMail")]
        public bool SendMail
        {
            set { _sendmail = value; }
            get { return _sendmail; }
        }
        [DBUtility.DbProperty("ReciveUserName")]
        public string ReciveUserName
        {
            set { _reciveusername = value; }
            get { return _reciveusername; }
        }
        [DBUtility.DbProperty("IsComplete")]
        public bool IsComplete
        {
            set { _iscomplete = value; }
            get { return _iscomplete; }
        }
        [DBUtility.DbProperty("AllUserNum")]
        public int AllUserNum
        {
            set { _allusernum = value; }
            get { return _allusernum; }
        }
        #endregion Model

    }
}
