/*
 * Exposes static IIS site and application pool operations, each of which hands its work to a
 * version-specific manager. The static constructor detects the IIS generation once and stores it
 * in IISEdition. Every method then builds a fresh manager for that call, using IIS6WebManger when
 * the value is "IIS6" and IIS7WebManager otherwise, and passes its arguments through unchanged. No
 * manager instance is kept between calls, so the methods do not depend on being called in any
 * particular order.
 */
using CommonLib;
using CommonLib.Model;
using System.Collections.Generic;

namespace Core.IIS
{
    public class IISHelper
    {
        /// <summary>
        /// Holds the label from IISCommon.GetIISVersionByDri: "IIS6", "IIS7", or an empty string on
        /// an unrecognised OS. It is public and writable, so assigning it changes which manager
        /// every later call uses.
        /// </summary>
        public static string IISEdition;

        /// <summary>
        /// Runs once before the class is first used, so the OS version check is not repeated on
        /// each call.
        /// </summary>
        static IISHelper()
        {
            IISEdition = IISCommon.GetIISVersionByDri();
        }

        /// <summary>
        /// 设置站点属性
        /// </summary>
        /// <param name="SiteName">站点名</param>
        /// <param name="KeyName">属性名</param>
        /// <param name="KeyValue">属性值</param>
        /// <param name="GetTypeStr">类型：具体请见枚举：WebSiteKeyName </param>
        public static ReturnModel SetWebSiteValue(string SiteName, string KeyName, string KeyValue, string GetTypeStr)
        {
            // Starts with the IIS6 manager and replaces it unless the edition is exactly "IIS6".
            // An empty edition from an unrecognised OS therefore also selects IIS7WebManager.
            // Every method below repeats this same selection.
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // GetTypeStr is passed through as text and is not checked here; the manager decides
            // how to interpret it.
            return manager.SetWebSiteValue(SiteName, KeyName, KeyValue, GetTypeStr);
        }

        /// <summary>
        /// 操作应用
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <param name="Method">动作</param>
        /// <returns></returns>
        public static ReturnModel ControlAPPBySiteName(string SiteName, CommonLib.Enums.AppControlMethod Method)
        {
            ReturnModel retmodel = new ReturnModel();
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Callers receive the manager's ReturnModel as it stands.
            return manager.ControlAPPBySiteName(SiteName, Method);
        }

        /// <summary>
        /// 获取站点属性
        /// </summary>
        /// <param name="SiteName"></param>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public static string GetWebSiteValue(string SiteName, string KeyName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // The property value comes back as whatever string the selected manager produces.
            return manager.GetWebSiteValue(SiteName, KeyName);
        }

        /// <summary>
        /// 新建Web站点
        /// <param name="siteInfo"></param>
        /// </summary>
        public static string CreateNewWebSite(WebSite siteInfo)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Joins the manager's integer result and the edition label with a pipe. A result of 5
            // on an IIS7 host returns "5|IIS7", and on an unrecognised OS it returns "5|" because
            // the edition is empty.
            int state = manager.CreateNewWebSite(siteInfo);
            return state + "|" + IISEdition;
        }

        /// <summary>
        /// 获取网站信息
        /// </summary>
        /// <param name="SiteName">网站名称</param>
        /// <returns></returns>
        public static WebSite GetWebSiteInfo(string SiteName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns the WebSite object built by the selected manager for the named site.
            return manager.GetWebSiteInfo(SiteName);
        }

        /// <summary>
        /// 修改网站
        /// </summary>
        /// <param name="SiteName"></param>
        /// <param name="wsim"></param>
        public static ReturnModel UpdateWebSite(string SiteName, WebSite wsim)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // SiteName identifies the existing site, and wsim carries the new settings. Both go to
            // the manager unchanged.
            return manager.UpdateWebSite(SiteName, wsim);
        }

        /// <summary>
        /// 删除站点
        /// </summary>
        /// <param name="siteName">站点名称</param>
        public static void DeleteWebSiteByName(string siteName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns nothing, so any outcome is only what the manager itself does or throws.
            manager.DeleteWebSiteByName(siteName);
        }

        /// <summary>
        /// 启动站点
        /// </summary>
        /// <param name="siteName">站点名称</param>
        public static bool StartWebSite(string siteName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Passes back the manager's boolean for the start request unchanged; StopWebSite below
            // does the same for stopping.
            return manager.StartWebSite(siteName);
        }

        /// <summary>
        /// 停止站点
        /// </summary>
        /// <param name="siteName">站点名称</param>
        public static bool StopWebSite(string siteName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            return manager.StopWebSite(siteName);
        }

        /// <summary>
        /// 是否绑定重复
        /// </summary>
        /// <param name="bindStr">绑定字符串</param>
        /// <param name="HostName"></param>
        /// <returns></returns>
        public static bool BindExists(string[] bindStr, string HostName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // This overload also gives the manager a host name. The overload below checks the
            // binding strings alone.
            return manager.BindExists(bindStr, HostName);
        }

        /// <summary>
        /// 是否绑定重复
        /// </summary>
        /// <param name="bindStr">绑定字符串</param>
        /// <returns></returns>
        public static bool BindExists(string[] bindStr)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Checks only the binding strings, without a host name.
            return manager.BindExists(bindStr);
        }

        /// <summary>
        /// 获取新建网站的ID
        /// </summary>
        /// <returns></returns>
        public static string GetNewWebSiteID()
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns the ID string computed by the selected manager; this class adds no
            // formatting or reservation of its own.
            return manager.GetNewWebSiteID();
        }

        /// <summary>
        /// 建立应用程序池
        /// </summary>
        /// <param name="Model">应用程序数据实体</param>
        public static ReturnModel CreateAppPool(AppPool Model)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // The pool is created by whichever manager matches the detected edition, and the
            // manager's ReturnModel is returned as is.
            return manager.CreateAppPool(Model);
        }


        /// <summary>
        /// 操作应用
        /// </summary>
        /// <param name="appPoolName">应用程序池名称</param>
        /// <param name="Method">动作</param>
        /// <returns></returns>
        public static ReturnModel ControlApp(string appPoolName, CommonLib.Enums.AppControlMethod Method)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Method chooses the action applied to the named application pool; its values come
            // from CommonLib.Enums.AppControlMethod.
            return manager.ControlApp(appPoolName, Method);
        }

        /// <summary>
        /// 获取应用程序池
        /// </summary>
        /// <param name="appPoolName"></param>
        /// <returns></returns>
        public static AppPool GetAppPool(string appPoolName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns the manager's AppPool description of the named pool.
            return manager.GetAppPool(appPoolName);
        }

        /// <summary>
        /// 修改应用程序池
        /// </summary>
        /// <param name="appPoolName"></param>
        /// <param name="Model"></param>
        /// <returns></returns>
        public static bool UpdateAppPool(string appPoolName, AppPool Model)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns the manager's boolean for the update of the named pool with the values in
            // Model.
            return manager.UpdateAppPool(appPoolName, Model);
        }

        /// <summary>
        /// 获取网站ID列表
        /// </summary>
        /// <param name="appPoolName"></param>
        /// <returns></returns>
        public static List<long> GetAppPoolSites(string appPoolName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Returns the IDs of the sites the manager reports for the pool, as 64-bit integers.
            return manager.GetAppPoolSites(appPoolName);
        }

        /// <summary>
        /// 删除应用程序池
        /// </summary>
        /// <param name="PoolName"></param>
        /// <returns></returns>
        public static ReturnModel DelAppPool(string PoolName)
        {
            IISWebManger manager = new IIS6WebManger();

            if (IISEdition != "IIS6")
            {
                manager = new IIS7WebManager();
            }

            // Deletion of the named pool is carried out entirely by the selected manager.
            return manager.DelAppPool(PoolName);
        }
    }
}
