/*
 * Describes an advertisement slot tied to a template by the integer TemplateId, with a name, a
 * position number, size text and a flag, each mapped to a column with DBUtility.DbProperty. Only
 * PlaceName and PicSizeInfo get defaults, both empty. PlaceIndex and TemplateId start at 0 and
 * IsPlural at false.
 */
using System;

namespace Model
{
    [Serializable]
    public class AdPlace
    {
        public AdPlace()
        {
            
            _placename = "";
            _picsizeinfo = "";
        }

		#region Property

        private int _id;
        [DBUtility.DbProperty("id",true)]
        public int id
        {
            get{ return _id; }
            set{ _id = value; }
        }

     

        private string _placename;
        [DBUtility.DbProperty("PlaceName")]
        public string PlaceName
        {
            get{ return _placename; }
            set{ _placename = value; }
        }

        /// <summary>
        /// PlaceIndex has no range check here, so any int, negative values included, is stored as
        /// given.
        /// </summary>
        private int _placeindex;
        [DBUtility.DbProperty("PlaceIndex")]
        public int PlaceIndex
        {
            get{ return _placeindex; }
            set{ _placeindex = value; }
        }

        private int _templateid;
        [DBUtility.DbProperty("TemplateId")]
        public int TemplateId
        {
            get{ return _templateid; }
            set{ _templateid = value; }
        }

        /// <summary>
        /// PicSizeInfo is free text, and nothing here parses or checks its format.
        /// </summary>
        private string _picsizeinfo;
        [DBUtility.DbProperty("PicSizeInfo")]
        public string PicSizeInfo
        {
            get{ return _picsizeinfo; }
            set{ _picsizeinfo = value; }
        }

        private bool _isplural;
        [DBUtility.DbProperty("IsPlural")]
        public bool IsPlural
        {
            get{ return _isplural; }
            set{ _isplural = value; }
        }
		#endregion

        /// <summary>
        /// 广告位在模板中的位置(PlaceIndex)
        /// </summary>
        public enum PlaceIndexEnum
        {
            ListPage_List = 1, ListPage_BANNER1, ListPage_BANNER2, ListPage_IMG1, ListPage_IMG2,
            ListPage_InfoImg1, ListPage_InfoImg2, ListPage_FloatImg1, ListPage_FloatImg2, ListPage_FloatImg3
        }
    }
}
