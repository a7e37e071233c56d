/*
 * Appends timestamped lines to log files, with both overloads sharing one lock. Each write reads
 * the whole file and writes it back with the new line added, so the cost of a write grows with the
 * file's size.
 */
using System;
using CommonLib;
using System.IO;

namespace Core
{
    public class Log
    {

        public static Object locker = new object();

        private Log() { }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="message">信息</param>
        public static void WriteLog(string message)
        {

            lock (locker)
            {
                // The default file sits in log\ under the application path and is named
                // year-month-day without zero padding.
                string sourceFile = Common.GetAppPath() + @"log\" + DateTime.Now.ToString("yyyy-M-d") + ".log";
                Directory.CreateDirectory(Common.GetAppPath() + "log");

                if (!File.Exists(sourceFile))
                {
                    File.WriteAllText(sourceFile, Environment.NewLine);

                }

                string path = File.ReadAllText(sourceFile);

                // Each entry is the message, an opening bracket and the current time, followed by
                // a newline.
                path = path + message + "[" + DateTime.Now + Environment.NewLine;
                File.WriteAllText(sourceFile, path);

            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="message">信息</param>
        public static void WriteLog(string message, string sourceFile)
        {
            lock (locker)
            {
                // This overload does not create a folder, so the directory of sourceFile must
                // already exist.
                if (!File.Exists(sourceFile))
                {
                    File.WriteAllText(sourceFile, Environment.NewLine);
                }

                string path = File.ReadAllText(sourceFile);

                path = path + message + "[" + DateTime.Now + Environment.NewLine;
                File.WriteAllText(sourceFile, path);
            }
        }
    }
}
