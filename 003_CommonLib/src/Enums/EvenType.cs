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
        用户事件 = 3,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        Error = 系统事件, 域名供应商通知 = 系统事件
    }
}
