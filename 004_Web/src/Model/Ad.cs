/*
 * Describes one advertisement: a picture address, a link, descriptive text, a sort value, and the
 * integer ids of its agent and its slot, each tied to a column by DBUtility.DbProperty. The
 * constructor sets only the three strings to empty, so Orders, AgentUserId and AdPlaceId start at
 * 0.
 */
using System;

namespace Model
{
    [Serializable]
    public class Ad
    {
        public Ad()
        {
            
            _picurl = "";
            _link = "";
            _adinfo = "";
        }

        private int _orders;

        /// <summary>
        /// Orders sits outside the Property region but is mapped the same way as the rest. It is a
        /// plain int, and no range is checked here.
        /// </summary>
        [DBUtility.DbProperty("Orders")]
        public int Orders
        {
            get { return _orders; }
            set { _orders = value; }
        }

		#region Property

        private int _id;
        [DBUtility.DbProperty("id",true)]
        public int id
        {
            get{ return _id; }
            set{ _id = value; }
        }

        private string _picurl;
        [DBUtility.DbProperty("PicUrl")]
        public string PicUrl
        {
            get{ return _picurl; }
            set{ _picurl = value; }
        }

        private string _link;
        [DBUtility.DbProperty("Link")]
        public string Link
        {
            get{ return _link; }
            set{ _link = value; }
        }

        private string _adinfo;
        [DBUtility.DbProperty("AdInfo")]
        public string AdInfo
        {
            get{ return _adinfo; }
            set{ _adinfo = value; }
        }
        
        private int _agentuserid;
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            get{ return _agentuserid; }
            set{ _agentuserid = value; }
        }

        private int _adplaceid;
        [DBUtility.DbProperty("AdPlaceId")]
        public int AdPlaceId
        {
            get{ return _adplaceid; }
            set{ _adplaceid = value; }
        }
		#endregion
    }
}
