using System.Data;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 公共数据访问
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 执行SQL语句查询数据
        /// </summary>
        public static DataSet GetList(string SQL)
        {
            return DbHelperSQL.Query(SQL);
        }
        /// <summary>
        /// 执行SQL语句,返回影响的行数
        /// </summary>
        public static int Execute(string SQL)
        {
            return DbHelperSQL.ExecuteSql(SQL);
        }
    }
}
