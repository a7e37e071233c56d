namespace CommonLib.Enums
{
    /// <summary>
    /// 可知设置的ACL权限
    /// </summary>
    public enum AdminShowACL
    {
        /// <summary>
        /// A single value that marks every permission as visible.
        /// </summary>
        显示所有 = 100000
    }
}
