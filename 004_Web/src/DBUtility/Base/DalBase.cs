/*
 * Builds SQL Server statements for one entity type T and runs them through DbHelperSQL; the
 * default table is "brabenix_" plus the class name. Reads either bind an id parameter or place
 * caller-written condition, order and column text straight into the statement, and most of them
 * fall back to the derived table when the given table name is null or empty. Inserts and updates
 * read T's properties marked with DbPropertyAttribute: CreateParameters turns each value into a
 * text parameter, then CreateInsertSql or CreateUpdateSql writes the column list from the bare
 * parameter names and renames each parameter to start with @. Paged reads wrap a query in a
 * ROW_NUMBER common table expression built by GetPagedSQL. Most builders store their statement in
 * the shared Sql field, which always holds the latest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Data.SqlClient;

namespace DBUtility.Base
{
    /// <summary>
    /// T must be a reference type, and only its Name, not its namespace, shapes the default table
    /// name.
    /// </summary>
    public class DalBase<T> where T : class
    {
        /// <summary>
        /// Overwritten by most methods, so after a call it holds the statement that call built.
        /// </summary>
        protected string Sql;
        protected string SP_Insert;
        protected string SP_Update;
        protected string SP_Delete;
        protected string SP_Select;
        protected string SP_SelectEntity;
        protected string SP_BatchDelete;
        protected List<SqlParameter> cmdParameters;

        public DalBase()
        {
            Sql = "";
            cmdParameters = new List<SqlParameter>();
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        protected static string TableName
        {
            // For a model class named MoneyLog this gives brabenix_MoneyLog.
            get { return "brabenix_" + typeof(T).Name; }
        }
        public int GetMaxId()
        { 
            // The derived table must have a column named ID.
            return DbHelperSQL.GetMaxID("ID", TableName);
        }
        public int GetMaxId(string columnName)
        {
            return DbHelperSQL.GetMaxID(columnName, TableName);
        }
        /// <summary>
        /// 获得数据库表中的最大ID
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="columnName">字段名</param>
        /// <param name="strwhere">条件</param>
        /// <returns></returns>
        public int GetMaxId(string tablename, string columnName,string strwhere)
        {
            // An empty tablename falls back to the derived table, and strwhere is passed on
            // unchanged.
            return DbHelperSQL.GetMaxID(columnName, string.IsNullOrEmpty(tablename) ? TableName : tablename,strwhere);
        }

        /// <summary>
        /// 获取实体
        /// <param name="tableName">表名</param>
        /// <param name="id">ID</param>
        /// <returns>数据实体</returns>
        /// </summary>
        public virtual T GetModel(string tableName, int id)
        {
            List<T> lstModel = new List<T>();

            // Only the table name is formatted into the text; the id travels as a bound parameter.
            Sql = string.Format(@"select top 1 * from {0} where ID=@id", string.IsNullOrEmpty(tableName) ? TableName : tableName);

            string ParaSql = Sql;
            List<SqlParameter> Parameters = new List<SqlParameter>();
            Parameters.Add(new SqlParameter("id", id));
            // QueryList maps rows onto T; a null or empty list makes the method return null
            // instead of throwing.
            lstModel = DbHelperSQL.QueryList<T>(ParaSql, Parameters);
            if (lstModel == null || lstModel.Count == 0)
            {
                return null;
            }
            else
            {
                return lstModel[0];
            }
        }
        /// <summary>
        /// 获取实体
        /// <param name="tableName">表名</param>
        /// <param name="condition">条件</param>
        /// <returns>数据实体</returns>
        /// </summary>
        public virtual T GetModelByCondition(string tableName, string condition)
        {

            List<T> lstModel = new List<T>();


            // The condition goes through AndFirst, so "and State=1" becomes " where 1=1 and
            // State=1" and "where State=1" becomes " where State=1".
            Sql = string.Format(@"select top 1 * from {0} {1}", string.IsNullOrEmpty(tableName) ? TableName : tableName, string.IsNullOrEmpty(condition) ? "" : " where " + AndFirst(condition));


            // No parameters are bound, so every value must already be written into condition.
            lstModel = DbHelperSQL.QueryList<T>(Sql, new List<SqlParameter>());
            if (lstModel == null || lstModel.Count == 0)
            {
                return null;
            }
            else
            {
                return lstModel[0];
            }
        }
        /// <summary>
        /// 获取实体
        /// <param name="tableName">表名</param>
        /// <param name="condition">条件</param>
        /// <returns>数据实体</returns>
        /// </summary>
        public virtual T GetModelByCondition(string tableName, string condition,string OrderBy)
        {

            List<T> lstModel = new List<T>();

            // OrderBy is written after "order by" exactly as given, so it must not repeat those
            // keywords.
            Sql = string.Format(@"select top 1 * from {0} {1} order by {2}", string.IsNullOrEmpty(tableName) ? TableName : tableName, string.IsNullOrEmpty(condition) ? "" : " where " + AndFirst(condition),OrderBy);

            lstModel = DbHelperSQL.QueryList<T>(Sql, new List<SqlParameter>());
            if (lstModel == null || lstModel.Count == 0)
            {
                return null;
            }
            else
            {
                return lstModel[0];
            }
        }


        /// <summary>
        /// 获取DataRow实体
        /// <param name="tableName">表名</param>
        /// <param name="id">ID</param>
        /// <returns>DataRow</returns>
        /// </summary>
        public virtual DataRow GetDataRow(string tableName, int id)
        {
            DataSet ds = new DataSet();

            // There is no top 1 here; the whole result is read and only its first row is returned.
            Sql = string.Format(@"select * from {0} where ID=@id", string.IsNullOrEmpty(tableName) ? TableName : tableName);

            string ParaSql = Sql;
            List<SqlParameter> Parameters = new List<SqlParameter>();
            Parameters.Add(new SqlParameter("id", id));
            ds = DbHelperSQL.Query(ParaSql, Parameters);

            // A null DataSet or an empty first table gives null.
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return ds.Tables[0].Rows[0];
            }
        }
        /// <summary>
        /// 获取DataRow实体
        /// <param name="tableName">表名</param>
        /// <param name="condition">条件</param>
        /// <returns>DataRow</returns>
        /// </summary>
        public virtual DataRow GetDataRow(string tableName, string condition)
        {
            DataSet ds = new DataSet();

            // The condition is joined to the format string itself, after "where 1=1 ", without
            // AndFirst, so it has to begin with "and", e.g. "and Name='x'". Any brace in it is
            // read by string.Format as part of the format.
            Sql = string.Format(@"select * from {0} where 1=1 " + condition, string.IsNullOrEmpty(tableName) ? TableName : tableName);


            ds = DbHelperSQL.Query(Sql, new List<SqlParameter>());

            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return ds.Tables[0].Rows[0];
            }
        }
        /// <summary>
        /// 获取DataTable
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public virtual DataTable GetDataTable(string tableName, string condition)
        {
            DataSet ds = new DataSet();

            // The condition follows " where " as given, without AndFirst, so a leading "and" or
            // "where" is not adjusted here.
            Sql = string.Format(@"select * from {0} {1}", string.IsNullOrEmpty(tableName) ? TableName : tableName, (string.IsNullOrEmpty(condition) ? "" : " where " + condition));


            ds = DbHelperSQL.Query(Sql);
            // Only the first table of the result is returned.
            return ds.Tables[0];
        }

        /// <summary>
        /// C#添加 
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>data</returns>
        public virtual int Add(T entity)
        {
            // Key fields, view-only fields, null values and dates equal to DateTime.MinValue are
            // left out, so those columns are not written by the insert.
            List<SqlParameter> parameter = CreateParameters(entity);


            // CreateInsertSql reads the bare parameter names for the column list and then prefixes
            // each with @ in place, before the list is executed.
            Sql = CreateInsertSql(TableName, parameter);
            // The statement ends with select SCOPE_IDENTITY(), so the single value read back is
            // the identity of the new row; a null result maps to 0.
            object result = DbHelperSQL.GetSingle(Sql, parameter);
            if (result == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(result);
            }

        }
        /// <summary>
        /// C#修改 
        /// </summary>
        /// <param name="entity">数据实体</param>
        public virtual void Update(T entity)
        {
            List<SqlParameter> parameter = CreateParameters(entity);

            Type type = entity.GetType();
            // Looks for the first property whose DbPropertyAttribute marks it as the key; its
            // column forms the where clause.
            foreach (PropertyInfo info in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                DbPropertyAttribute atte = Attribute.GetCustomAttribute(info, typeof(DbPropertyAttribute)) as DbPropertyAttribute;
                if (atte != null && atte.IsKeyFiled)
                {
                    // The key's FieldName serves as both column and parameter name, e.g. " where
                    // ID = @ID".
                    Sql = CreateUpdateSql(TableName, string.Format(" where {0} = @{0}", atte.FieldName), parameter);
                    // The key parameter is added after the set list is built, so the key appears
                    // only in the where clause and is never updated.
                    parameter.Insert(0, new SqlParameter(atte.FieldName, info.GetValue(entity, null)));
                    break;
                }
            }

            DbHelperSQL.ExecuteSql(Sql, parameter);
        }
        /// <summary>
        /// C#修改 
        /// </summary>
        /// <param name="entity">数据实体</param>
        public virtual void Update(T entity, int id)
        {
            List<SqlParameter> parameter = CreateParameters(entity);

            // The where clause is fixed to the ID column, whatever the key attribute says.
            Sql = CreateUpdateSql(TableName, @" where ID =@ID", parameter);
            // Added after CreateUpdateSql has written the set list, so ID itself is not part of
            // the set clause.
            parameter.Insert(0, new SqlParameter("ID", id));



            DbHelperSQL.ExecuteSql(Sql, parameter);
        }
        /// <summary>
        /// C#删除 
        /// </summary>
        /// <param name="id"> 实例ID </param>
        public virtual int Delete(int id)
        {

            // Always the derived table; this overload takes no table name.
            Sql = string.Format(@"delete from {0} where ID=@id", TableName);
            string ParaSql = Sql;
            List<SqlParameter> Parameters = new List<SqlParameter>();
            Parameters.Add(new SqlParameter("id", id));
            return DbHelperSQL.ExecuteSql(ParaSql, Parameters);

        }
        /// <summary>
        /// C#删除 
        /// </summary>
        /// <param name="condition">条件</param>
        public virtual int Delete(string condition)
        {
            try
            {

                // An empty condition leaves out the where clause, so every row of the table is
                // deleted.
                Sql = string.Format(@"delete from {0} {1}", TableName, (string.IsNullOrEmpty(condition) ? "" : " where " + condition));

                return DbHelperSQL.ExecuteSql(Sql);
            }
            catch
            {
                // Any exception is reported as 0 affected rows, the same as a delete that matched
                // nothing.
                return 0;
            }
        }
        /// <summary>
        /// 根据条件返回多个字段相加
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="RowName"></param>
        /// <param name="AsRowName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public string Sum(string TableName, string RowName, string AsRowName, string strWhere)
        {
            // Runs "select Sum(col) as alias from table [where ...]" and returns the single cell
            // as text. The TableName parameter hides the static property, so the caller's name is
            // used. When no rows match, SUM gives NULL, whose DBNull text is an empty string.
            return DbHelperSQL.Query("select Sum(" + RowName + ") as " + AsRowName + " from " + TableName + "" + (string.IsNullOrEmpty(strWhere) ? "" : " where " + strWhere)).Tables[0].Rows[0][0].ToString();

        }
        /// <summary>
        /// C#栏目查询    (*根据任何字段 + 任意条件 + 任意排序 + 获取数据 *)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="topNum">要取多少行,若等于0,表示取所有的行</param>
        /// <param name="condition">条件</param>
        /// <param name="order">排序</param>
        /// <returns>list集合</returns>
        public virtual List<T> GetModelList(string tableName, int topNum, string condition, string order)
        {

            // Placeholder 3 puts "top N" before the columns, and count(*) over() adds _TotalCount,
            // the number of rows matching the where clause before top is applied. For example, 50
            // matches with topNum 10 return 10 rows that each carry 50.
            Sql = string.Format(@"select {3} count(*) over() as _TotalCount ,* from {0} {1} {2}",
            string.IsNullOrEmpty(tableName) ? TableName : tableName,
            condition == string.Empty ? string.Empty : " where " + AndFirst(condition),
            order == string.Empty ? string.Empty : " order by " + order,
            topNum > 0 ? "top " + topNum : "");



            return DbHelperSQL.QueryList<T>(Sql, new List<SqlParameter>());
        }
        /// <summary>
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selRow">查询行</param>
        /// <param name="topNum">要取多少行,若等于0,表示取所有的行</param>
        /// <param name="condition">条件</param>
        /// <param name="order">排序</param>
        /// <returns>list集合</returns>
        public virtual List<T> GetModelList(string tableName,string selRow,int topNum, string condition, string order)
        {

            // Works like the previous overload but with a chosen column list, and the condition
            // skips AndFirst, so it must be a complete predicate.
            Sql = string.Format(@"select {3} count(*) over() as _TotalCount ,{4} from {0} {1} {2}",
            string.IsNullOrEmpty(tableName) ? TableName : tableName,
            condition == string.Empty ? string.Empty : " where " + condition,
            order == string.Empty ? string.Empty : " order by " + order,
            topNum > 0 ? "top " + topNum : "",
            string.IsNullOrEmpty(selRow)? "*" : selRow );



            return DbHelperSQL.QueryList<T>(Sql, new List<SqlParameter>());
        }
        /// <summary>
        /// 获取Sql语句查询
        /// </summary>
        /// <param name="SqlStr">查询语句</param>
        /// <returns></returns>
        public virtual List<T> GetModelListToSql(string SqlStr)
        {
            // Runs the caller's full statement unchanged, with no parameters.
            return DbHelperSQL.QueryList<T>(SqlStr, new List<SqlParameter>());
        }
        /// <summary>
        /// 获取DataSet 查询 C#栏目查询    (*根据任何字段 + 任意条件 + 任意排序 + 获取数据 *)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="topNum">要取多少行,若等于0,表示取所有的行</param>
        /// <param name="condition">条件</param>
        /// <param name="order">排序</param>
        /// <param name="selRows">要取的行</param>
        /// <returns>DataSet集合</returns>
        public DataSet GetList(string tableName, int topNum, string condition, string order, string selRows)
        {
            // Places top N and the column list ahead of from, and adds no _TotalCount column.
            Sql = string.Format(@"select {3} {4} from {0} {1} {2}",
                string.IsNullOrEmpty(tableName) ? TableName : tableName,
                condition == string.Empty ? string.Empty : " where " + condition,
                order == string.Empty ? string.Empty : " order by " + order,
                topNum > 0 ? "top " + topNum : "", string.IsNullOrEmpty(selRows) ? "*" : selRows);


            return DbHelperSQL.Query(Sql, new List<SqlParameter>());
        }
        /// <summary>
        /// 以and开头的条件前补1=1;以where开头的条件去掉where
        /// </summary>
        private static string AndFirst(string condition)
        {
            // Only a leading "where " in any letter case is removed; Substring(6) drops exactly
            // those six characters, so " where a=1" becomes "a=1".
            if (condition.TrimStart().StartsWith("where ", StringComparison.OrdinalIgnoreCase)) condition = condition.TrimStart().Substring(6);
            // A condition starting with "and " gets "1=1 " in front so it forms a valid predicate,
            // e.g. "and a=1" becomes "1=1 and a=1"; other text passes through unchanged.
            return condition.TrimStart().StartsWith("and ", StringComparison.OrdinalIgnoreCase) ? "1=1 " + condition : condition;
        }
        /// <summary>
        /// 按查询列 + 行数 + 条件 + 排序查询DataSet;条件可带where或以and开头,排序可带order by
        /// </summary>
        public DataSet GetList(string selRow, int topNum, string condition, string order)
        {
            // A null condition is treated as empty.
            string where = (condition ?? "").Trim();
            // pages that give the whole statement (select … from …) instead of a condition
            if (where.StartsWith("select ", StringComparison.OrdinalIgnoreCase))
                return DbHelperSQL.Query(where);
            // A condition that already starts with "where " is kept as is. Anything else gets
            // "where " after AndFirst, so "and a=1" becomes "where 1=1 and a=1".
            if (where.Length > 0 && !where.StartsWith("where ", StringComparison.OrdinalIgnoreCase))
                where = "where " + AndFirst(where);
            string orderBy = (order ?? "").Trim();
            // Adds "order by" unless the text already starts with "order ", so "id desc" and
            // "order by id desc" give the same clause.
            if (orderBy.Length > 0 && !orderBy.StartsWith("order ", StringComparison.OrdinalIgnoreCase))
                orderBy = "order by " + orderBy;
            // This overload always reads the derived table, with top N only when topNum is above
            // 0.
            Sql = string.Format(@"select {0} {1} from {2} {3} {4}", topNum > 0 ? "top " + topNum : "", string.IsNullOrEmpty(selRow) ? "*" : selRow, TableName, where, orderBy);
            return DbHelperSQL.Query(Sql);
        }
        /// <summary>
        /// 根据sql语句查询数据
        /// </summary>
        /// <param name="SQLString"></param>
        /// <returns></returns> 
        public DataSet GetListBySQL(string SQLString)
        {
            return DbHelperSQL.Query(SQLString);
        }
        /// <summary>
        /// 获取记录总数
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public virtual int GetRecordCount(string tableName, string condition)
        {
            // Builds its statement in a local string, so Sql keeps its earlier value; the single
            // count value is converted to int.
            string sqlString = string.Format(@"select count(1) from {0} {1}", string.IsNullOrEmpty(tableName) ? TableName : tableName, condition == string.Empty ? string.Empty : " where " + AndFirst(condition));
            return Convert.ToInt32(DbHelperSQL.GetSingle(sqlString, new List<SqlParameter>()));
        }


        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selRow">查询行</param>
        /// <param name="condition">条件</param>
        /// <param name="order">排序</param>
        /// <param name="index">起始行(从1起,同Fast.GetPagerIndex)</param>
        /// <param name="size">结束行</param>
        /// <returns>记录集</returns>
        public virtual DataSet GetListByPage(string tableName, string selRow, string condition, string order, int index, int size)
        {
            DataSet ds = new DataSet();

            // The inner query carries no order; ordering comes from ROW_NUMBER in GetPagedSQL.
            Sql = string.Format(@"select {2} from {0} {1}", string.IsNullOrEmpty(tableName) ? TableName : tableName, condition == string.Empty ? string.Empty : " where " + condition, string.IsNullOrEmpty(selRow) ? "*" : selRow);
            // index and size are the first and last row numbers, counted from 1. For example,
            // index 11 and size 20 give pageSize 10 and offset 10, which yields rows 11 to 20.
            string ParaSql = GetPagedSQL(Sql, order, size - index + 1, index - 1);
            ds = DbHelperSQL.Query(ParaSql, new List<SqlParameter>());

            return ds;
        }
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="selRow">查询行</param>
        /// <param name="condition">条件</param>
        /// <param name="order">排序</param>
        /// <param name="index">起始行(从1起,同Fast.GetPagerIndex)</param>
        /// <param name="size">结束行</param>
        /// <returns>List</returns>
        public virtual List<T> GetModelListByCondition(string tablename, string selRow, string condition, string order, int index, int size)
        {
            List<T> lstModel = new List<T>();

            Sql = string.Format(@"select {2} from {0} {1}", string.IsNullOrEmpty(tablename) ? TableName : tablename, condition == string.Empty ? string.Empty : " where " + condition, string.IsNullOrEmpty(selRow) ? "*" : selRow);

            string ParaSql = GetPagedSQL(Sql, order, size - index + 1, index - 1);
            // The mapping works as in GetListByPage, but null is passed in place of a parameter
            // list.
            lstModel = DbHelperSQL.QueryList<T>(ParaSql, null);


            return lstModel;
        }
        /// <summary>
        /// 生成分页SQL语句
        /// </summary>
        /// <param name="unPagedSQL">未分页的查询语句</param>
        /// <param name="orderExpression">排序</param>
        /// <param name="pageSize">每页多少条</param>
        /// <param name="pageIndex">起始行</param>
        /// <returns>分页SQL</returns>   
        public static string GetPagedSQL(string unPagedSQL, string orderExpression, int pageSize, int pageIndex)
        {

            int startRowIndex = pageIndex;
            int maximumRows = pageSize;
            if (string.IsNullOrEmpty(orderExpression))
            {
                // With no order given, rows are numbered by id, so the inner query must expose an
                // id column.
                orderExpression = "id";
            }
            // ROWINDEX numbers the rows of the wrapped query in the given order, and _TotalCount
            // counts all of them before the outer filter keeps a window.
            string PagedSQL = @"
WITH OrderedTasks AS
(
   SELECT ROW_NUMBER() OVER(ORDER BY {0}) as ROWINDEX,count(*) over() as _TotalCount, *
FROM ({1}) as t1)
SELECT * FROM OrderedTasks
WHERE ROWINDEX between {2}+1 and {2}+{3}";
            // For example, pageSize 10 and pageIndex 20 keep ROWINDEX 21 to 30.
            return string.Format(PagedSQL, orderExpression, unPagedSQL, startRowIndex, maximumRows);
        }        


        /// <summary>
        /// 创建插入SQL语句方法
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="parameter">插入参数</param>
        /// <returns>insertSql</returns>   
        protected string CreateInsertSql(string table, List<SqlParameter> parameter)
        {
            string insertSql;
            string columns;
            string values;
            
            // i only marks the first parameter, so no leading comma is written.
            int i = 0;
            columns = "";
            values = "";
            
            foreach (SqlParameter cParameter in parameter)
            {
                if (i == 0)
                {
                    columns = cParameter.ParameterName;
                    values = "@" + cParameter.ParameterName;
                    i++;
                }
                else
                {
                    columns = columns + "," + cParameter.ParameterName;
                    values = values + ",@" + cParameter.ParameterName;
                }
                
                // Renames the caller's parameter objects in place after their bare names were
                // used, which is what lets the list be executed with these @ names.
                cParameter.ParameterName = "@" + cParameter.ParameterName;
            }
            insertSql = "insert into " + table + "(" + columns;
            insertSql = insertSql + ") values(" + values + ")";
            // With parameters Name and Age this gives "insert into T(Name,Age) values(@Name,@Age)
            // select SCOPE_IDENTITY();".
            insertSql = insertSql + " select SCOPE_IDENTITY();";
            return insertSql;
        }
        /// <summary>
        /// 创建修改SQL语句方法
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="where">where条件</param>
        /// <param name="parameter">修改参数</param>
        /// <returns>updateSql</returns>   
        protected string CreateUpdateSql(string table, string where, List<SqlParameter> parameter)
        {
            string updateSql;
            string sets;  
            int i = 0;
            sets = "";
            
            foreach (SqlParameter cParameter in parameter)
            {
                if (i == 0)
                {
                    // The first pair is written without a comma; for Name and Age the result is
                    // "Name=@Name,Age=@Age".
                    sets = cParameter.ParameterName + "=@" + cParameter.ParameterName + "";
                    i++;
                }
                else
                {
                    sets = sets + "," + cParameter.ParameterName + "=@" + cParameter.ParameterName + "";
                }
                // As in CreateInsertSql, the @ prefix is added to each parameter only after its
                // bare name has been written into sets.
                cParameter.ParameterName = "@" + cParameter.ParameterName;
            }
            updateSql = "update " + table + " set " + sets + "";
            // The where text is appended as given, so it must bring its own "where".
            updateSql = updateSql + "  " + where;
            return updateSql;
        }

        /// <summary>
        /// 创建插入参数方法 
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>参数列表</returns>
        protected List<SqlParameter> CreateParameters(T entity)
        {
            List<SqlParameter> paraents = new List<SqlParameter>();
            // Uses the runtime type, so properties declared on a subclass of T are included.
            Type type = entity.GetType();

            // Non-public instance properties with DbPropertyAttribute are mapped too.
            foreach (PropertyInfo info in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                DbPropertyAttribute atte = Attribute.GetCustomAttribute(info, typeof(DbPropertyAttribute)) as DbPropertyAttribute;
                // Key fields and OnlyView fields never become parameters, so Add and Update never
                // write them.
                if (atte != null && atte.IsKeyFiled==false && atte.OnlyView==false)
                {
                    string value = "";
                    // A null value adds no parameter, so the column is left out instead of being
                    // set to NULL.
                    if (info.GetValue(entity, null) != null)
                    {
                        //要屏蔽时间类型的最小时间
                        if (IsDateTime(info.GetValue(entity, null)))
                        {
                            System.DateTime time = System.DateTime.MinValue;
                            System.DateTime.TryParse(info.GetValue(entity, null).ToString(), out time);
                            // Any value that converts to DateTime, a date-like string included, is
                            // parsed again from its text; a result of DateTime.MinValue skips the
                            // property, so unset dates are not written.
                            if (time == System.DateTime.MinValue) continue;
                        }
                        // Every value is sent as its ToString text, and the database converts it
                        // to the column type; DateTime text follows the current culture.
                        value = info.GetValue(entity, null).ToString();
                        
                        // The name is the bare FieldName; CreateInsertSql or CreateUpdateSql adds
                        // the @ later.
                        SqlParameter parameter = new SqlParameter(atte.FieldName, value);
                        paraents.Add(parameter);
                    }
                }
            }
            return paraents;
        }

        /// <summary>
        /// 判断是否日期类型
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>是否日期类型</returns>
        public static bool IsDateTime(object obj)
        {
            try
            {
                // Succeeds for DateTime values, null and strings that parse as dates; anything
                // else throws, and the catch turns that into false.
                Convert.ToDateTime(obj);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取一定距离范围内的坐标点
        /// </summary>
        /// <param name="condition">筛选条件</param>
        /// <param name="lng">当前经度</param>
        /// <param name="lat">当前纬度</param>
        /// <param name="size">每页大小</param>
        /// <param name="index">当前index</param>
        /// <returns></returns>
        public DataSet GetDataSetByRange(string condition,string lng, string lat, int size, int index)
        {
            DataSet ds = new DataSet();
            // Computes dist in the haversine form, with gps_x compared to lng and gps_y to lat,
            // scaled by 1000. Rows are kept only when both coordinates lie within 0.1 of the given
            // point. An empty condition becomes "where 1=1" so the box tests can follow with
            // "and".
            Sql = string.Format(@"select 12742 * asin(sqrt(sin(0.0174532925*({3}-gps_y)/2)*sin(0.0174532925*({3}-gps_y)/2)+sin(0.0174532925*({2}-gps_x)/2)*sin(0.0174532925*({2}-gps_x)/2)*cos(0.0174532925*gps_y)*cos(0.0174532925*{3})))*1000 as dist,* from {0} {1} and gps_x <={2}+0.1 and  gps_x >={2}-0.1 and gps_y>={3}-0.1 and gps_y<={3}+0.1", TableName, condition == string.Empty ? " where 1=1" : " where " + condition, ToCoordinate(lng), ToCoordinate(lat));
            string strOrder = "dist desc";
            // Sorts by dist descending, farthest first. The index argument is the number of rows
            // skipped, so index 0 and size 10 return the first ten rows.
            string ParaSql = GetPagedSQL(Sql,strOrder, size, index);
            ds = DbHelperSQL.Query(ParaSql, new List<SqlParameter>());

            return ds;
        }

        private static string ToCoordinate(string value)
        {
            double number;
            // Text that does not parse as a number becomes 0.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                number = 0;
            }
            // Invariant culture keeps a dot as the decimal separator, so the number reads
            // correctly inside the SQL text.
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
