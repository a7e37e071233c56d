/*
 * Helpers shared by the host pages that push IIS changes to the hosting server's agent and store
 * them through the BLL only when the agent reports success. Each helper reads just the first
 * account row, taking its bind ip, port, site name and the ServerId that selects the agent. Domain
 * bindings are sent as the site's Bindings, ip:port:domain entries joined by '|', and a sub-site
 * is created as a site of its own.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;
using Model;
using BLL;
using Newtonsoft.Json;

namespace Web.manage.host
{
    public class PublicClass
    {
        /// <summary>
        /// Rebinds a virtual directory's domains. Domains is a comma-separated list, and
        /// mv.BindDomain is set to that raw list only after the agent accepts it.
        /// </summary>
        public static ReturnModel BindVpathDomain(DataRowCollection HostUser, string Domains, Model.VPath mv)
        {
            string[] servers = new string[] { };
            string[] domain = Domains.Split(',');
            string bindDoMain = "";
            foreach (string doMain in domain)
            {
                bindDoMain += bindDoMain = HostUser[0]["BindIp"] + ":" + HostUser[0]["Port"] + ":" + doMain + "|";
            }
            bindDoMain = bindDoMain.Trim('|'); //服务器端口，域名
            ReturnModel model = Fast.SendMsg(ActionClass.Update, ActionHost.UpdateArrVirtualDirectDomain,
                mv.PathName + ConfigKeys.ACTION_API_SplitStr + "Bindings" + ConfigKeys.ACTION_API_SplitStr + bindDoMain + ConfigKeys.ACTION_API_SplitStr + servers.GetType().ToString(), (int)HostUser[0]["ServerId"]);
            if (model.ReturnState)
            {
                mv.BindDomain = Domains;
                BLL.VPath vp = new BLL.VPath();
                vp.Update(mv);
            }
            return model;
        }
        /// <summary>
        /// Creates a sub-site named after Domain as a site of its own, in the form the agent's
        /// CreateWebSite reads by position (as /Tools/ReCreateIIS.aspx rebuilds sub-sites): name,
        /// bandwidth, binding, default documents, user, password, connections, script maps,
        /// physical path, pool and error pages.
        /// </summary>
        public static ReturnModel CreateVPath(DataRowCollection HostUser, string Domain, string BindPath)
        {
            StringBuilder sb = new StringBuilder();

            //创建虚拟目录
            sb.Append(Domain).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(HostUser[0]["BandWidth"]).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(HostUser[0]["BindIp"] + ":" + HostUser[0]["Port"] + ":" + Domain).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(HostUser[0]["defaultDOC"]).Append(ConfigKeys.ACTION_API_SplitStr);

            //创建虚拟目录应用
            sb.Append(HostUser[0]["FtpUser"]).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(Helper.DecryptDES(HostUser[0]["FtpPass"].ToString())).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(HostUser[0]["IIS"]).Append(ConfigKeys.ACTION_API_SplitStr);
            DotNetEdition edition = DotNetEdition.Net4;
            // The script maps are chosen from the row's ServerId and Scriptmaps, and edition goes in
            // as Net4 by ref.
            string ScriptMaps = Fast.GetServerScriptMaps((int)HostUser[0]["ServerId"], HostUser[0]["Scriptmaps"].ToString(), ref edition);
            sb.Append(ScriptMaps.Replace("null", "")).Append(ConfigKeys.ACTION_API_SplitStr);
            // The sub-site's folder is BindPath under the site's UserPath: /web/img gives UserPath\web\img.
            string phy = (HostUser[0]["UserPath"] + "\\" + BindPath.Replace("/", "\\")).Replace("\\\\", "\\");
            sb.Append(phy).Append(ConfigKeys.ACTION_API_SplitStr);
            Model.AppPoolUser pool = new BLL.AppPoolUser().GetModel((int)HostUser[0]["AppPoolId"]);
            sb.Append(pool == null ? "DefaultAppPool" : pool.AppName).Append(ConfigKeys.ACTION_API_SplitStr);
            sb.Append(HostUser[0]["HttpErrors"]);

            ReturnModel model = Fast.SendMsg(ActionClass.Update, ActionHost.CreateVPath, sb.ToString(), (int)HostUser[0]["ServerId"]);
            if (model.ReturnState)
            {
                // On success BackInfo holds a JSON string array, and its second element is stored
                // as the directory's IIS version.
                string[] arr = JsonConvert.DeserializeObject<string[]>(model.BackInfo.ToString());
                CommonLib.ToObj.GetInt32(arr[0], 0);
                Model.VPath vpath = new Model.VPath();
                vpath.BindDomain = Domain;
                vpath.BindPath = BindPath;
                vpath.HostUserId = (int)HostUser[0]["id"];
                vpath.PathName = Domain;
                vpath.IISVer = arr[1];
                new BLL.VPath().Add(vpath);
            }
            return model;
        }
        /// <summary>
        /// Uses the same domain-list encoding as BindVpathDomain but binds to the user's site. On
        /// success it reloads the HostUser record by id and saves the raw list to Domains.
        /// </summary>
        public static ReturnModel BindHostDomain(DataRowCollection HostUser, string Domains)
        {
            string[] servers = new string[] { };
            string[] domain = Domains.Split(',');
            string bindDoMain = "";
            foreach (string doMain in domain)
            {
                bindDoMain += bindDoMain = HostUser[0]["BindIp"] + ":" + HostUser[0]["Port"] + ":" + doMain + "|";
            }
            bindDoMain = bindDoMain.Trim('|');

            ReturnModel model = Fast.SendMsg(ActionClass.Update, ActionHost.UpdateHostServerDomain,
                HostUser[0]["HostName"] + ConfigKeys.ACTION_API_SplitStr + "Bindings" + ConfigKeys.ACTION_API_SplitStr + bindDoMain + ConfigKeys.ACTION_API_SplitStr + servers.GetType().ToString(), (int)HostUser[0]["ServerId"]);
            if (model.ReturnState)
            {
                BLL.HostUser bhu = new BLL.HostUser();
                Model.HostUser mm = bhu.GetModel((int)HostUser[0]["id"]);
                mm.Domains = Domains;
                bhu.Update(mm);
            }
            return model;
        }
    }
}
