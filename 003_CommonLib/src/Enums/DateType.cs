namespace CommonLib.Enums
{
    /// <summary>
    /// 购买时长的单位(与购买方式BuyType的1至4一致)
    /// </summary>
    public enum DateType
    {
        Month = 1,
        Season = 2,
        HalfYear = 3,
        Year = 4
    }

    /// <summary>
    /// 按哪个时间排序
    /// </summary>
    public enum TimeType
    {
        AddTime = 1,
        EndTime = 2
    }
}
