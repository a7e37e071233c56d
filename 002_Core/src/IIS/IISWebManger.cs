/*
 * Declares an abstract base that implements IWebControl entirely through abstract members covering
 * sites, bindings and application pools, so all behaviour comes from derived classes. Results come
 * back in mixed forms: ReturnModel for several control and update calls, and bool for start, stop,
 * binding checks and pool updates.
 */
namespace Core.IIS
{
    using CommonLib;
    using CommonLib.Enums;
    using CommonLib.Model;
    using System.Collections.Generic;

    public abstract class IISWebManger : IWebControl
    {
        public abstract ReturnModel SetWebSiteValue(string SiteName, string KeyName, string KeyValue, string GetTypeStr);
        public abstract ReturnModel ControlAPPBySiteName(string SiteName, AppControlMethod Method);
        public abstract string GetWebSiteValue(string SiteName, string KeyName);
        public abstract int CreateNewWebSite(WebSite siteInfo);
        public abstract WebSite GetWebSiteInfo(string SiteName);
        public abstract ReturnModel UpdateWebSite(string SiteName, WebSite wsim);
        public abstract void DeleteWebSiteByName(string siteName);
        public abstract bool StartWebSite(string siteName);
        public abstract bool StopWebSite(string siteName);
        /// <summary>
        /// The two BindExists overloads differ only by the extra host name argument, and neither
        /// has a body here.
        /// </summary>
        public abstract bool BindExists(string[] bindStr, string HostName);
        public abstract bool BindExists(string[] bindStr);
        public abstract string GetNewWebSiteID();
        public abstract ReturnModel CreateAppPool(AppPool Model);
        public abstract ReturnModel ControlApp(string appPoolName, AppControlMethod Method);
        public abstract AppPool GetAppPool(string appPoolName);
        public abstract bool UpdateAppPool(string appPoolName, AppPool Model);
        public abstract List<long> GetAppPoolSites(string appPoolName);
        public abstract ReturnModel DelAppPool(string PoolName);

        /// <summary>
        /// The protected constructor means only subclasses can construct this type.
        /// </summary>
        protected IISWebManger()
        {
        }
    }
}
