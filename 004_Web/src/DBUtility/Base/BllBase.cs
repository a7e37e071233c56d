using System.Data;
using System.Collections.Generic;
namespace DBUtility.Base
{
    public class BllBase<B, T> where B : DalBase<T>, new() where T : class
    {
        public B dal;
        public BllBase()
        {
            dal = new B();
        }
        public virtual T GetModel(int id)
        {
            return dal.GetModel("", id);
        }
        public virtual T GetModel(string tableName, int id)
        {
            return dal.GetModel(tableName, id);
        }
        public virtual T GetModel(string tableName, string condition)
        {
            return dal.GetModelByCondition(tableName, condition);
        }
        public virtual T GetModel(string tableName, string condition, string OrderBy)
        {
            return dal.GetModelByCondition(tableName, condition, OrderBy);
        }
        public virtual T GetModel(string condition)
        {
            return dal.GetModelByCondition("", condition);
        }

        public virtual DataRow GetDataRow(string tableName, string condition)
        {
            return dal.GetDataRow(tableName, condition);
        }

        //获得数据行
        public virtual DataRow GetDataRow(string tableName, int id)
        {
            return dal.GetDataRow(tableName, id);
        }
        public virtual DataRow GetDataRow(int id)
        {
            return dal.GetDataRow("", id);
        }
        public virtual DataTable GetDataTable(string tableName, string condition)
        {
            return dal.GetDataTable(tableName, condition);
        }
        public virtual DataTable GetDataTable(string condition)
        {
            return dal.GetDataTable("", condition);
        }
        #region 公用方法
        /// <summary>        /// 增加一条数据        /// </summary>
        public virtual int Add(T entity)
        {
            return dal.Add(entity);
        }
        /// <summary>        /// 更新一条数据        /// </summary>
        public virtual void Update(T entity)
        {
            dal.Update(entity);
        }
        public virtual void Update(T entity, int id)
        {
            dal.Update(entity,id);
        }

        /// <summary>        /// 删除一条数据        /// </summary>
        public virtual int Delete(int id)
        {
            return dal.Delete(id);
        }
        /// <summary>        /// 按照条件删除数据        /// </summary>
        public virtual int Delete(string condition)
        {
            return dal.Delete(condition);
        }


        public virtual string Sum(string TableName, string RowName, string AsRowName, string strWhere)
        {
            return dal.Sum(TableName, RowName, AsRowName, strWhere);

        }

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            return this.dal.GetMaxId();
        }

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId(string columnName)
        {
            return this.dal.GetMaxId(columnName);
        }

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId(string tablename, string columnName, string strwhere)
        {
            return this.dal.GetMaxId(tablename, columnName, strwhere);
        }

        #endregion

        #region 返回Model列表
        public virtual List<T> GetModelList()
        {
            return dal.GetModelList("", -1, "", "");
        }
        public virtual List<T> GetModelList(string condition)
        {
            return dal.GetModelList("", -1, condition, "");
        }
        public virtual List<T> GetModelList(string condition,string orderr)
        {
            return dal.GetModelList("", -1, condition, orderr);
        }
        public virtual List<T> GetModelList(int top, string condition)
        {
            return dal.GetModelList("", top, condition, "");
        }
        public virtual List<T> GetModelList(string tableName, int topNum, string condition)
        {
            return dal.GetModelList(tableName, topNum, condition, "");
        }
        public virtual List<T> GetModelList(string tableName, int topNum, string condition, string order)
        {
            return dal.GetModelList(tableName, topNum, condition, order);
        }

        #endregion

        #region 多条件，多类型查询
        public DataSet GetList(string tableName, int topNum, string condition, string order, string selRows)
        {
            return dal.GetList(tableName, topNum, condition, order, selRows);


        }
        public DataSet GetList(string condition)
        {
            return dal.GetList("", -1, condition, "");
        }
        public DataSet GetList(string condition, string order)
        {
            return dal.GetList("", -1, condition, order);
        }
        public DataSet GetList(string condition, int topNum, string order)
        {
            return dal.GetList("", topNum, condition, order);
        }
        public DataSet GetList(string selRow, int topNum, string condition, string order)
        {
            return dal.GetList(selRow, topNum, condition, order);
        }
        #endregion

        #region 返回SQL集合
        public DataSet GetListBySQL(string SQLString)
        {
            return dal.GetListBySQL(SQLString);
        }
        #endregion

        #region 返回记录数
        public virtual int GetRecordCount(string tableName, string condition)
        {
            return dal.GetRecordCount(tableName, condition);
        }
        public virtual int GetRecordCount(string condition)
        {
            return dal.GetRecordCount("", condition);

        }
        #endregion

        #region 返回分页列表
        /// <summary>
        /// Rows startrow..endrow (1-based, as Fast.GetPagerIndex gives them); the DAL takes the rows skipped and the page size
        /// </summary>
        public virtual DataSet GetListByPage(string tableName, string selRow, string condition, string order, int startrow, int endrow)
        {
            return dal.GetListByPage(tableName, selRow, condition, order, startrow - 1, endrow - startrow + 1);
        }
        public virtual DataSet GetListByPage(string tableName, string condition, string order, int startrow, int endrow)
        {
            return GetListByPage(tableName, "", condition, order, startrow, endrow);
        }
        public virtual DataSet GetListByPage(string condition, string order, int startrow, int endrow)
        {
            return GetListByPage("", "", condition, order, startrow, endrow);
        }
        #endregion

        #region 返回Model的分页


        #region 返回实体表的分页
        public virtual List<T> GetModelListByPage(string tablename, string selRow, string condition, string order, int startrow, int endrow)
        {
            return dal.GetModelListByCondition(tablename,selRow,condition,order,startrow,endrow);

        }
        public virtual List<T> GetModelListByPage(string condition, string order, int startrow, int endrow)
        {
            return dal.GetModelListByCondition("", "",condition, order, startrow, endrow);
        }
        public virtual List<T> GetModelListByPage(string selRow, string condition, string order, int startrow, int endrow)
        {
            return dal.GetModelListByCondition("", selRow, condition, order, startrow, endrow);
        }
        #endregion
        #endregion
        /// <summary>
        /// 查询定位/范围
        /// </summary>
        /// <param name="condition">附加条件</param>
        /// <param name="lng">经度</param>
        /// <param name="lat">纬度</param>
        /// <param name="index">页号</param>
        /// <param name="size">条数</param>
        public System.Data.DataSet GetDataSetByRange(string condition,string lng,string lat,int index,int size)
        {
            return dal.GetDataSetByRange(condition,lng,lat,index,size);
        }
    }
}
