/*
 * Holds one firewall record with a name, network card text, a card count and a memo, using plain
 * get/set properties and no checks.
 */
using System;
using DBUtility;
namespace Model
{/// <summary>
	 /// 防火墙
	///模型IDC_CPT
	/// </summary>
	[Serializable]
	public class IDC_CPT
	{
				public IDC_CPT()
        {
            // Name and memo start empty, while _netcard stays null and _cardnum stays 0 until
            // assigned. Nothing here ties CardNum to the content of NetCard.
            this._cptname = "";
            this._memo = "";
		}
        #region Model
		private int _id;
		private string _cptname;
		private string _netcard;
		private int  _cardnum;
		private string _memo;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("CPTName")]
		public string CPTName
		{
			set{ _cptname=value;}
			get{return _cptname;}
		}
		[DbProperty("NetCard")]
		public string NetCard
		{
			set{ _netcard=value;}
			get{return _netcard;}
		}
		[DbProperty("CardNum")]
		public int CardNum
		{
			set{ _cardnum=value;}
			get{return _cardnum;}
		}
		[DbProperty("Memo")]
		public string Memo
		{
			set{ _memo=value;}
			get{return _memo;}
		}
		#endregion Model

	}
}
