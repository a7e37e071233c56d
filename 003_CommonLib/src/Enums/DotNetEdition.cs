/*
 * Numbers the supported .NET versions 1 to 3, so the value is a sequence index, not a version
 * number; e.g. DotNet4_0 is 3.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// .Net版本类型
    /// </summary>
    public enum DotNetEdition
    {
        DotNet1_1 = 1,
        DotNet2_0 = 2,
        DotNet4_0 = 3,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        Framwork1_1 = DotNet1_1, V11 = DotNet1_1,
        Framwork2_2 = DotNet2_0, ASP20 = DotNet2_0, Dotnet2 = DotNet2_0, V20 = DotNet2_0,
        Framwork4_0 = DotNet4_0, Dotnet4 = DotNet4_0, Net4 = DotNet4_0
    }
}
