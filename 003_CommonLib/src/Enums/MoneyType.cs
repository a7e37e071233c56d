/*
 * Classifies account money movements from 0 to 6; 消费 and aliases such as Pay and DomainCost are 4,
 * while Balance and PayIn count as 在线充值 (1).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 金额类型
    /// </summary>
    public enum MoneyType
    {
        在线充值 = 1,
        系统入款 = 2,
        系统扣款 = 3,
        其他 = 0,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        消费 = 4, 充值卡充值 = 5, 授权金余额操作 = 6,
        账户余额 = 消费, Pay = 消费, DomainCost = 消费, OutPrice = 消费, Balance = 在线充值, Money = 在线充值, PayIn = 在线充值,
        Store = 充值卡充值, 余额操作_IDC余额操作 = 系统入款, 余额操作_授权金余额操作 = 授权金余额操作
    }
}
