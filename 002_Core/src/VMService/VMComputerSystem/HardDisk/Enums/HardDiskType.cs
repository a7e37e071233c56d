namespace Core.VMService.VMComputerSystem.HardDisk.Enums
{
    /// <summary>
    /// 虚拟硬盘类型，取值与Hyper-V的Type属性一致
    /// </summary>
    public enum HardDiskType
    {
        Fixed = 2,
        Dynamic = 3,
        Differencing = 4
    }
}
