/*
 * Plain mutable holder for a domain buy price and renewal price tied to one user grade. Its
 * properties read and write backing fields with no checks, so zero or negative values are kept as
 * given.
 */
namespace Web.Lib
{
    public class DomainPrice
    {
        private decimal _buyprice;
        private decimal _updateprice;
        /// <summary>
        /// Unlike the price fields, this one is protected, so subclasses can set it without going
        /// through UserGrade.
        /// </summary>
        protected int _usergrade;

        public decimal BuyPrice
        {
            get
            {
                return this._buyprice;
            }
            set
            {
                this._buyprice = value;
            }
        }

        public decimal UpdatePrice
        {
            get
            {
                return this._updateprice;
            }
            set
            {
                this._updateprice = value;
            }
        }

        public int UserGrade
        {
            get
            {
                return this._usergrade;
            }
            set
            {
                this._usergrade = value;
            }
        }
    }
}
