/*
 * Converts strings to typed values, falling back to a caller-supplied default when parsing fails;
 * every method repeats the same TryParse-then-default pattern and shares no state.
 */
using System;
using System.Runtime.CompilerServices;

namespace QzTaskPlanService
{
    public class ToObj
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetDateTime(string inputStr, DateTime defaultValue)
        {

            // TryParse overwrites its out value even on failure, so returning defaultValue
            // explicitly on false is what keeps the caller's fallback.
            DateTime dt = defaultValue;
            if (DateTime.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultValue;


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal GetDecimal(string inputStr, decimal defaultValue)
        {
            decimal dt = defaultValue;
            // Parsing uses the current culture and allows thousands separators, so under en-US
            // "1,5" yields 15; null or empty input returns defaultValue.
            if (decimal.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultValue;


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetDouble(string inputStr, double defaultValue)
        {

            double dt = defaultValue;
            if (double.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultValue;



        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetInt64(string inputStr, long defaultVale)
        {
            long dt = defaultVale;
            // Out-of-range input such as "9223372036854775808" makes parsing fail rather than
            // overflow, so defaultVale is returned.
            if (long.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultVale;


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetInt32(string inputStr, int defaultVale)
        {


            int dt = defaultVale;
            if (int.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultVale;


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int16 GetInt16(string inputStr, Int16 defaultValue)
        {


            Int16 dt = defaultValue;
            if (Int16.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultValue;


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Getbool(string inputStr, bool defaultValue)
        {


            bool dt = defaultValue;
            // Only "True" or "False" parse, ignoring case and surrounding whitespace; "1" or "yes"
            // returns defaultValue.
            if (bool.TryParse(inputStr, out dt))
                return dt;
            else
                return defaultValue;


        }
    }
}
