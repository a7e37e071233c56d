/*
 * Numbers the three fixed system article types of the site.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 网站系统文章的类型
    /// </summary>
    public enum SysArticleType
    {
        联系我们 = 1,
        付款方式 = 2,
        代理加盟 = 3
    }
}
