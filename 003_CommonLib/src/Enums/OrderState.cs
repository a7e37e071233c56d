/*
 * Numbers order states; the core states start at 2, the alias line adds 1 and 7 to 9, and web
 * names for an active or finished order map to 正常 (1), not 已完成 (5).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 订单的状态
    /// </summary>
    public enum OrderState
    {
        待付款 = 2,
        待处理 = 4,
        已完成 = 5,
        失败 = 6,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        正常 = 1, 已过期 = 7, 续费申请 = 8, 防止他人注册 = 9,
        Normal = 正常, Running = 正常, Used = 正常, Enable = 正常, Payed = 正常, 已支付 = 正常, paid = 正常, 开通成功 = 正常, 域名已开通 = 正常,
        Registered = 正常, 已注册 = 正常, Finished = 正常, Accomplished = 正常, 完成 = 正常,
        待审核 = 待处理, 等待提交 = 待处理, 审批中 = 待处理, outtime = 已过期, applyUpdate = 续费申请
    }
}
