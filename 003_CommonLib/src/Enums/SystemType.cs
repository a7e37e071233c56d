/*
 * Operating system types; each 32-bit value is followed by its 64-bit counterpart, one higher.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 操作系统类型
    /// </summary>
    public enum SystemType
    {
        Windows2003_32 = 0x3eb,
        Windows2003_64 = 0x3ec,
        Windows2008_32 = 0x3ef,
        Windows2008_64 = 0x3f0,
        Centos_32 = 0x7ec,
        Centos_64 = 0x7ed
    }
}
