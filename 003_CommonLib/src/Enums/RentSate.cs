/*
 * Server rental states: shelf states 1 to 3, then web-only order states 4 to 8; Create means 待付款
 * (4).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 服务器租用的状态
    /// </summary>
    public enum RentSate
    {
        待上架 = 1,
        已上架 = 2,
        已下架 = 3,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        待付款 = 4, 待开通 = 5, 正常 = 6, 续费 = 7, 升级 = 8,
        WaitPay = 待付款, Create = 待付款, AdminPay = 待开通, 默认 = 正常
    }
}
