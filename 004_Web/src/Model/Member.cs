/*
 * Holds one member account row: login credentials, two decimal balances, contact fields, grade,
 * agent link and flags, with each public property tagged with the column it maps to. The
 * constructor sets every contact and login string to an empty string and turns Enabled on. A
 * freshly built member therefore has no null text field except RegIp. Its numbers, every other
 * flag and AddTime keep their type defaults.
 */
using System;

namespace Model
{
    /// <summary>
    /// 会员
    /// </summary>
    [Serializable]
    public class Member
    {
        /// <summary>
        /// The empty strings let a new member be handled without null checks on these fields.
        /// Enabled starts true, so an account is enabled unless a caller turns it off.
        /// </summary>
        public Member()
        {
            _username = "";
            _password = "";
            _name = "";
            _tel = "";
            _mobile = "";
            _qq = "";
            _email = "";
            _zip = "";
            _address = "";
            _ctcode = "";
            _enabled = true;
            _appkey = "";
        }
        #region Model
        private bool _enabled;
        private int _id;
        private string _username;
        private string _password;
        /// <summary>
        /// UserMoney and vCurrency are separate decimal balances that both start at 0. Their
        /// setters do no rounding or range check, so a negative value is accepted as given.
        /// </summary>
        private decimal _usermoney;
        private decimal _vcurrency;
        private string _name;
        private string _tel;
        private string _mobile;
        private string _qq;
        private string _email;
        private string _zip;
        private string _address;
        private int _usergrade;
        private int _agentuserid;
        private bool _isagent;
        private bool _activation;
        /// <summary>
        /// The constructor does not set AddTime, so it stays DateTime.MinValue until assigned.
        /// RegIp likewise stays null, unlike the other strings, which start empty.
        /// </summary>
        private DateTime _addtime;
        private string _regip;
        private string _ctcode;
        private string _appkey;

        [DBUtility.DbProperty("Enabled")]
        public bool Enabled
        {
            set { _enabled = value; }
            get { return _enabled; }
        }

        /// <summary>
        /// IsCompany is backed by bg rather than an underscore-named field, and the constructor
        /// leaves bg false.
        /// </summary>
        private bool bg;
        [DBUtility.DbProperty("IsCompany")]
        public bool IsCompany
        {
            get { return bg; }
            set { bg = value; }
        }

        /// <summary>
        /// id is the only property whose mapping passes true as the second argument, which sets it
        /// apart from the plain column mappings that follow.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        [DBUtility.DbProperty("UserName")]
        public string UserName
        {
            set { _username = value; }
            get { return _username; }
        }
        [DBUtility.DbProperty("PassWord")]
        public string PassWord
        {
            set { _password = value; }
            get { return _password; }
        }
        [DBUtility.DbProperty("UserMoney")]
        public decimal UserMoney
        {
            set { _usermoney = value; }
            get { return _usermoney; }
        }
        [DBUtility.DbProperty("vCurrency")]
        public decimal vCurrency
        {
            set { _vcurrency = value; }
            get { return _vcurrency; }
        }
        [DBUtility.DbProperty("Name")]
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        [DBUtility.DbProperty("Tel")]
        public string Tel
        {
            set { _tel = value; }
            get { return _tel; }
        }
        [DBUtility.DbProperty("Mobile")]
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }
        [DBUtility.DbProperty("QQ")]
        public string QQ
        {
            set { _qq = value; }
            get { return _qq; }
        }
        [DBUtility.DbProperty("Email")]
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        [DBUtility.DbProperty("Zip")]
        public string Zip
        {
            set { _zip = value; }
            get { return _zip; }
        }
        [DBUtility.DbProperty("Address")]
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        [DBUtility.DbProperty("UserGrade")]
        public int UserGrade
        {
            set { _usergrade = value; }
            get { return _usergrade; }
        }
        /// <summary>
        /// AgentUserId and UserGrade both start at 0. Nothing in this class checks the agent id
        /// against another member or keeps IsAgent consistent with it.
        /// </summary>
        [DBUtility.DbProperty("AgentUserId")]
        public int AgentUserId
        {
            set { _agentuserid = value; }
            get { return _agentuserid; }
        }
        [DBUtility.DbProperty("IsAgent")]
        public bool IsAgent
        {
            set { _isagent = value; }
            get { return _isagent; }
        }
        [DBUtility.DbProperty("Activation")]
        public bool Activation
        {
            set { _activation = value; }
            get { return _activation; }
        }
        [DBUtility.DbProperty("AddTime")]
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        [DBUtility.DbProperty("RegIp")]
        public string RegIp
        {
            set { _regip = value; }
            get { return _regip; }
        }
        /// <summary>
        /// 电话区号
        /// </summary>
        [DBUtility.DbProperty("CTCode")]
        public string CTCode
        {
            set { _ctcode = value; }
            get { return _ctcode; }
        }

        #endregion Model

    }
}
