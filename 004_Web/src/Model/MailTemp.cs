/*
 * Holds one mail hosting template: a name, a mailbox cap and a total size cap, with each property
 * mapped by DbProperty to a column.
 */
using System;

using DBUtility;
namespace Model
{
	/// <summary>
	/// MailTemp:实体类(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class MailTemp
	{
		/// <summary>
		/// New templates start with the placeholder name xxx-mxuser, 10 mailboxes, 100 M of total
		/// space and Diy false.
		/// </summary>
		public MailTemp()
		{
            _modelname = "xxx-mxuser";
            _mxuser = 10;
            _mxsize = 100;
		}
		#region Model
		private int _id;
		private string _modelname;
		private int _mxuser;
		private int _mxsize;
		private bool _diy;
		[DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
		}
		[DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		/// 样板名称
		/// </summary>
		[DbProperty("ModelName")]
		public string ModelName
		{
			set{ _modelname=value;}
			get{return _modelname;}
		}
		/// <summary>
		/// 最大邮箱数量
		/// </summary>
		[DbProperty("mxUser")]
		public int mxUser
		{
			set{ _mxuser=value;}
			get{return _mxuser;}
		}
		/// <summary>
		/// 最大总空间 M
		/// </summary>
		[DbProperty("mxSize")]
		public int mxSize
		{
			set{ _mxsize=value;}
			get{return _mxsize;}
		}
		#endregion Model

	}
}
