/*
 * Holds one prepaid top-up card row: card number, face value, owner name, agent id, and the
 * creation, use and expiry times. The constructor fills all three times from separate DateTime.Now
 * reads, so they may differ by a few ticks. It leaves the card unused with a value of 0.
 */
using System;

namespace Model
{
	[Serializable]
    public class MoneyCard
	{
		public MoneyCard()
		{
            _cardno = "";
            _addtime=DateTime.Now;
            _usedtime = DateTime.Now;
            _username = "";
            // Unless set, ExpireTime equals the moment of creation, so a card built here without
            // an explicit expiry is already at its expiry time. UsedTime likewise holds a time
            // even while IsUsed is false.
            _expiretime=DateTime.Now;
		}
		#region Model
        private int _id;
        private string _cardno;
        private decimal _cardmoney;
        private DateTime _addtime;
        private bool _isused;
        private DateTime _usedtime;
        private string _username;
        private int _agentuserid;
        private DateTime _expiretime;
        [DBUtility.DbProperty("id", true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
        [DBUtility.DbProperty("CardNO")]
		public string CardNO
		{
			set{ _cardno=value;}
			get{return _cardno;}
		}
        [DBUtility.DbProperty("CardMoney")]
		public decimal CardMoney
		{
			set{ _cardmoney=value;}
			get{return _cardmoney;}
		}
        [DBUtility.DbProperty("AddTime")]
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
        [DBUtility.DbProperty("IsUsed")]
		public bool IsUsed
		{
			set{ _isused=value;}
			get{return _isused;}
		}
        [DBUtility.DbProperty("UsedTime")]
		public DateTime UsedTime
		{
			set{ _usedtime=value;}
			get{return _usedtime;}
		}
        [DBUtility.DbProperty("UserName")]
		public string UserName
		{
			set{ _username=value;}
			get{return _username;}
		}
        [DBUtility.DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
        [DBUtility.DbProperty("ExpireTime")]
		public DateTime ExpireTime
		{
			set{ _expiretime=value;}
			get{return _expiretime;}
		}
		#endregion Model

	}
}
