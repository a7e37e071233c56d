namespace CommonLib.Enums
{
    /// <summary>
    /// 模块ACL权限
    /// </summary>
    public enum AdminACL
    {
        /// <summary>
        /// A single value that marks every permission.
        /// </summary>
        所有权限 = 100000
    }
}
