/*
 * Holds one hosted-database login: a login name, password and database name, a size cap, a server
 * number and the two campus codes. Each value sits behind a property tagged with its column name
 * through DBUtility.DbProperty. The accessors only copy values in and out, so any value is stored
 * exactly as given, including null strings and negative sizes.
 */
using System;

namespace Model
{
    /// <summary>
    /// MySQLUser:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary> 
    [Serializable]
    public class MySQLUser
    {
        #region Model		
        private int _id;
        private string _loginname = "";
        private string _dbname = "";
        private string _loginpass = "";
        private int _db_maxsize;
        private int _serverid;
        private int _freeclasstype;
        private int _freecontrolid;
        /// <summary>
        /// Only the id property passes true as the second DbProperty argument; every other property
        /// gives just the column name.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("LoginName")]
        public string LoginName
        {
            // Assigning null here replaces the empty default, so a caller cannot count on a
            // non-null string once the property has been set.
            set { _loginname = value; }
            get { return _loginname; }
        }
        [DBUtility.DbProperty("DBName")]
        public string DBName
        {
            set { _dbname = value; }
            get { return _dbname; }
        }
        [DBUtility.DbProperty("LoginPass")]
        public string LoginPass
        {
            set { _loginpass = value; }
            get { return _loginpass; }
        }
        [DBUtility.DbProperty("db_MaxSize")]
        public int db_MaxSize
        {
            set { _db_maxsize = value; }
            get { return _db_maxsize; }
        }
        [DBUtility.DbProperty("ServerId")]
        public int ServerId
        {
            set { _serverid = value; }
            get { return _serverid; }
        }
        /// <summary>
        /// 校区类型
        /// </summary>
        [DBUtility.DbProperty("FreeClassType")]
        public int FreeClassType
        {
            set { _freeclasstype = value; }
            get { return _freeclasstype; }
        }
        /// <summary>
        /// 校区代码
        /// </summary>
        [DBUtility.DbProperty("FreeControlId")]
        public int FreeControlId
        {
            set { _freecontrolid = value; }
            get { return _freecontrolid; }
        }
        #endregion Model

    }
}
