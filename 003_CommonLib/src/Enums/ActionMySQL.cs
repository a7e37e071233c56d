/*
 * Numbers the MySQL actions 1 to 7; aliases map web names, e.g. SetHostACL to 添加权限 (6) and
 * DeleteHost to 删除权限 (7).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-MySQL
    /// </summary>
    public enum ActionMySQL
    {
        创建SQL = 1,
        测试连接 = 2,
        删除SQL = 3,
        获取数据库已使用容量 = 4,
        修改密码 = 5,
        添加权限 = 6,
        删除权限 = 7,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        CreateDB = 创建SQL, MySqlData = 测试连接, DelDB = 删除SQL, DeleteHost = 删除权限,
        GetSize = 获取数据库已使用容量, GetUsedSpace = 获取数据库已使用容量, pwd = 修改密码, SetHostACL = 添加权限
    }
}
