/*
 * Holds one user event log row: the user's IP, the user name, a time and an info text, each tagged
 * with its column name.
 */
using System;

namespace Model
{
    /// <summary>
    /// 用户退出登录日志
    /// </summary>
    [Serializable]
    public class UserEvenLog
    {
        private int _id;
        private string _userip;
        private string _username;
        private DateTime _addtime;
        private string _info;
        /// <summary>
        /// The strings start empty, not null. AddTime takes the local time of construction, so a
        /// record built early and stored later keeps the earlier time unless AddTime is reassigned.
        /// </summary>
        public UserEvenLog()
        {
            _userip = "";
            _username = "";
            _addtime = DateTime.Now;
            _info = "";
        }
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 登录Ip
        /// </summary>
        [DBUtility.DbProperty("UserIp")]
        public string UserIp
        {
            get { return _userip; }
            set { _userip = value; }
        }
        /// <summary>
        /// 登录用户名
        /// </summary>
        [DBUtility.DbProperty("UserName")]
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        /// <summary>
        /// 登录时间
        /// </summary>
        [DBUtility.DbProperty("AddTime")]
        public DateTime AddTime
        {
            get { return _addtime; }
            set { _addtime = value; }
        }
        /// <summary>
        /// 信息
        /// </summary>
        [DBUtility.DbProperty("Info")]
        public string Info
        {
            // Info is free text; nothing here limits its length or content.
            get { return _info; }
            set { _info = value; }
        }

    }
}
