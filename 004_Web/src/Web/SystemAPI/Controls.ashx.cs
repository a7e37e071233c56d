using System;
using System.Web;
using CommonLib;
using Web.Lib;

namespace Web.SystemAPI
{
    /// <summary>
    /// 主机续费后恢复站点、子站点和邮局到期时间(OrderControl.Host.Renew调用)
    /// </summary>
    public class Controls : CommAPI.SYS.Common, IHttpHandler
    {
        private void HostDoRenew(Model.HostUser host)
        {
            Fast.ShowMsg(Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.恢复, host.HostName, host.ServerId));
        }

        private void VPathDoRenew(Model.HostUser host)
        {
            ReturnModel rm = new ReturnModel(true, "");
            foreach (Model.VPath path in new BLL.VPath().GetModelList("HostUserId=" + host.id))
            {
                rm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.恢复, path.PathName, host.ServerId);
            }
            Fast.ShowMsg(rm);
        }

        private void RouteDoRenew(Model.HostUser host)
        {
            Model.MailUser mail = new BLL.MailUser().GetModel("FreeClassType=" + Enums.ClassType.VM.GetHashCode() + " AND FreeControlId=" + host.id);
            DateTime endTime = GetRequest.GetDateTime("BuyEndDate", Method.GetAndPost, DateTime.Parse("2000-01-01"));
            if (mail == null || endTime == DateTime.Parse("2000-01-01"))
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.参数错误));
            }
            Model.Servers server = new BLL.Servers().GetModel(mail.ServerId);
            Fast.ShowMsg(Fast.SendMsg(Enums.ActionClass.MailSrc, Enums.ActionMail.changeEnddate, server.Server_MailUrl + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(server.ServerPass) + ConfigKeys.ACTION_API_SplitStr +
                mail.Domain + ConfigKeys.ACTION_API_SplitStr + endTime.ToString("yyyy-MM-dd"), mail.ServerId));
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            if (!CheckSign())
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.签名失败));
            }
            Model.HostUser host = new BLL.HostUser().GetModel(GetRequest.GetInt32("Id", Method.GetAndPost, 0));
            if (host == null)
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.找不到产品用户信息));
            }
            switch (GetRequest.GetString("Action", Method.GetAndPost, ""))
            {
                case "Host_DoRenew":
                    HostDoRenew(host);
                    break;
                case "VPath_DoRenew":
                    VPathDoRenew(host);
                    break;
                case "Route_DoRenew":
                    RouteDoRenew(host);
                    break;
                default:
                    Fast.ShowMsg(new ReturnModel(false, WebErr.参数错误));
                    break;
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
