namespace CommonLib
{
    /// <summary>
    /// Web和Core共用的约定
    /// </summary>
    public class ConfigKeys
    {
        /// <summary>
        /// 发给Core的命令参数之间的分隔符
        /// </summary>
        public const string ACTION_API_SplitStr = "|-s|";

        /// <summary>
        /// 日期时间格式
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
