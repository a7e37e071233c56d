namespace CommonLib.Enums
{
    /// <summary>
    /// 域名进口记录的返回状态
    /// </summary>
    public enum DomainIntoState
    {
        /// <summary>
        /// Its numbers do not match OrderState, so do not convert one to the other by value.
        /// </summary>
        待付款 = 1,
        待处理 = 2,
        处理中 = 3,
        完成 = 4,
        失败 = 5,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        审核中 = 待处理, 已处理 = 完成
    }
}
