/*
 * Holds a template for creating a hosted SQL database: a model name, database and log size limits,
 * a path to an SQL file and a Diy flag, with non-empty defaults so a new instance has usable
 * values before anything is set.
 */
using System;
namespace Model
{
	/// <summary>
	/// 实体类SqlTemp (属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class SqlTemp
	{
		public SqlTemp()
		{}
		#region Model
		private int _id;
		/// <summary>
		/// Every new instance starts with a fixed model name, db_MaxSize 20, lg_MaxSize 10 and the
		/// path /CreateDatabase.sql, while Diy starts false.
		/// </summary>
		private string _modelname="默认模板";
		private int _db_maxsize=20;
		private int _lg_maxsize=10;
		private string _sqlfilepath="/CreateDatabase.sql";
		private bool _diy;
		/// <summary>
		/// 是否使用自定义SQL
		/// </summary>
		[DBUtility.DbProperty("Diy")]
		public bool Diy
		{
			set{ _diy=value;}
			get{return _diy;}
		}
		[DBUtility.DbProperty("id",true)]
		public int id
		{
			set{ _id=value;}
			get{return _id;}
		}
		[DBUtility.DbProperty("ModelName")]
		public string ModelName
		{
			set{ _modelname=value;}
			get{return _modelname;}
		}
		[DBUtility.DbProperty("db_MaxSize")]
		public int db_MaxSize
		{
			set{ _db_maxsize=value;}
			get{return _db_maxsize;}
		}
		[DBUtility.DbProperty("lg_MaxSize")]
		public int lg_MaxSize
		{
			set{ _lg_maxsize=value;}
			get{return _lg_maxsize;}
		}
		/// <summary>
		/// SQL文件保存路径
		/// </summary>
		[DBUtility.DbProperty("SQLFilePath")]
		public string SQLFilePath
		{
			set{ _sqlfilepath=value;}
			get{return _sqlfilepath;}
		}
		#endregion Model

	}
}
