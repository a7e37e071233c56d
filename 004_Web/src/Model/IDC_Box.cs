/*
 * Holds one rack record with a name, power and a memo, using plain get/set properties and no
 * checks.
 */
using System;
using DBUtility;
namespace Model
{/// <summary>
	 /// 机柜表
	///模型IDC_Box
	/// </summary>
	[Serializable]
	public class IDC_Box
	{
				public IDC_Box()
        {
            // Name and memo start empty, but _power is never set here and stays null until
            // assigned.
            this._boxname = "";
            this._memo = "";
		}
        #region Model
		private int _id;
		private string _boxname;
		private string _power;
		private string _memo;
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DbProperty("BoxName")]
		public string BoxName
		{
			set{ _boxname=value;}
			get{return _boxname;}
		}
		[DbProperty("Power")]
		public string Power
		{
			set{ _power=value;}
			get{return _power;}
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
