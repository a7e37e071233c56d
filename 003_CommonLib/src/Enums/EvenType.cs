namespace CommonLib.Enums
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public enum EvenType
    {
        /// <summary>
        /// These values are stored with log entries, so keep them fixed.
        /// </summary>
        系统事件 = 1,
        管理事件 = 2,
        用户事件 = 3
    }
}
