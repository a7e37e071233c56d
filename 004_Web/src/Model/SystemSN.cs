/*
 * Holds one serial number row, an id and the serial string, each tagged with its column name.
 */
using System;


namespace Model
{
    /// <summary>
    /// 系统序列号
    /// </summary>
    [Serializable]
    public class SystemSN
    {
        private string _sn;
        private int _id;
        public SystemSN()
        {
            // SN starts empty rather than null, so it can be read before it is set.
            _sn = "";
        }
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 系统序列号
        /// </summary>
        [DBUtility.DbProperty("SN")]
        public string SN
        {
            get { return _sn; }
            set { _sn = value; }
        }
    }
}
