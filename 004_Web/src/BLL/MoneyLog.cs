/*
 * Totals the LogMoney column of brabenix_MoneyLog for a caller-supplied where-condition and
 * returns it as a decimal.
 */
using DBUtility.Base;

namespace BLL
{
    /// <summary>
    /// 资金日志数据表
    /// </summary>
    public class MoneyLog : BllBase<DAL.MoneyLog, Model.MoneyLog>
    {
        #region 方法
        /// <summary>
        /// 根据条件返回入账总金额
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public decimal SumMoney(string strWhere)
        {
            string str = Sum("brabenix_MoneyLog", "LogMoney", "outMoney", strWhere);
            // A sum that comes back as empty text maps to 0, so decimal.Parse never sees an empty
            // string.
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            else
            {
                return decimal.Parse(str);
            }
        }
        #endregion
    }
}
