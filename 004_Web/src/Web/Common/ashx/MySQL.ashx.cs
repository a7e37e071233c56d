using System;
using System.Net;
using System.Web;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;

namespace Web.Common.ashx {
    public class MySQL : IHttpHandler {
        public void ProcessRequest(HttpContext context) {
            context.Response.ContentType = "text/plain";
            String action = GetRequest.GetString("action", Method.Post);
            switch (action) {
                case "SendData":
                    Fast.GetLoginUser(CookiesType.Admin_User.ToString(), "");
                    String serverIp = GetRequest.GetString("serverIp", Method.Post);
                    Int32 serverPort = GetRequest.GetInt32("serverPort", Method.Post, 2390);
                    String serverUser = GetRequest.GetString("serverUser", Method.Post);
                    IPAddress serverAddress;
                    if (!IPAddress.TryParse(serverIp, out serverAddress)) {
                        Fast.ShowMsg("Invalid server IP address");
                        break;
                    }
                    IPEndPoint SocketEp = new IPEndPoint(serverAddress, serverPort);
                    String server = GetRequest.GetString("server", Method.Post, "localhost");
                    String serverPassword = GetRequest.GetString("serverPassword", Method.Post);
                    String database = GetRequest.GetString("database", Method.Post, "");
                    Int32 port = GetRequest.GetInt32("port", Method.Post, 3306);
                    ReturnModel sendMailModel = Fast.SendMsg(ActionClass.GogsMySQL, ActionMySQL.MySqlData, server + ConfigKeys.ACTION_API_SplitStr + port + ConfigKeys.ACTION_API_SplitStr + serverPassword + ConfigKeys.ACTION_API_SplitStr + database, SocketEp, serverUser);
                    if (sendMailModel.ReturnState) {
                        Fast.ShowMsg("OK");
                    } else {
                        Fast.ShowMsg(sendMailModel.BackInfo.ToString());
                    }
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
