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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelAccess()
        {
            string userName = GetRequest.GetString("UserName", Method.GetAndPost, "");
            System.Data.DataRowCollection drc = new BLL.MySQLUser().GetList("*", -1, "UserName='" + userName.Replace("'", "''") + "'", "").Tables[0].Rows;
            Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.DeleteHost,
                drc[0]["HostIP"] + "," +
                drc[0]["HostPort"] + "," +
                drc[0]["UserName"] + "," +
                drc[0]["Host"] + "," +
                drc[0]["DbName"], (int)drc[0]["ServerId"]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetACL()
        {
            string userName = GetRequest.GetString("UserName", Method.GetAndPost, "");
            System.Data.DataRowCollection drc = new BLL.SQLUser().GetList("*", -1, "UserName='" + userName.Replace("'", "''") + "'", "").Tables[0].Rows;
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.SetHostACL,
                drc[0]["HostIP"] + "," +
                drc[0]["HostPort"] + "," +
                drc[0]["UserName"] + "," +
                drc[0]["Host"] + "," +
                drc[0]["DbName"], (int)drc[0]["ServerId"]);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetUsedSpace()
        {
            string dbName = GetRequest.GetString("DbName", Method.GetAndPost, "");
            System.Data.DataRowCollection drc = new BLL.SQLUser().GetList("*", -1, "DbName='" + dbName.Replace("'", "''") + "'", "").Tables[0].Rows;
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.MySQLSrc,
                Enums.ActionMySQL.GetUsedSpace,
                drc[0]["HostIP"] + "," +
                drc[0]["HostPort"] + "," +
                drc[0]["UserName"] + "," +
                drc[0]["Password"] + "," +
                drc[0]["DbName"], (int)drc[0]["ServerId"]);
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
