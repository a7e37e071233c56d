namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-其它功能 
    /// </summary>
    public enum ActionOther
    {
        /// <summary>
        /// A single test action, with no matching host work.
        /// </summary>
        Hello = 1,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        Conn = Hello
    }
}
