using System.Web;

namespace BLL
{
    /// <summary>
    /// 当前站点的代理
    /// </summary>
    public class SysApplication
    {
        /// <summary>
        /// 访问域名绑定(Setting.BindDomain,以|分隔)的代理Id,没有绑定时为第一个站点设置的代理
        /// </summary>
        public static int AgentUser()
        {
            string host = HttpContext.Current == null ? "" : HttpContext.Current.Request.Url.Host.ToLower();
            System.Collections.Generic.List<Model.Setting> list = new Setting().GetModelList("", "id");
            foreach (Model.Setting setting in list)
            {
                if (("|" + (setting.BindDomain ?? "").ToLower() + "|").Contains("|" + host + "|"))
                {
                    return setting.AgentUserId;
                }
            }
            return list.Count > 0 ? list[0].AgentUserId : 1;
        }
    }

    /// <summary>
    /// 缓存名(与PageBase中的一致)
    /// </summary>
    public class Cache
    {
        public const string Success_Chche_Name = "Cache_SuccessList";
    }
}
