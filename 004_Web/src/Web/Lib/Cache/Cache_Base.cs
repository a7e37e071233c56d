/*
 * Keeps process-wide static state: a case-insensitive object dictionary keyed by name, plus shared
 * settings such as function switches and codes. The three cache methods each lock on the
 * dictionary itself, so concurrent requests add, remove and read entries one at a time. Adding
 * overwrites an existing key, removing a missing key does nothing, and reading a missing key
 * returns null.
 */
using System;
using System.Collections.Generic;

namespace Web.Lib.Cache
{
    /// <summary>
    /// Cache基类
    /// </summary>
    public class Cache_Base
    {
        /// <summary>
        /// 当前激活的CACHE数据
        /// </summary>
        private static Dictionary<string, object> ActiveCache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static QzHelper QH = new QzHelper();

        public static int SetCount { get; set; }

        public static String SetErrMsg { get; set; }

        /// <summary>
        /// 系统功能开关
        /// </summary>
        public static String[] FunctionSwitch { get; set; }

        public static String ClientSN { get; set; }
        /// <summary>
        /// 企站管理码
        /// </summary>
        public static String QZCode { get; set; }

        public static String SecretKey
        {
            get { return "YOUR_SECRET_KEY"; }
        }
        /// <summary>
        /// 激活CACHE
        /// </summary>
        public static void AddActiveCache(string Key, object value)
        {
            lock (ActiveCache)
            {
                ActiveCache[Key] = value;
            }
        }
        /// <summary>
        /// 清除指定的CACHE
        /// </summary>
        public static void ClearActiveCache(string Key)
        {
            lock (ActiveCache)
            {
                ActiveCache.Remove(Key);
            }
        }
        /// <summary>
        /// 获取指定CACHE
        /// </summary>
        public static object GetActiveCache(string Key)
        {
            lock (ActiveCache)
            {
                object value;
                // A stored null and a missing key both come back as null, so callers cannot tell
                // them apart.
                return ActiveCache.TryGetValue(Key, out value) ? value : null;
            }
        }
    }
}
