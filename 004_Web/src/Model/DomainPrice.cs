/*
 * Represents one price row for a given API type, user grade, agent user id, suffix and domain
 * type, mapped to columns through DbProperty; both price getters round the stored value to two
 * decimals.
 */
using System;
using DBUtility;
namespace Model
{
	/// <summary>
	/// 实体类DomainPrice
	/// </summary>
	[Serializable]
	public class DomainPrice
	{
		public DomainPrice()
		{
			// Only DomainRoot is given an empty string; the number fields keep their default of
			// zero.
			this._domainroot = "";
		}
		#region Model
		private int _id;
		private int _apitype;
		private decimal _price;
		private decimal _updateprice;
		private int _usergrade;
		private string _domainroot;
		private int _agentuserid;
		private int _domaintype;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("APIType")]
		public int APIType
		{
			set{ _apitype=value;}
			get{return _apitype;}
		}
		[DbProperty("Price")]
		public decimal Price
		{
			set{ _price=value;}
			// Math.Round with no mode rounds halves to even, so a stored 12.345 reads as 12.34 and
			// 12.355 as 12.36, while the field keeps the unrounded value.
			get{return Math.Round(_price ,2);}
		}
		[DbProperty("UpdatePrice")]
		public decimal UpdatePrice
		{
			set{ _updateprice=value;}
			get{return Math.Round(_updateprice,2);}
		}
		[DbProperty("UserGrade")]
		public int UserGrade
		{
			set{ _usergrade=value;}
			get{return _usergrade;}
		}
		[DbProperty("DomainRoot")]
		public string DomainRoot
		{
			set{ _domainroot=value;}
			get{return _domainroot;}
		}
		[DbProperty("AgentUserId")]
		public int AgentUserId
		{
			set{ _agentuserid=value;}
			get{return _agentuserid;}
		}
		[DbProperty("DomainType")]
		public int DomainType
		{
			set{ _domaintype=value;}
			get{return _domaintype;}
		}
		#endregion Model
	}
}
