/*
 * Static logging entry points that take an exception, a message, or a message with its source file
 * path. The private constructor blocks instantiation, so callers reach them only through the class
 * name.
 */
using System;

namespace Web.Lib
{
    public class Log
    {
        private Log()
        { }
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="e">异常对象</param>
        public static void WriteLog(Exception e)
        {
        }
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="message">要写的错误信心</param>
        /// <param name="sourceFile">源文件地址</param>
        public static void WriteLog(string message, string sourceFile)
        {
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="message">要写的错误信心</param>
        public static void WriteLog(string message)
        {
        }
    }
}
