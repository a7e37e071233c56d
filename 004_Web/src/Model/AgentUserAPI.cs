/*
 * Holds a partner API key, its whitelist text and the member it belongs to, each mapped to a
 * column by DBUtility.DbProperty. AppKey and IpList start empty and MemberId at 0. The whitelist
 * is kept as one string and is not split or validated here.
 */
using System;

namespace Model
{
    /// <summary>
    /// Modle:AgentUserAPI
    /// </summary>
    [Serializable]
    public class AgentUserAPI
    {
        public AgentUserAPI()
        {
            
            _appkey = "";
            _iplist = "";
        }

        private int _id;
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// AppKey
        /// </summary>		
        private string _appkey;
        [DBUtility.DbProperty("AppKey")]
        public string AppKey
        {
            get { return _appkey; }
            set { _appkey = value; }
        }
        /// <summary>
        /// 白名单IP
        /// </summary>		
        private string _iplist;
        /// <summary>
        /// The XML summaries in this class sit above the private fields, so they document the
        /// fields and not the mapped properties.
        /// </summary>
        [DBUtility.DbProperty("IpList")]
        public string IpList
        {
            get { return _iplist; }
            set { _iplist = value; }
        }
        /// <summary>
        /// 对应的用户
        /// </summary>		
        private int _memberid;
        [DBUtility.DbProperty("MemberId")]
        public int MemberId
        {
            get { return _memberid; }
            set { _memberid = value; }
        }
    }
}
