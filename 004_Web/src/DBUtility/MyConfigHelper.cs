using System.Configuration;

namespace DBUtility
{
    /// <summary>
    /// 读取Web.config中的配置
    /// </summary>
    public class MyConfigHelper
    {
        public static string GetAppSetting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
        /// <summary>
        /// 数据库类型(安装脚本名的一部分)
        /// </summary>
        public static string Sql_Type
        {
            get { return GetAppSetting("Sql_Type", "mssql"); }
        }
    }
}
