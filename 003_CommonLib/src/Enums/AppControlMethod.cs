/*
 * Control methods for an application: start, stop, recycle or remove; both DeleteApp and Delete
 * alias Remove (4).
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 应用站点的控制方式
    /// </summary>
    public enum AppControlMethod
    {
        Start = 1,
        Stop = 2,
        Recycle = 3,
        Remove = 4,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        StartApp = Start, StopApp = Stop, RecycleApp = Recycle, DeleteApp = Remove, Delete = Remove
    }
}
