/*
 * Holds one trade number row that links a payment interface's trade string to a user id and an
 * interface code, each tagged with its column name.
 */
using System;

namespace Model
{
    /// <summary>
    /// 交易单号
    /// </summary>
    [Serializable]
    public class TradeNO
    {
        private int _id;
        private string _trade;
        private int _uid;
        private int _apitype;
        /// <summary>
        /// trade starts empty, and uid and apitype start at 0. An unset record therefore names the
        /// first interface code listed on apitype.
        /// </summary>
        public TradeNO()
        {
            _trade = "";
        }
        /// <summary>
        /// id alone carries the extra true flag in its tag.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 交易接口单号
        /// </summary>
        [DBUtility.DbProperty("trade")]
        public string trade
        {
            get { return _trade; }
            set { _trade = value; }
        }
        /// <summary>
        /// 用户编号
        /// </summary>
        [DBUtility.DbProperty("uid")]
        public int uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        /// 接口识别编号0支付宝1财付通2网银
        /// </summary>
        [DBUtility.DbProperty("apitype")]
        public int apitype
        {
            get { return _apitype; }
            set { _apitype = value; }
        }
    }
}
