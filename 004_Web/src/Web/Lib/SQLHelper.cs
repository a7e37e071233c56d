/*
 * Builds SQL Server ALTER statements by concatenating the given names, types, defaults and view
 * text, and runs each one through DbHelperSQL.ExecuteSql. DropConstraint finds the default
 * constraint bound to a column. It runs before a column is dropped or its type is changed, because
 * SQL Server blocks both while a default is bound.
 */
using System;
using System.Data;
using System.Linq;
using CommonLib;

namespace Web.Lib
{
    /// <summary>
    /// SQL Server [列/数据类型/约束/视图] 常用维护操作辅助类
    /// </summary>
    public class SQLHelper
    {
        public static void AddColumn(string TableName, string ColumnName, string DateType, bool IsNull, string DefaultValue)
        {
            // When IsNull is true, nothing is added and SQL Server's nullability default applies.
            // DefaultValue goes in as raw SQL, so a text default must carry its own quotes.
            // Example: (T, C, int, false, 0) gives ALTER TABLE T ADD C int NOT NULL Default 0.
            string strsql = "ALTER TABLE " + TableName + " ADD " + ColumnName + " " + DateType + " " +( IsNull?"":"NOT NULL")+" " + (string.IsNullOrEmpty(DefaultValue) ? "" : "Default "+DefaultValue);
            DBUtility.DbHelperSQL.ExecuteSql(strsql);
        }

        /// <summary>
        /// 在表上建立一个主键
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        public static void AddPrimaryKey(string TableName, string ColumnName)
        {
            string strsql;
            // Creates a clustered primary key whose index pages are filled to 80%, on the PRIMARY
            // filegroup.
            strsql = "ALTER TABLE " + TableName + " ADD PRIMARY KEY CLUSTERED(" + ColumnName + ")  WITH FILLFACTOR = 80 ON [PRIMARY] ";
            DBUtility.DbHelperSQL.ExecuteSql(strsql);

            // Adds a separate unique constraint on the key column, named IX_Table_Column, e.g.
            // IX_Orders_Id.
            strsql = "ALTER TABLE " + TableName + " ADD CONSTRAINT IX_" + TableName + "_" + ColumnName + " UNIQUE (" + ColumnName + ") ";
            DBUtility.DbHelperSQL.ExecuteSql(strsql);
        }

        /// <summary>
        /// 删除列上的约束
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        private static void DropConstraint(string TableName, string ColumnName)
        {
            // syscolumns.cdefault holds the object id of the default bound to the column, and its
            // sysobjects name is the constraint name. Table and column sit inside string literals
            // here, so they go through SqlLiteral.
            string strsql = "select name from sysobjects where id in (select cdefault from syscolumns where id=object_id('" + SqlLiteral(TableName) + "') and name='" + SqlLiteral(ColumnName) + "')";
            DataRowCollection drc = DBUtility.DbHelperSQL.Query(strsql).Tables[0].Rows;
            if (drc.Count > 0)
            {
                // A column has at most one bound default, so the first row is the one to drop.
                string constraint = drc[0]["name"].ToString();
                strsql = "Alter table " + TableName + " drop constraint " + constraint;
                DBUtility.DbHelperSQL.ExecuteSql(strsql);
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlLiteral(string value)
        {
            // Doubles each single quote, so O'Brien becomes O''Brien inside '...'. Null becomes
            // the empty string.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 删除列
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        public static void DelCloumn(string TableName, string ColumnName)
        {
            // The default has to go first, because SQL Server will not drop a column that a
            // default constraint depends on.
            DropConstraint(TableName, ColumnName);

            try
            {
                string strsql = "Alter Table " + TableName + " Drop Column " + ColumnName;
                DBUtility.DbHelperSQL.ExecuteSql(strsql);
            }
            catch { throw; }
        }

        /// <summary>
        /// 修改列的默认值约束条件
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="DefaultValue"></param>
        public static void AlterColumnDefaultValue(string TableName, string ColumnName, string DefaultValue)
        {
            string strsql;
            try
            {
                // Tries the name this method itself assigns. If no constraint has that name, the
                // statement fails and the catch drops whatever default is bound instead.
                strsql = "ALTER TABLE " + TableName + " DROP CONSTRAINT default_" + TableName + "_" + ColumnName;
                DBUtility.DbHelperSQL.ExecuteSql(strsql);
            }
            catch { DropConstraint(TableName, ColumnName); }

            try
            {
                // DefaultValue is raw SQL, e.g. 0, or 'N/A' with its quotes. The fixed name lets
                // the next call drop it directly.
                strsql = "ALTER TABLE " + TableName + " ADD CONSTRAINT default_" + TableName + "_" + ColumnName + " default(" + DefaultValue + ") for " + ColumnName + " ";
                DBUtility.DbHelperSQL.ExecuteSql(strsql);
            }
            catch { throw; }
        }

        /// <summary>
        /// 修改列的数据类型  （先删除此列的默认值后，才能修改，如果原数据类型和修改后相同的话，会修改出错）
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="DataType"></param>
        public static void AlterColumnDataType(string TableName, string ColumnName, string DataType)
        {
            // The type cannot change while a default is bound. The default is not recreated
            // afterward, so the column is left without one.
            DropConstraint(TableName, ColumnName);
            try
            {
                string strsql = "Alter Table " + TableName + " Alter Column " + ColumnName + " " + DataType;
                DBUtility.DbHelperSQL.ExecuteSql(strsql);
            }
            catch { throw; }
        }

        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="ViewName"></param>
        /// <param name="ViewSQL"></param>
        public static void UpdateView(string ViewName, string ViewSQL)
        {
            // ALTER VIEW needs the view to exist already; ViewSQL is the full SELECT that replaces
            // its definition.
            string strsql = "alter view " + ViewName + " as " + ViewSQL + " ";
            DBUtility.DbHelperSQL.ExecuteSql(strsql);
        }
    }
}
