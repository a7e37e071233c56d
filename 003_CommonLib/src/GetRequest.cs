using System;
using System.Web;

namespace CommonLib
{
    /// <summary>
    /// 读取当前请求的参数
    /// </summary>
    public class GetRequest
    {
        /// <summary>
        /// 按方式取参数：Get取地址栏，Post取表单，All先取地址栏再取表单；没有时为null
        /// </summary>
        public static string GetString(string name, Method m)
        {
            HttpRequest request = HttpContext.Current.Request;
            switch (m)
            {
                case Method.Get:
                    return request.QueryString[name];
                case Method.Post:
                    return request.Form[name];
                default:
                    return request.QueryString[name] ?? request.Form[name];
            }
        }

        public static string GetString(string name)
        {
            return GetString(name, Method.All);
        }

        public static string GetString(string name, Method m, string defaultValue)
        {
            string value = GetString(name, m);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static int GetInt32(string name, Method m, int defaultValue)
        {
            return ToObj.GetInt32(GetString(name, m), defaultValue);
        }

        public static int GetInt32(string name, Method m)
        {
            return GetInt32(name, m, 0);
        }

        public static long GetInt64(string name, Method m, long defaultValue)
        {
            return ToObj.GetInt64(GetString(name, m), defaultValue);
        }

        public static decimal GetDecimal(string name, Method m, decimal defaultValue)
        {
            return ToObj.GetDecimal(GetString(name, m), defaultValue);
        }

        public static decimal GetDecimal(string name)
        {
            return GetDecimal(name, Method.All, 0);
        }

        public static DateTime GetDateTime(string name, Method m, DateTime defaultValue)
        {
            return ToObj.GetDateTime(GetString(name, m), defaultValue);
        }
    }
}
