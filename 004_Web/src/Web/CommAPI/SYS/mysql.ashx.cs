/*
 * Checks the request's signature and then sends a MySQL command for a database user or database,
 * chosen by the "Action" parameter. Each action finds a MySQLUser row by login name or database
 * name and loads that row's server. It then prefixes the payload with ServerPars, which gives the
 * server's MySQL admin account, port and decrypted password. Only the first matching row is used.
 * An unknown Action produces no reply.
 */
using System;
using System.Web;
using System.Runtime.CompilerServices;

using CommonLib;
using Web.Lib;

namespace Web.CommAPI.SYS
{
    /// <summary>
    /// mysql 的摘要说明
    /// </summary>
    public class mysql : Common, IHttpHandler
    {
        /// <summary>
        /// 数据库所在服务器的MySQL管理账号、端口、密码(Core的参数开头)
        /// </summary>
        private string ServerPars(Model.Servers server)
        {
            // Ends with a separator so that callers can append further fields straight after it.
            // For example, admin, 3306 and the password become "admin{s}3306{s}pwd{s}".
            return server.Server_MySQLAdmin + ConfigKeys.ACTION_API_SplitStr + server.Server_MySQLPort + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(server.Server_MySQLPwd) + ConfigKeys.ACTION_API_SplitStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelAccess()
        {
            string userName = GetRequest.GetString("UserName", Method.GetAndPost, "");
            // Single quotes are doubled to keep the login name inside the quoted literal of the
            // filter.
            System.Data.DataRowCollection drc = new BLL.MySQLUser().GetList("*", -1, "LoginName='" + userName.Replace("'", "''") + "'", "").Tables[0].Rows;
            // Payload: server parameters, then the row's LoginName and DBName, sent to the row's
            // own server.
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.DeleteHost,
                ServerPars(new BLL.Servers().GetModel((int)drc[0]["ServerId"])) +
                drc[0]["LoginName"] + ConfigKeys.ACTION_API_SplitStr +
                drc[0]["DBName"], (int)drc[0]["ServerId"]);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetACL()
        {
            string userName = GetRequest.GetString("UserName", Method.GetAndPost, "");
            System.Data.DataRowCollection drc = new BLL.MySQLUser().GetList("*", -1, "LoginName='" + userName.Replace("'", "''") + "'", "").Tables[0].Rows;
            // Same lookup and payload shape as DelAccess, but with the SetHostACL action.
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.SetHostACL,
                ServerPars(new BLL.Servers().GetModel((int)drc[0]["ServerId"])) +
                drc[0]["LoginName"] + ConfigKeys.ACTION_API_SplitStr +
                drc[0]["DBName"], (int)drc[0]["ServerId"]);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetUsedSpace()
        {
            string dbName = GetRequest.GetString("DbName", Method.GetAndPost, "");
            // Here the row is found by database name rather than by login name.
            System.Data.DataRowCollection drc = new BLL.MySQLUser().GetList("*", -1, "DBName='" + dbName.Replace("'", "''") + "'", "").Tables[0].Rows;
            Model.Servers server = new BLL.Servers().GetModel((int)drc[0]["ServerId"]);
            // The server's MySQL data path is placed between the server parameters and DBName.
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.GetUsedSpace,
                ServerPars(server) +
                server.Server_MySQLDataPath + ConfigKeys.ACTION_API_SplitStr +
                drc[0]["DBName"], (int)drc[0]["ServerId"]);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            ReturnModel rm = new ReturnModel();
            context.Response.ContentType = "text/plain";
            if (!CheckSign())
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.签名失败;
                Fast.ShowMsg(rm);
            }
            string Action = GetRequest.GetString("Action", Method.GetAndPost, "");
            switch (Action)
            {
                case "setACL":
                    SetACL();
                    break;
                case "getUsedSpace":
                    GetUsedSpace();
                    break;
                case "delaccess":
                    DelAccess();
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
