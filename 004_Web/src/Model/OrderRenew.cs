/*
 * Records one renewal attempt: its own serial number, a text OrderSN, the times it was added and
 * finished, whether it succeeded, a result message, a count and a DateType code. The properties
 * only wrap their fields and carry DbProperty column names, so none of them checks the values it
 * is given.
 */
using System;

namespace Model
{
    /// <summary>
    /// OrderRenew:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary> 
    [Serializable]
    public class OrderRenew
    {
        #region Model		
        private int _id;
        private string _sn = "";
        private string _ordersn = "";
        /// <summary>
        /// Both dates take the local time at construction, so on a fresh record OKDate is not later
        /// than AddDate until it is assigned.
        /// </summary>
        private DateTime _adddate = DateTime.Now;
        private DateTime _okdate = DateTime.Now;
        /// <summary>
        /// Success starts false and Msg starts empty, so an unfilled record reads as not successful
        /// with no message.
        /// </summary>
        private bool _success;
        private string _msg = "";
        /// <summary>
        /// BuyTime and DateType are plain ints starting at zero; no range is enforced here.
        /// </summary>
        private int _buytime;
        private int _datetype;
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
        [DBUtility.DbProperty("OrderSN")]
        public string OrderSN
        {
            set { _ordersn = value; }
            get { return _ordersn; }
        }
        [DBUtility.DbProperty("AddDate")]
        public DateTime AddDate
        {
            set { _adddate = value; }
            get { return _adddate; }
        }
        [DBUtility.DbProperty("OKDate")]
        public DateTime OKDate
        {
            set { _okdate = value; }
            get { return _okdate; }
        }
        /// <summary>
        /// 成功
        /// </summary>
        [DBUtility.DbProperty("Success")]
        public bool Success
        {
            set { _success = value; }
            get { return _success; }
        }
        /// <summary>
        /// 结果
        /// </summary>
        [DBUtility.DbProperty("Msg")]
        public string Msg
        {
            set { _msg = value; }
            get { return _msg; }
        }
        /// <summary>
        /// 续报次数
        /// </summary>
        [DBUtility.DbProperty("BuyTime")]
        public int BuyTime
        {
            set { _buytime = value; }
            get { return _buytime; }
        }
        [DBUtility.DbProperty("DateType")]
        public int DateType
        {
            set { _datetype = value; }
            get { return _datetype; }
        }
        #endregion Model

    }
}
