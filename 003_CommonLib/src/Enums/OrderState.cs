namespace CommonLib.Enums
{
    /// <summary>
    /// 订单的状态
    /// </summary>
    public enum OrderState
    {
        /// <summary>
        /// Values 1 and 3 are not used, so there is no gap to fill without checking stored data.
        /// </summary>
        待付款 = 2,
        待处理 = 4,
        已完成 = 5,
        失败 = 6
    }
}
