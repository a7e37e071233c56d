/*
 * Checks the request's signature and, for Action "changeEndTime", changes a mail domain's end date
 * on its mail server. The MailUser row supplies the domain and ServerId, and the Servers record
 * supplies the mail URL and the encrypted server password. These values and the new date are
 * joined with ConfigKeys.ACTION_API_SplitStr and sent as a MailSrc changeEnddate command, and the
 * reply is passed to Fast.ShowMsg.
 */
using System;
using System.Linq;
using System.Web;
using System.Runtime.CompilerServices;
using CommonLib;
using Web.Lib;

namespace Web.CommAPI.SYS
{
    /// <summary>
    /// mail 的摘要说明
    /// </summary>
    public class Mail : Common, IHttpHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeDomainEndTime()
        {
            ReturnModel rm = new ReturnModel();
            int id = GetRequest.GetInt32("Id", Method.GetAndPost, 0);
            // A missing EndTime falls back to the 2000-01-01 sentinel, which the next check
            // rejects; that exact date therefore cannot be set.
            DateTime endTime = GetRequest.GetDateTime("EndTime", Method.GetAndPost, DateTime.Parse("2000-01-01"));
            if (endTime == DateTime.Parse("2000-01-01"))
            {
                rm.ReturnState = false;
                rm.BackInfo = "time err";
                Fast.ShowMsg(rm);
            }
            // id is an int, so the filter is a plain numeric comparison such as "id=5".
            System.Data.DataRowCollection drc = new BLL.MailUser().GetList("id=" + id).Tables[0].Rows;
            if (drc.Count <= 0)
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.找不到产品用户信息;
                Fast.ShowMsg(rm);
            }
            Model.Servers server = new BLL.Servers().GetModel((int)drc[0]["ServerId"]);
            System.Text.StringBuilder data = new System.Text.StringBuilder();
            data.Append(server.Server_MailUrl);
            data.Append(ConfigKeys.ACTION_API_SplitStr);
            // The server password is stored DES-encrypted and is decrypted here, because the mail
            // server expects it in the payload.
            data.Append(CommonLib.Helper.DecryptDES(server.ServerPass));
            data.Append(ConfigKeys.ACTION_API_SplitStr);
            data.Append(drc[0]["Domain"]);
            data.Append(ConfigKeys.ACTION_API_SplitStr);
            // The payload order is mail URL, password, domain, end date, and the date carries no
            // time part.
            data.Append(endTime.ToString("yyyy-MM-dd"));
            rm = Fast.SendMsg(Enums.ActionClass.MailSrc, Enums.ActionMail.changeEnddate, data.ToString(), (int)drc[0]["ServerId"]);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            ReturnModel rm = new ReturnModel();
            if (!CheckSign())
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.签名失败;
                Fast.ShowMsg(rm);
            }
            string Action = GetRequest.GetString("Action", Method.GetAndPost, "");
            switch (Action)
            {
                case "changeEndTime":
                    ChangeDomainEndTime();
                    break;
                default:
                    rm.ReturnState = false;
                    rm.BackInfo = WebErr.参数错误;
                    Fast.ShowMsg(rm);
                    break;
            }
        }

        public bool IsReusable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }
    }
}
