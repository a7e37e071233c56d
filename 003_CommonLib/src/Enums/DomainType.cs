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
        中文域名 = 2,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        实名 = 3, 包年 = 4, 分销注册 = 5, 直接注册 = 6, 二级域名 = 7,
        CN = 中文域名, Chinese = 中文域名, 国内域名 = 中文域名, NET = 英文域名, English = 英文域名, Post = 英文域名, 国际域名 = 英文域名
    }
}
