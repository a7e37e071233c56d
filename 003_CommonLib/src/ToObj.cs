/*
 * Converts text into numbers, dates and booleans without throwing: each method tries the matching
 * TryParse and hands back the caller's fallback value when parsing fails. The one-argument
 * GetInt32 and GetDecimal overloads pass 0 as that fallback to the two-argument versions.
 * GetString instead wraps Convert.ToString for any object.
 */
using System;

namespace CommonLib
{
    /// <summary>
    /// 转换字符格式
    /// </summary>
    public class ToObj
    {
        /// <summary>
        /// 将String转换为DataTime
        /// </summary>
        /// <param name="inputStr">输入时间字符串</param>
        /// <param name="defaultValue">出错时返回值</param>
        public static DateTime GetDateTime(string inputStr, DateTime defaultValue)
        {
            // TryParse always writes its out argument, so this starting value is lost; the
            // explicit return of defaultValue below is what keeps the fallback.
            DateTime dt = defaultValue;
            // Parsing here uses the current culture, so the same text can succeed or fail
            // depending on machine settings.
            if (DateTime.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultValue;
        }

        /// <summary>
        /// 将String转换为Decimal
        /// </summary>
        public static decimal GetDecimal(string inputStr, decimal defaultValue)
        {
            decimal dt = defaultValue;
            // Null, empty or malformed input makes TryParse return false, and the caller's default
            // comes back.
            if (decimal.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultValue;
        }

        /// <summary>
        /// 将其他格式(如string)转换成double
        /// </summary>
        public static double GetDouble(string inputStr, double defaultValue)
        {
            double dt = defaultValue;
            if (double.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultValue;
        }
        /// <summary>
        /// 将其他格式(如string)转换成Int64
        /// </summary>
        public static Int64 GetInt64(string inputStr, Int64 defaultVale)
        {

            Int64 dt = defaultVale;
            // Values outside the Int64 range fail to parse rather than wrapping around.
            if (Int64.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultVale;
        }

        /// <summary>
        /// 将其他格式(如string)转换成UInt64
        /// </summary>
        public static UInt64 GetUInt64(string inputStr, UInt64 defaultVale)
        {

            UInt64 dt = defaultVale;
            // A leading minus sign fails here, since UInt64 cannot hold negatives, so "-1" returns
            // defaultVale.
            if (UInt64.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultVale;
        }


        public static int GetInt32(string inputStr)
        {
            // Example: GetInt32("abc") falls through to GetInt32("abc", 0) and returns 0.
            return GetInt32(inputStr, 0);
        }

        public static decimal GetDecimal(string inputStr)
        {
            return GetDecimal(inputStr, 0);
        }

        public static string GetString(object obj)
        {
            return Convert.ToString(obj);
        }

        /// <summary>
        /// 将其他格式(如string)转换成Int32
        /// </summary>
        public static int GetInt32(string inputStr, int defaultVale)
        {
            int dt = defaultVale;
            // Example: GetInt32("12a", 5) fails to parse, dt becomes 0, and 5 is returned.
            if (int.TryParse(inputStr, out dt))
            {
                return dt;
            }
            return defaultVale;
        }
        /// <summary>
        /// 将其他格式(如string)转换成Int16
        /// </summary>
        public static Int16 GetInt16(string inputStr, Int16 defaultValue)
        {
            Int16 rvalue = defaultValue;
            // Example: "40000" exceeds Int16's 32767 limit, so the default is returned.
            if (Int16.TryParse(inputStr, out rvalue))
            {
                return rvalue;
            }
            return defaultValue;
        }

        /// <summary>
        /// 将其他格式(如string)转换成 boo
        /// </summary>
        public static bool Getbool(string inputStr, bool defaultValue)
        {
            bool rvalue = defaultValue;
            // Only "true" or "false" in any letter case, with optional surrounding whitespace,
            // succeed; "1" or "yes" return defaultValue.
            if (bool.TryParse(inputStr, out rvalue))
            {
                return rvalue;
            }
            return defaultValue;
        }

    }
}
