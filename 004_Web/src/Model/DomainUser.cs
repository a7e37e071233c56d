/*
 * Holds one enterprise user's domain record as a [Serializable] set of private fields, each
 * exposed by a get/set property tagged with a DBUtility.DbProperty string that matches the
 * property name exactly, including case. The constructor gives every string field a starting value
 * so a fresh object holds no nulls, stamps both dates with the current local time, and sets the
 * purchase term to 1. The other int fields start at 0. Accessors only read or write their field,
 * so any checking, trimming or conversion must happen in the code that fills or saves the object.
 */
using System;
using System.Runtime.CompilerServices;
using eDyvLNuENDt5Xi1U2C;

namespace Model {
    /// <summary>
    /// 企业用户下的域名
    /// </summary>
    [Serializable]
    public class DomainUser {
        /// <summary>
        /// Stays 0 on a new object until the caller or a loader assigns it, so an unsaved record
        /// and an unloaded one look the same.
        /// </summary>
        private int _id;
        /// <summary>
        /// _domain and _domainroot are independent: setting Domain never updates DomainRoot, so
        /// callers must keep the two consistent themselves.
        /// </summary>
        private string _domain;
        private string _domainroot;
        /// <summary>
        /// The constructor does not set this, so State reads 0 until assigned, and no named values
        /// for it appear in this class.
        /// </summary>
        private int _state;
        /// <summary>
        /// The constructor fills both dates from separate DateTime.Now reads, so they are local
        /// time and can differ by a few ticks; don't rely on them being equal.
        /// </summary>
        private DateTime _adddate;
        private DateTime _regdate;
        /// <summary>
        /// The u-prefixed fields and the a-prefixed fields from _aname1 onward match suffix for
        /// suffix (name1, name2, telc, tela, teln, tele, faxc, faxa, faxn, faxe, email), except
        /// that only the u set has name3, name4, address, zip and the other extra fields. Renaming
        /// or adding a field in one set should be checked against the other.
        /// </summary>
        private string _uname1;
        private string _uname2;
        private string _uname3;
        private string _uname4;
        private string _location;
        private string _rname1;
        private string _rname2;
        private string _ust;
        private string _ctcode;
        private string _uaddr1;
        private string _uaddr2;
        private string _uzip;
        private string _utelc;
        private string _utela;
        private string _uteln;
        private string _utele;
        private string _ufaxc;
        private string _ufaxa;
        private string _ufaxn;
        private string _ufaxe;
        private string _uemail;
        private string _trade;
        private string _uincode;
        private string _certtype;
        private string _certcode;
        private string _entitytype;
        /// <summary>
        /// Second group of contact fields, parallel to the u-prefixed telephone, fax and email
        /// fields above, and initialised to empty strings the same way.
        /// </summary>
        private string _aname1;
        private string _aname2;
        private string _atelc;
        private string _atela;
        private string _ateln;
        private string _atele;
        private string _afaxc;
        private string _afaxa;
        private string _afaxn;
        private string _afaxe;
        private string _aemail;
        /// <summary>
        /// Not set by the constructor, so APIType starts at 0.
        /// </summary>
        private int _apitype;
        private string _password;
        private string _dns1;
        private string _dns2;
        private string _manageurl;
        private string _apibackstr;
        /// <summary>
        /// Unlike most strings here, this one does not start empty; its default comes from a method
        /// call in the constructor.
        /// </summary>
        private string _domainenc;
        /// <summary>
        /// The only int field given a non-zero default: the constructor sets it to 1.
        /// </summary>
        private int _buytime;
        /// <summary>
        /// Left at 0 by the constructor, which is the value the DomainType summary lists first.
        /// </summary>
        private int _domaintype;

        /// <summary>
        /// NoInlining keeps the constructor and every accessor as a real method call rather than
        /// letting the JIT inline it. Every string field is assigned here, so reads such as
        /// concatenation see "" instead of null until a setter stores null. _id, _state, _apitype
        /// and _domaintype keep the int default 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DomainUser() {
            _domain = "";
            _domainroot = "";
            // DateTime.Now is read again on the next line, so AddDate and RegDate come from two
            // separate clock reads.
            _adddate = DateTime.Now;
            _regdate = DateTime.Now;
            _uname1 = "";
            _uname2 = "";
            _uname3 = "";
            _uname4 = "";
            _location = "";
            _rname1 = "";
            _rname2 = "";
            _ust = "";
            _ctcode = "";
            _uaddr1 = "";
            _uaddr2 = "";
            _uzip = "";
            _utelc = "";
            _utela = "";
            _uteln = "";
            _utele = "";
            _ufaxc = "";
            _ufaxa = "";
            _ufaxn = "";
            _ufaxe = "";
            _uemail = "";
            // trade is one of only two strings that don't start empty. Its value is whatever
            // eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV returns for this argument, computed
            // on every construction.
            _trade = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(101982);
            _uincode = "";
            _certtype = "";
            _certcode = "";
            _entitytype = "";
            _aname1 = "";
            _aname2 = "";
            _atelc = "";
            _atela = "";
            _ateln = "";
            _atele = "";
            _afaxc = "";
            _afaxa = "";
            _afaxn = "";
            _afaxe = "";
            _aemail = "";
            _password = "";
            _dns1 = "";
            _dns2 = "";
            _manageurl = "";
            _apibackstr = "";
            // Same call as for _trade but with a different argument, so the two defaults are
            // independent of each other.
            _domainenc = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19558);
            // A new record therefore reports BuyTime 1, not 0, when it is saved without being set.
            _buytime = 1;
        }

        #region Model

        /// <summary>
        /// 域名类型：0：域名 1：多语言域名
        /// </summary>
        [DBUtility.DbProperty("DomainType")]
        public int DomainType {
            // The setter stores any int, so values outside the 0 and 1 described in the summary
            // are not rejected here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _domaintype; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _domaintype = value; }
        }

        /// <summary>
        /// 购买时间
        /// </summary>
        [DBUtility.DbProperty("BuyTime")]
        public int BuyTime {
            // No bounds are checked: 0 or a negative term is stored as given, replacing the
            // constructor's 1.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _buytime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _buytime = value; }
        }

        /// <summary>
        /// 连体域名
        /// </summary>
        [DBUtility.DbProperty("DomainENC")]
        public string DomainENC {
            // Assigning here replaces the call-produced default; null is stored as is.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _domainenc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _domainenc = value; }
        }

        /// <summary>
        /// The only property here whose DbProperty attribute passes true as a second argument;
        /// every other column uses the single-argument form.
        /// </summary>
        [DBUtility.DbProperty("id", true)]
        public int id {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _id = value; }
        }

        /// <summary>
        /// Stored exactly as set: no lower-casing, trimming or format check is done.
        /// </summary>
        [DBUtility.DbProperty("Domain")]
        public string Domain {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _domain; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _domain = value; }
        }

        [DBUtility.DbProperty("DomainRoot")]
        public string DomainRoot {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _domainroot; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _domainroot = value; }
        }

        /// <summary>
        /// The getter and setter pass the int through, so any meaning of particular State values
        /// lives in the code that reads it.
        /// </summary>
        [DBUtility.DbProperty("State")]
        public int State {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _state; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _state = value; }
        }

        /// <summary>
        /// Setting this overwrites the construction time; the DateTime is kept with whatever Kind
        /// the caller supplied.
        /// </summary>
        [DBUtility.DbProperty("AddDate")]
        public DateTime AddDate {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _adddate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _adddate = value; }
        }

        /// <summary>
        /// Same behaviour as AddDate: the constructor's DateTime.Now stays unless a caller sets
        /// another value.
        /// </summary>
        [DBUtility.DbProperty("RegDate")]
        public DateTime RegDate {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _regdate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _regdate = value; }
        }

        /// <summary>
        /// uname1 through uname4 are four separate columns with no combining logic in this class.
        /// </summary>
        [DBUtility.DbProperty("uname1")]
        public string uname1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uname1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uname1 = value; }
        }

        [DBUtility.DbProperty("uname2")]
        public string uname2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uname2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uname2 = value; }
        }

        [DBUtility.DbProperty("uname3")]
        public string uname3 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uname3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uname3 = value; }
        }

        [DBUtility.DbProperty("uname4")]
        public string uname4 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uname4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uname4 = value; }
        }

        [DBUtility.DbProperty("location")]
        public string location {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _location; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _location = value; }
        }

        [DBUtility.DbProperty("rname1")]
        public string rname1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rname1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rname1 = value; }
        }

        [DBUtility.DbProperty("rname2")]
        public string rname2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rname2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rname2 = value; }
        }

        [DBUtility.DbProperty("ust")]
        public string ust {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ust; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ust = value; }
        }

        /// <summary>
        /// The attribute string CTCode keeps this exact casing, matching the property rather than
        /// the lower-case field.
        /// </summary>
        [DBUtility.DbProperty("CTCode")]
        public string CTCode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ctcode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ctcode = value; }
        }

        [DBUtility.DbProperty("uaddr1")]
        public string uaddr1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uaddr1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uaddr1 = value; }
        }

        [DBUtility.DbProperty("uaddr2")]
        public string uaddr2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uaddr2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uaddr2 = value; }
        }

        [DBUtility.DbProperty("uzip")]
        public string uzip {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uzip; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uzip = value; }
        }

        [DBUtility.DbProperty("utelc")]
        public string utelc {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _utelc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _utelc = value; }
        }

        [DBUtility.DbProperty("utela")]
        public string utela {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _utela; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _utela = value; }
        }

        [DBUtility.DbProperty("uteln")]
        public string uteln {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uteln; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uteln = value; }
        }

        [DBUtility.DbProperty("utele")]
        public string utele {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _utele; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _utele = value; }
        }

        [DBUtility.DbProperty("ufaxc")]
        public string ufaxc {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ufaxc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ufaxc = value; }
        }

        [DBUtility.DbProperty("ufaxa")]
        public string ufaxa {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ufaxa; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ufaxa = value; }
        }

        [DBUtility.DbProperty("ufaxn")]
        public string ufaxn {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ufaxn; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ufaxn = value; }
        }

        [DBUtility.DbProperty("ufaxe")]
        public string ufaxe {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ufaxe; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ufaxe = value; }
        }

        /// <summary>
        /// Any string, including one that is empty or malformed, is accepted and stored.
        /// </summary>
        [DBUtility.DbProperty("uemail")]
        public string uemail {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uemail; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uemail = value; }
        }

        /// <summary>
        /// Until set, this returns the default produced in the constructor, not an empty string.
        /// </summary>
        [DBUtility.DbProperty("trade")]
        public string trade {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _trade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _trade = value; }
        }

        [DBUtility.DbProperty("uincode")]
        public string uincode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _uincode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _uincode = value; }
        }

        [DBUtility.DbProperty("certtype")]
        public string certtype {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _certtype; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _certtype = value; }
        }

        [DBUtility.DbProperty("certcode")]
        public string certcode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _certcode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _certcode = value; }
        }

        [DBUtility.DbProperty("entitytype")]
        public string entitytype {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _entitytype; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _entitytype = value; }
        }

        [DBUtility.DbProperty("aname1")]
        public string aname1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _aname1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _aname1 = value; }
        }

        [DBUtility.DbProperty("aname2")]
        public string aname2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _aname2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _aname2 = value; }
        }

        [DBUtility.DbProperty("atelc")]
        public string atelc {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _atelc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _atelc = value; }
        }

        [DBUtility.DbProperty("atela")]
        public string atela {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _atela; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _atela = value; }
        }

        [DBUtility.DbProperty("ateln")]
        public string ateln {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ateln; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ateln = value; }
        }

        [DBUtility.DbProperty("atele")]
        public string atele {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _atele; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _atele = value; }
        }

        [DBUtility.DbProperty("afaxc")]
        public string afaxc {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _afaxc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _afaxc = value; }
        }

        [DBUtility.DbProperty("afaxa")]
        public string afaxa {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _afaxa; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _afaxa = value; }
        }

        [DBUtility.DbProperty("afaxn")]
        public string afaxn {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _afaxn; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _afaxn = value; }
        }

        [DBUtility.DbProperty("afaxe")]
        public string afaxe {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _afaxe; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _afaxe = value; }
        }

        [DBUtility.DbProperty("aemail")]
        public string aemail {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _aemail; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _aemail = value; }
        }

        /// <summary>
        /// Any int is stored, and 0 is what a new object reports.
        /// </summary>
        [DBUtility.DbProperty("APIType")]
        public int APIType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _apitype; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _apitype = value; }
        }

        /// <summary>
        /// The value is stored and returned exactly as set; like every private field of this
        /// [Serializable] class, it is included when the object is serialized.
        /// </summary>
        [DBUtility.DbProperty("PassWord")]
        public string PassWord {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _password; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _password = value; }
        }

        /// <summary>
        /// dns1 and dns2 start as empty strings rather than null, so a length check works on a
        /// fresh object.
        /// </summary>
        [DBUtility.DbProperty("dns1")]
        public string dns1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dns1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dns1 = value; }
        }

        [DBUtility.DbProperty("dns2")]
        public string dns2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dns2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dns2 = value; }
        }

        /// <summary>
        /// Stored without parsing, so any text, including a relative or empty value, passes
        /// through.
        /// </summary>
        [DBUtility.DbProperty("ManageUrl")]
        public string ManageUrl {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _manageurl; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _manageurl = value; }
        }

        /// <summary>
        /// Starts empty, and the accessors do not interpret its contents in any way.
        /// </summary>
        [DBUtility.DbProperty("APIBackStr")]
        public string APIBackStr {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _apibackstr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _apibackstr = value; }
        }


        #endregion Model

    }
}
