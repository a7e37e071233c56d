/*
 * Describes one customer order. It holds a serial number and name, the buyer, reseller and campus
 * ids, the product and class type, a purchase date and an end date, the IsDate and CanUpdate
 * flags, and a free-form DiyPar string. Each property is tagged with a DbProperty column name.
 * Every accessor only reads or writes its backing field, so the class checks nothing; any rules on
 * these values belong to the code that fills and saves it.
 */
using System;

namespace Model
{
    /// <summary>
    /// Order:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary> 
    [Serializable]
    public class Order
    {
        #region Model		
        private int _id;
        /// <summary>
        /// _sn has no initializer, unlike the other strings in this class, so a new Order reports
        /// SN as null until it is assigned.
        /// </summary>
        private string _sn;
        private string _ordername = "";
        private int _classtype;
        private int _userid;
        /// <summary>
        /// Each DateTime.Now initializer runs on its own during construction, so BuyDate and
        /// EndDate on a fresh Order can differ by a few ticks. EndDate is not later than BuyDate
        /// until someone assigns it, and both hold local time.
        /// </summary>
        private DateTime _buydate = DateTime.Now;
        private DateTime _enddate = DateTime.Now;
        private int _agentuserid;
        private int _controlid;
        /// <summary>
        /// Both flags start false, so a new Order is neither marked as editable nor as IsDate until
        /// set.
        /// </summary>
        private bool _canupdate;
        private string _diypar = "";
        private int _productid;
        private int _placeid;
        private bool _isdate;
        [DBUtility.DbProperty("IsDate")]
        public bool IsDate
        {
            set { _isdate = value; }
            get { return _isdate; }
        }
        /// <summary>
        /// 当前报名校区
        /// </summary>
        [DBUtility.DbProperty("PlaceId")]
        public int PlaceId
        {
            set { _placeid = value; }
            get { return _placeid; }
        }
        /// <summary>
        /// 产品
        /// </summary>
        [DBUtility.DbProperty("ProductId")]
        public int ProductId
        {
            set { _productid = value; }
            get { return _productid; }
        }
        /// <summary>
        /// Only id passes true as the second DbProperty argument; its position among the properties
        /// does not change its column name.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("SN")]
        public string SN
        {
            set { _sn = value; }
            get { return _sn; }
        }
        [DBUtility.DbProperty("OrderName")]
        public string OrderName
        {
            set { _ordername = value; }
            get { return _ordername; }
        }
        [DBUtility.DbProperty("ClassType")]
        public int ClassType
        {
            set { _classtype = value; }
            get { return _classtype; }
        }
        [DBUtility.DbProperty("UserId")]
        public int UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        [DBUtility.DbProperty("BuyDate")]
        public DateTime BuyDate
        {
            set { _buydate = value; }
            get { return _buydate; }
        }
        [DBUtility.DbProperty("EndDate")]
        public DateTime EndDate
        {
            set { _enddate = value; }
            get { return _enddate; }
        }
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set { _agentuserid = value; }
            get { return _agentuserid; }
        }
        [DBUtility.DbProperty("ControlId")]
        public int ControlId
        {
            set { _controlid = value; }
            get { return _controlid; }
        }
        /// <summary>
        /// 是否还可以修改(操作报课表)
        /// </summary>
        [DBUtility.DbProperty("CanUpdate")]
        public bool CanUpdate
        {
            set { _canupdate = value; }
            get { return _canupdate; }
        }
        [DBUtility.DbProperty("DiyPar")]
        public string DiyPar
        {
            set { _diypar = value; }
            get { return _diypar; }
        }
        #endregion Model

    }
}
