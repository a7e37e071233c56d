namespace CommonLib.Enums
{
    /// <summary>
    /// 服务器租用的状态
    /// </summary>
    public enum RentSate
    {
        /// <summary>
        /// A listing goes from 1 to 2 and then to 3.
        /// </summary>
        待上架 = 1,
        已上架 = 2,
        已下架 = 3
    }
}
