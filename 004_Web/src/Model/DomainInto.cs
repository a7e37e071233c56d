/*
 * Holds one domain binding row for a user: the domain, its password, a status, an API type,
 * timestamps and a remark, each property tied to a table column through a DBUtility.DbProperty
 * attribute. The constructor gives every string an empty value and both timestamps the local time,
 * so a new instance can be saved with no null text fields.
 */
using System;

namespace Model
{
    [Serializable]
    public class DomainInto
    {
        /// <summary>
        /// AddTime and LastTime each read DateTime.Now on their own, so they can differ by a few
        /// ticks. IntoState starts at 1, while UserId, APIType and id stay 0 until they are set.
        /// </summary>
        public DomainInto()
        {
            
            _domainname = "";
            _intopassword = "";
            _addtime = DateTime.Now;
            _intostate = 1;
            _lasttime = DateTime.Now;
            _remark = "";
        }

		#region Property

        private int _id;
        /// <summary>
        /// id is the only property here whose DbProperty attribute takes a second argument, true.
        /// </summary>
        [DBUtility.DbProperty("id",true)]
        public int id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        private int _userid;
        [DBUtility.DbProperty("UserId")]
        public int UserId
        {
            get{ return _userid; }
            set{ _userid = value; }
        }

        private string _domainname;
        [DBUtility.DbProperty("DomainName")]
        public string DomainName
        {
            get{ return _domainname; }
            set{ _domainname = value; }
        }

        private string _intopassword;
        [DBUtility.DbProperty("IntoPassword")]
        public string IntoPassword
        {
            get{ return _intopassword; }
            set{ _intopassword = value; }
        }

        private DateTime _addtime;
        [DBUtility.DbProperty("AddTime")]
        public DateTime AddTime
        {
            get{ return _addtime; }
            set{ _addtime = value; }
        }
        
        private int _intostate;
        /// <summary>
        /// 域名解析设置
        /// </summary>
        [DBUtility.DbProperty("IntoState")]
        public int IntoState
        {
            get { return _intostate; }
            set { _intostate = value; }
        }

        private int _apitype;
        [DBUtility.DbProperty("APIType")]
        public int APIType
        {
            get{ return _apitype; }
            set{ _apitype = value; }
        }

        private DateTime _lasttime;
        [DBUtility.DbProperty("LastTime")]
        public DateTime LastTime
        {
            get{ return _lasttime; }
            set{ _lasttime = value; }
        }

        private string _remark;
        [DBUtility.DbProperty("Remark")]
        public string Remark
        {
            get{ return _remark; }
            set{ _remark = value; }
        }
		#endregion
    }
}
