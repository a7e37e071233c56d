/*
 * Holds one row of the article table as a serializable object: title, body, category id, read
 * count and display flags. Each property names its column through DbProperty. The properties only
 * store and return values, and every default comes from a field initializer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DBUtility;
namespace Model {
   /// <summary>
   /// 文章表
   /// </summary>
    [Serializable]
    public class Article {
        #region Model
        private int _id;
        private int _classid;
        private string _title="";
        private string _artcontent="";
        /// <summary>
        /// DateTime.Now is read when each Article is constructed. Until it is set, AddTime is
        /// therefore the local creation time of the object, not of any stored row.
        /// </summary>
        private DateTime _addtime=DateTime.Now;
        /// <summary>
        /// ReadCount starts at 0, and nothing here increments it; the value only changes when
        /// something sets it.
        /// </summary>
        private int _readcount;
        private int _agentuserid;
        /// <summary>
        /// _isshare starts false while _showaddtime starts true, so a new article shows its time
        /// and is not shared unless changed.
        /// </summary>
        private bool _isshare;
        private bool _showaddtime=true;
        /// <summary>
        /// The string fields start as empty strings, never null, on a new object.
        /// </summary>
        private string _sname="";
        private string _titlecolor="";
        private string _linkurl="";
        [DbProperty("SName")]
        public string SName
        {
            set{ _sname=value;}
            get{return _sname;}
        }
        [DbProperty("ShowAddTime")]
        public bool ShowAddTime
        {
            set{ _showaddtime=value;}
            get{return _showaddtime;}
        }
        [DbProperty("IsShare")]
        public bool IsShare
        {
            set{ _isshare=value;}
            get{return _isshare;}
        }
        /// <summary>
        /// id alone passes the extra true argument to DbProperty.
        /// </summary>
        [DbProperty("id", true)]
        public int id
        {
            set{ _id=value;}
            get{return _id;}
        }
        [DbProperty("ClassId")]
        public int ClassId
        {
            set{ _classid=value;}
            get{return _classid;}
        }
        [DbProperty("Title")]
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        [DbProperty("ArtContent")]
        public string ArtContent
        {
            set{ _artcontent=value;}
            get{return _artcontent;}
        }
        [DbProperty("AddTime")]
        public DateTime AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }
        [DbProperty("ReadCount")]
        public int ReadCount
        {
            set{ _readcount=value;}
            get{return _readcount;}
        }
        [DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set{ _agentuserid=value;}
            get{return _agentuserid;}
        }
        [DbProperty("TitleColor")]
        public string TitleColor
        {
            set{ _titlecolor=value;}
            get{return _titlecolor;}
        }
        [DbProperty("LinkUrl")]
        public string LinkUrl
        {
            set{ _linkurl=value;}
            get{return _linkurl;}
        }
        #endregion Model
    }
}
