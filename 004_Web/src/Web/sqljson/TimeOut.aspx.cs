using System;
using CommonLib;
using Web.Lib;

namespace Web.sqljson
{
    /// <summary>
    /// SQL Server续费后恢复登录的权限(OrderControl.SQL.Renew调用)
    /// </summary>
    public class TimeOut : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.ContentType = "text/plain";
            if (!new CommAPI.SYS.Common().CheckSign())
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.签名失败));
            }
            Model.SQLUser user = new BLL.SQLUser().GetModel(GetRequest.GetInt32("ControlId", Method.GetAndPost, 0));
            if (user == null)
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.找不到产品用户信息));
            }
            Model.Servers server = new BLL.Servers().GetModel(user.ServerId);
            Fast.ShowMsg(Fast.SendMsg(Enums.ActionClass.Control, Enums.ActionSQL.添加权限,
                server.Server_SQLAdmin + ConfigKeys.ACTION_API_SplitStr + server.Server_SQLPort + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(server.Server_SQLPwd) + ConfigKeys.ACTION_API_SplitStr +
                user.LoginName + ConfigKeys.ACTION_API_SplitStr + user.DBName, user.ServerId));
        }
    }
}
