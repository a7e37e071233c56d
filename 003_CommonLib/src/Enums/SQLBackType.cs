namespace CommonLib.Enums
{
    /// <summary>
    /// 备份方式
    /// </summary>
    public enum SQLBackType
    {
        /// <summary>
        /// Selects how a SQL Server database is backed up.
        /// </summary>
        BAK备份 = 1,
        文件复制备份 = 2,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        BakFile = BAK备份, 匹配本地备份 = BAK备份
    }
}
