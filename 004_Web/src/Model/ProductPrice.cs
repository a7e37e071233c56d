/*
 * Holds one price row. It has four period prices, tied to a user grade, a reseller id, a campus id
 * and the PriceType, ArtType and PriceId codes. The decimal prices are stored exactly as set but
 * are always read back rounded to two places, while the int fields pass through unchanged.
 */
using System;

namespace Model
{
    /// <summary>
    /// ProductPrice:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary> 
    [Serializable]
    public class ProductPrice
    {
        #region Model		
        private int _id;
        private int _usergrade;
        /// <summary>
        /// The decimal fields start at zero, so an unset price reads as zero.
        /// </summary>
        private decimal _monprice;
        private decimal _thprice;
        private decimal _hfprice;
        private decimal _yearprice;
        private int _pricetype;
        private int _arttype;
        private int _priceid;
        /// <summary>
        /// AgentUserId and PlaceId are plain ints defaulting to zero, and nothing here treats zero
        /// specially.
        /// </summary>
        private int _agentuserid;
        private int _placeid;
        [DBUtility.DbProperty("PlaceId")]
        public int PlaceId
        {
            set { _placeid = value; }
            get { return _placeid; }
        }
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("UserGrade")]
        public int UserGrade
        {
            set { _usergrade = value; }
            get { return _usergrade; }
        }
        /// <summary>
        /// 周月价格
        /// </summary>
        [DBUtility.DbProperty("MonPrice")]
        public decimal MonPrice
        {
            set { _monprice = value; }
            // Math.Round(decimal, 2) rounds half to even, so a stored 12.345 reads as 12.34 and
            // 12.355 as 12.36. The field keeps the extra digits, so reading a price and writing it
            // back drops them.
            get { return Math.Round(_monprice, 2); }
        }
        /// <summary>
        /// 学期价
        /// </summary>
        [DBUtility.DbProperty("ThPrice")]
        public decimal ThPrice
        {
            set { _thprice = value; }
            get { return Math.Round(_thprice, 2); }
        }
        [DBUtility.DbProperty("HfPrice")]
        public decimal HfPrice
        {
            set { _hfprice = value; }
            get { return Math.Round(_hfprice, 2); }
        }
        [DBUtility.DbProperty("YearPrice")]
        public decimal YearPrice
        {
            set { _yearprice = value; }
            get { return Math.Round(_yearprice, 2); }
        }
        [DBUtility.DbProperty("PriceType")]
        public int PriceType
        {
            set { _pricetype = value; }
            get { return _pricetype; }
        }
        [DBUtility.DbProperty("ArtType")]
        public int ArtType
        {
            set { _arttype = value; }
            get { return _arttype; }
        }
        [DBUtility.DbProperty("PriceId")]
        public int PriceId
        {
            set { _priceid = value; }
            get { return _priceid; }
        }
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set { _agentuserid = value; }
            get { return _agentuserid; }
        }
        #endregion Model

    }
}
