/*
 * Holds one database template setting row with a model name, a size value and a Diy flag. The
 * constructor defaults ModelName to "DB" and db_MaxSize to 20, and leaves Diy false.
 */
using System;

namespace Model
{
    [Serializable]
    public class MySqlTemp
    {
        public MySqlTemp()
        {
            _modelname = "DB";
            _db_maxsize = 20;
        }
        #region Model
        private int _id;
        private string _modelname;
        private int _db_maxsize;
        private bool _diy;

        [DBUtility.DbProperty("Diy")]
        public bool Diy
        {
            get { return _diy; }
            set { _diy = value; }
        }
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        [DBUtility.DbProperty("ModelName")]
        public string ModelName
        {
            get { return _modelname; }
            set { _modelname = value; }
        }
        /// <summary>
        /// db_MaxSize has no range check, so a zero or negative value passes through the setter
        /// unchanged.
        /// </summary>
        [DBUtility.DbProperty("db_MaxSize")]
        public int db_MaxSize
        {
            get { return _db_maxsize; }
            set { _db_maxsize = value; }
        }
        #endregion Model
    }
}
