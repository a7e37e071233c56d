namespace CommonLib.Enums
{
    /// <summary>
    /// 域名类型
    /// </summary>
    public enum DomainType
    {   
        /// <summary>
        /// 英文域名
        /// </summary>
        英文域名 = 1,

        /// <summary>
        /// 中文域名
        /// </summary>
        中文域名 = 2
    }
}
