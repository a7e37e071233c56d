namespace CommonLib.Enums
{
    /// <summary>
    /// 金额类型
    /// </summary>
    public enum MoneyType
    {
        /// <summary>
        /// 其他 is 0, the default of an uninitialized field.
        /// </summary>
        在线充值 = 1,
        系统入款 = 2,
        系统扣款 = 3,
        其他 = 0
    }
}
