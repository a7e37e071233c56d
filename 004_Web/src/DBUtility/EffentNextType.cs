/*
 * Declares the EffentNextType options, whose own comments tie each value to how a statement's
 * affected-row count decides what runs next.
 */
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace DBUtility
{
    /// <summary>
    /// The values are implicit, 0 to 4 in order, so None is 0 and is what an unset field of this
    /// type holds.
    /// </summary>
    public enum EffentNextType
    {
        /// <summary>
        /// 对后面执行没有影响
        /// </summary>
        None,
        /// <summary>
        /// 当且仅当作用行数大于0,后面的执行
        /// </summary>
        WhenHaveContine,
        /// <summary>
        /// 当作用行数等于0,后面的执行
        /// </summary>
        WhenNoHaveContine,
        /// <summary>
        /// 必须要影响行数大于0,而且是最后一条执行的语句为大于0的行数，否则全部的都回滚
        /// </summary>
        ExcuteEffectRows,
        /// <summary>
        /// 此选项是在存储过程中用到，当知道存储过程中有多少个select的时候用到
        /// </summary>
        SolicitationEvent
    }
}
