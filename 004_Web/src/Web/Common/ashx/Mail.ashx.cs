using System;
using System.Net;
using System.Web;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;

namespace Web.Common.ashx {
    public class Mail : IHttpHandler {
        public void ProcessRequest(HttpContext context) {
            context.Response.ContentType = "text/plain";
            String action = GetRequest.GetString("action", Method.Post);
            switch (action) {
                case "SendMail":
                    Fast.GetLoginUser(CookiesType.Admin_User.ToString(), "");
                    String smtpserver = GetRequest.GetString("serverIp", Method.Post);
                    Int32 sendport = GetRequest.GetInt32("serverPort", Method.Post, 2390);
                    String sendmail = GetRequest.GetString("serverUser", Method.Post);
                    String username = GetRequest.GetString("username", Method.Post);
                    String password = GetRequest.GetString("password", Method.Post);
                    IPAddress serverAddress;
                    if (!IPAddress.TryParse(smtpserver, out serverAddress)) {
                        context.Response.Write("Invalid server IP address");
                        context.Response.End();
                        break;
                    }
                    IPEndPoint sendEp = new IPEndPoint(serverAddress, sendport);
                    ReturnModel sendMailModel = Fast.SendMsg(ActionClass.Mail, ActionMail.SendMail, password + ConfigKeys.ACTION_API_SplitStr + username + ConfigKeys.ACTION_API_SplitStr + sendmail, sendEp, sendmail);
                    if (sendMailModel.ReturnState) {
                        context.Response.Write("OK");
                    } else {
                        context.Response.Write(sendMailModel.BackInfo);
                    }
                    context.Response.End();
                    break;
                default:
                    break;
            }
        }

        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
