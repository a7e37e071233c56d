namespace CommonLib.Enums
{
    /// <summary>
    /// .Net版本类型
    /// </summary>
    public enum DotNetEdition
    {
        /// <summary>
        /// 4.0 is 3, not 4, so do not read the value as a version number.
        /// </summary>
        DotNet1_1 = 1,
        DotNet2_0 = 2,
        DotNet4_0 = 3
    }
}
