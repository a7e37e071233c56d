/*
 * Exposes a fixed version number and a fixed last-update date as static read-only properties; the
 * date string is parsed again on every read.
 */
using System;
using System.Web;

namespace Web.Lib
{
    public class ZalviVelVer
    {
        /// <summary>
        /// 当前版本号
        /// </summary>
        public static double VerNO
        {
            get
            {
                return 5.94;
            }
        }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public static DateTime UpdateTime
        {
            get { return DateTime.Parse("2019-09-18"); }
        }


    }
}
