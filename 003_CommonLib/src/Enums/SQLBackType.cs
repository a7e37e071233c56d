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
        文件复制备份 = 2
    }
}
