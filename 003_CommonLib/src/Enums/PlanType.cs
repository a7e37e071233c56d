namespace CommonLib.Enums
{
    /// <summary>
    /// 计划任务类型
    /// </summary>
    public enum PlanType
    {
        /// <summary>
        /// The 15-day steps come before expiry (1) and after it (3).
        /// </summary>
        即将到期15天通知 = 1,
        到期停止服务并通知 = 2,
        已到期15天删除并通知 = 3,
        产品超限停止服务并通知 = 4,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        优惠券到期提醒 = 5
    }
}
