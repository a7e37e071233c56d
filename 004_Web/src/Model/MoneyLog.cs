/*
 * Holds one balance change log row: change type, user id, amount, resulting balance, note and
 * agent id. AddTime is stamped at construction and Info starts empty.
 */
using System;

namespace Model
{
	[Serializable]
    public class MoneyLog
	{
		public MoneyLog()
		{
            _addtime=DateTime.Now;
            _info = "";
		}
		#region Model
		private int _id;
		private int _moneytype;
		private int _userid;
		private decimal _logmoney;
		private decimal _nowmoney;
		private DateTime _addtime;
		private string _info;
		private int _agentuserid;
        [DBUtility.DbProperty("id", true)]
		public int Id
		{
			set{ _id=value;}
			get{return _id;}
		}
        [DBUtility.DbProperty("MoneyType")]
		public int MoneyType
		{
			set{ _moneytype=value;}
			get{return _moneytype;}
		}
        [DBUtility.DbProperty("UserId")]
		public int UserId
		{
			set{ _userid=value;}
			get{return _userid;}
		}
        [DBUtility.DbProperty("LogMoney")]
		public decimal LogMoney
		{
			set{ _logmoney=value;}
			// The getter rounds to two places using Math.Round's default round-half-to-even rule,
			// while the field keeps full precision. So 12.345 reads as 12.34 and 12.355 as 12.36,
			// and reading a value then writing it back drops the extra digits. NowMoney below
			// behaves the same way.
			get{return Math.Round(_logmoney,2);}
		}
        [DBUtility.DbProperty("NowMoney")]
		public decimal NowMoney
		{
			set{ _nowmoney=value;}
			get{return Math.Round(_nowmoney,2);}
		}
        [DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
        [DBUtility.DbProperty("Info")]
		public string Info
		{
			set{ _info=value;}
			get{return _info;}
		}
        [DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		#endregion Model

	}
}
