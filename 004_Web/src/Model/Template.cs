/*
 * Stores one site template row: a display name, a folder name and a preview picture path, with the
 * integer id given the only two-argument DbProperty attribute. All three strings start empty, so
 * reading them on a new instance never returns null.
 */
using System;

namespace Model
{
    [Serializable]
    public class Template
    {
        public Template()
        {
            
            _tempname = "";
            _flodername = "";
            _temppic = "";
        }

		#region Property

        private int _id;
        [DBUtility.DbProperty("id",true)]
        public int id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        private string _tempname;
        [DBUtility.DbProperty("TempName")]
        public string TempName
        {
            get{ return _tempname; }
            set{ _tempname = value; }
        }

        private string _flodername;
        [DBUtility.DbProperty("FloderName")]
        public string FloderName
        {
            get{ return _flodername; }
            set{ _flodername = value; }
        }

        private string _temppic;
        [DBUtility.DbProperty("TempPic")]
        public string TempPic
        {
            get{ return _temppic; }
            set{ _temppic = value; }
        }		
		#endregion
    }
}
