/*
 * Describes one product offered for sale. It holds display text, a picture path and a title
 * colour, class and template ids, ordering and sales counters, and flags for the vCurrency
 * setting, reseller use, edits, dual-teacher delivery and multi-course bundles. The campus ids are
 * kept together in one string. All properties are simple field wrappers tagged with DbProperty
 * column names, and every string starts empty, so a new Product has no null text until a caller
 * assigns null. Nothing here parses or validates values, so what the int codes mean is decided by
 * the code that reads them.
 */
using System;

namespace Model
{
    /// <summary>
    /// Product:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary> 
    [Serializable]
    public class Product
    {
        #region Model		
        private int _id;
        private string _ProductName = "";
        private string _productinfo = "";
        private string _productsn = "";
        private string _facepic = "";
        private int _classtype;
        private int _classid;
        private int _tempid;
        private bool _vcurrency;
        private bool _disagent;
        /// <summary>
        /// BuyAgreement is an int, not a flag, so it can hold more than two values.
        /// </summary>
        private int _buyagreement;
        /// <summary>
        /// This CanUpdate is a per-product field of its own; nothing in this class copies it to or
        /// from an order's CanUpdate.
        /// </summary>
        private bool _canupdate;
        private bool _beslp;
        private int _orders;
        /// <summary>
        /// PlaceIds keeps every campus id in a single string with no enforced format; the class
        /// never splits or checks it, so matching a campus against it needs parsing by the caller.
        /// </summary>
        private string _placeids = "";
        private int _freedays;
        /// <summary>
        /// SellNum and Orders are independent counters that start at zero; this class never
        /// increments either one.
        /// </summary>
        private int _sellnum;
        private bool _isoneof;
        private string _titlecolor = "";
        /// <summary>
        /// 赠送天数
        /// </summary>
        [DBUtility.DbProperty("FreeDays")]
        public int FreeDays
        {
            set { _freedays = value; }
            get { return _freedays; }
        }
        /// <summary>
        /// 适合的校区
        /// </summary>
        [DBUtility.DbProperty("PlaceIds")]
        public string PlaceIds
        {
            set { _placeids = value; }
            get { return _placeids; }
        }
        /// <summary>
        /// Only id passes true as the second DbProperty argument.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("ProductName")]
        public string ProductName
        {
            set { _ProductName = value; }
            get { return _ProductName; }
        }
        [DBUtility.DbProperty("ProductInfo")]
        public string ProductInfo
        {
            set { _productinfo = value; }
            get { return _productinfo; }
        }
        [DBUtility.DbProperty("ProductSN")]
        public string ProductSN
        {
            set { _productsn = value; }
            get { return _productsn; }
        }
        [DBUtility.DbProperty("FacePic")]
        public string FacePic
        {
            set { _facepic = value; }
            get { return _facepic; }
        }
        [DBUtility.DbProperty("ClassType")]
        public int ClassType
        {
            set { _classtype = value; }
            get { return _classtype; }
        }
        [DBUtility.DbProperty("ClassId")]
        public int ClassId
        {
            set { _classid = value; }
            get { return _classid; }
        }
        [DBUtility.DbProperty("TempId")]
        public int TempId
        {
            set { _tempid = value; }
            get { return _tempid; }
        }
        [DBUtility.DbProperty("vCurrency")]
        public bool vCurrency
        {
            set { _vcurrency = value; }
            get { return _vcurrency; }
        }
        /// <summary>
        /// 不允许分销
        /// </summary>
        [DBUtility.DbProperty("DisAgent")]
        public bool DisAgent
        {
            set { _disagent = value; }
            get { return _disagent; }
        }
        [DBUtility.DbProperty("BuyAgreement")]
        public int BuyAgreement
        {
            set { _buyagreement = value; }
            get { return _buyagreement; }
        }
        [DBUtility.DbProperty("CanUpdate")]
        public bool CanUpdate
        {
            set { _canupdate = value; }
            get { return _canupdate; }
        }
        /// <summary>
        /// 是否双师产品
        /// </summary>
        [DBUtility.DbProperty("BeSlp")]
        public bool BeSlp
        {
            set { _beslp = value; }
            get { return _beslp; }
        }
        [DBUtility.DbProperty("Orders")]
        public int Orders
        {
            set { _orders = value; }
            get { return _orders; }
        }
        [DBUtility.DbProperty("SellNum")]
        public int SellNum
        {
            set { _sellnum = value; }
            get { return _sellnum; }
        }
        /// <summary>
        /// 是否为多门课程
        /// </summary>
        [DBUtility.DbProperty("IsOneOf")]
        public bool IsOneOf
        {
            set { _isoneof = value; }
            get { return _isoneof; }
        }
        /// <summary>
        /// 产品标题颜色，提示用的，如果有颜色则为红色显示
        /// </summary>
        [DBUtility.DbProperty("TitleColor")]
        public string TitleColor
        {
            // An empty string, the default, means no title colour has been set for a new product.
            set { _titlecolor = value; }
            get { return _titlecolor; }
        }
        #endregion Model
    }
}
