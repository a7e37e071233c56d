/*
 * Static helpers that pass raw SQL text straight to DAL.Common for queries and commands. ClearStr
 * strips quote characters and a few space-wrapped SQL keywords from a string.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace BLL
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public class Common
    {
        #region 执行SQL语句查询数据
        /// <summary>
        /// 执行SQL语句查询数据
        /// </summary>
        public static DataSet GetList(string SQL)
        {
            return DAL.Common.GetList(SQL);      
        }
        #endregion
        #region 执行SQL语句
        /// <summary>
        /// 执行SQL语句
        /// </summary>
        public static int Execute(string SQL)
        {
            return DAL.Common.Execute(SQL);
        }
        #endregion

        #region  清理字符串中的脏数据

        /// <summary>
        /// 清理字符串中的脏数据
        /// </summary>
        /// <param name="str">母字符串</param>
        /// <returns>过滤后的字符串</returns>
        public static string ClearStr(string str)
        {
            // Null or empty input comes back unchanged. Quotes are removed first. Keyword matching
            // is case-sensitive and needs a space on both sides, so "x and y" becomes "xy" but "x
            // AND y" and "x and" stay as they are.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace("'", "");
                str = str.Replace("\"", "");
                str = str.Replace(" and ", "");
                str = str.Replace(" exec ", "");
                str = str.Replace(" insert ", "");
                str = str.Replace(" select ", "");
                str = str.Replace(" delete ", "");
            }
            return str;
        }

        #endregion

    }
}
