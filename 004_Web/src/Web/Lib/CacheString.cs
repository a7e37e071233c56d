/*
 * Holds a named string constant for the function-switch setting.
 */
namespace Web.Lib
{
    public class CacheString
    {
        /// <summary>
        /// 系统功能开关
        /// </summary>
        public const string FunctionSwitch = "FunctionSwitch";
    }
}
