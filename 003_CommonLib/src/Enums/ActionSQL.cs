/*
 * Numbers the SQL Server actions 1 to 13; web aliases reuse those values, with GetState meaning
 * 获取使用容量 (5) and 更新 meaning 修改容量 (13).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-SQL
    /// </summary>
    public enum ActionSQL
    {
        创建SQL = 1,
        测试连接 = 2,
        测试目录 = 3,
        删除SQL = 4,
        获取使用容量 = 5,
        备份SQL = 6,
        清理日志 = 7,
        创建还原FTP = 8,
        还原SQL = 9,
        修改登录密码 = 10,
        添加权限 = 11,
        删除权限 = 12,
        修改容量 = 13,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        CreateSQL = 创建SQL, DestoryUser = 删除SQL, GetState = 获取使用容量, BackUp = 备份SQL, ClearDBLog = 清理日志,
        CreateFTP = 创建还原FTP, ReStore = 还原SQL, ChangePwd = 修改登录密码, 更新 = 修改容量
    }
}
