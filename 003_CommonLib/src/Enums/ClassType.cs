namespace CommonLib.Enums
{
    /// <summary>
    /// 分类商品模块的类型
    /// </summary>
    public enum ClassType
    {
        /// <summary>
        /// Positive values are products that can be sold; negative values are content sections, and
        /// 6 is not used.
        /// </summary>
        虚拟主机 = 1,
        域名 = 2,
        邮局 = 3,
        SQL = 4,
        MySQL = 5,
        服务器租用 = 7,
        服务器托管 = 8,
        VPS = 9,
        普通商品 = 10,
        栏目 = -1,
        有问必答 = -2,
        下载 = -3,
        文章 = -4,
        成功案例 = -6,
        会员级别 = -5,
        底部文章 = -7
    }
}
