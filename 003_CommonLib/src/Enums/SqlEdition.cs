namespace CommonLib.Enums
{
    /// <summary>
    /// 数据库数版本类型
    /// </summary>
    public enum SqlEdition
    {
        /// <summary>
        /// 数据库版本为2000 
        /// </summary>
        sql2000 = 1,

        /// <summary>
        /// 数据库版本为2005           
        /// </summary>
        sql2005 = 2,

        /// <summary>
        /// 数据库版本为2008 
        /// </summary>
        sql2008 = 3,

        /// <summary>
        /// Express版
        /// </summary>
        SqlExpress = 4,

        SQL2005 = sql2005
    }
}
