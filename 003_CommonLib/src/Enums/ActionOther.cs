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
        Hello = 1
    }
}
