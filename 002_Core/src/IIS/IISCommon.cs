/*
 * Maps the running Windows kernel version to an IIS generation label that IISHelper uses to pick a
 * site manager. Only versions 5.2, 6.0 and 6.1 are recognised, and any other version yields an
 * empty string.
 */
using CommonLib;
using System;
using System.Management;

namespace Core.IIS
{
    public class IISCommon
    {
        /// <summary>
        /// 根据操作系统版本获取IIS版本
        /// </summary>
        /// <returns></returns>
        public static string GetIISVersionByDri()
        {
            string iisEdition = "";
            Version osVer = System.Environment.OSVersion.Version;
            // Builds a "major.minor" key. For example, Major 6 and Minor 1 give "6.1", which
            // selects IIS7.
            string msg = osVer.Major + "." + osVer.Minor;
            switch (msg)
            {
                //windows server 2003 32 64
                //共用一个IIS解决方案代码
                case "5.2":
                    iisEdition = "IIS6";
                    break;

                //windows vista 32 64
                //windows Server 2008 32 64
                //共用一个IIS解决方案代码
                case "6.0":
                    iisEdition = "IIS7";
                    break;

                //windows server 2008R2 32 64
                case "6.1":
                    iisEdition = "IIS7";
                    break;

                default:
                    break;
            }

            return iisEdition;
        }
    }
}
