/*
 * Handles the page-settings form for the logged-in host user. A GET renders the settings template
 * with the user's newest account row. A POST sends the default-document list and then the
 * custom-error setting to the host agent, saves each one to the account record, and ends by
 * pointing the user to manage.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using Web.Lib;
using System.IO;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Model;
using BLL;
using CommonLib.Enums;

namespace Web.manage.host
{
    public partial class pageset : PageBase
    {
        protected BLL.HostUser BHU = new BLL.HostUser();
        protected void Page_Load(object sender, EventArgs e)
        {
            string pageName = CommonLib.GetRequest.GetString("pagename");
            string user = Fast.GetLoginUser(CookiesType.Control_FtpUser.ToString(), Request.Path.ToLower().Replace("/manage/host/pageset.aspx", ""));
            // Backslashes and single quotes are doubled because the user name is spliced straight
            // into the where clause. Only the newest row by id is used after that.
            string safeUser = (user ?? "").Replace("\\", "\\\\").Replace("'", "''");
            DataRowCollection HostUsers = BHU.GetList("FtpUser='" + safeUser + "' order by id desc").Tables[0].Rows;
            if (Request.HttpMethod.ToLower() == "post")
            {
                Model.HostUser model = BHU.GetModel((int)HostUsers[0]["id"]);
                // Carets are stripped, as the agent message once used them as field separators.
                string bindFromDomain = (CommonLib.GetRequest.GetString("defaultDOC", Method.NoXssPost) ?? "").Replace("^", "");
                var result = Fast.SendMsg(ActionClass.Update, ActionHost.UpdateHostServerDefaultFile, (string)HostUsers[0]["HostName"] + CommonLib.ConfigKeys.ACTION_API_SplitStr + "defaultDOC" + CommonLib.ConfigKeys.ACTION_API_SplitStr + bindFromDomain + CommonLib.ConfigKeys.ACTION_API_SplitStr + pageName.GetType().ToString(), (int)HostUsers[0]["ServerId"]);
                if (!result.ReturnState) { Fast.ShowMsg("错误", "代理主机异常：" + result.BackInfo, "");}
                model.defaultDOC = bindFromDomain;
                BHU.Update(model);

                string pageerror = (CommonLib.GetRequest.GetString("customErrors", Method.NoXssPost) ?? "").Replace("^", "");
                var result2 = Fast.SendMsg(ActionClass.Update, ActionHost.UpdateHostServerErrorPage, (string)HostUsers[0]["HostName"] + CommonLib.ConfigKeys.ACTION_API_SplitStr + "HttpErrors" + CommonLib.ConfigKeys.ACTION_API_SplitStr + pageerror + CommonLib.ConfigKeys.ACTION_API_SplitStr + pageName.GetType(), (int)HostUsers[0]["ServerId"]);
                if (!result2.ReturnState) { Fast.ShowMsg("错误", "代理主机异常：" + result2.BackInfo, ""); }
                model.HttpErrors = pageerror;
                BHU.Update(model);

                Fast.ShowMsg("提示", "设置成功！", Request.Path.Replace("pageset.aspx", "manage.aspx"));
            }

            th.Put("userinfo", HostUsers[0]);
            th.Display("manage/host/pageset.htm");
        }
    }
}
