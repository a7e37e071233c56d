/*
 * Numbers the online payment APIs; the alias line reuses values 1 to 4 for synonyms and adds
 * dinpayApi 5 and yibaoApi 6 as new ones.
 */
namespace CommonLib.API
{
    /// <summary>
    /// 支付API的名称
    /// </summary>
    public enum Pay_APIType
    {
        支付宝 = 1,
        财付通 = 2,
        网银在线 = 3,
        易宝支付 = 4,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        阿里支付 = 支付宝, ChinaBank = 网银在线, YeepayF = 易宝支付, yeepayApi = 易宝支付, dinpayApi = 5, yibaoApi = 6
    }
}
