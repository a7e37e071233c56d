using System;
using CommonLib;
using Web.Lib;

namespace Web
{
    /// <summary>
    /// MySQL续费后恢复数据库权限(OrderControl.MySQL.Renew调用)
    /// </summary>
    public class ApiFree : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.ContentType = "text/plain";
            if (!new CommAPI.SYS.Common().CheckSign())
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.签名失败));
            }
            Model.MySQLUser user = new BLL.MySQLUser().GetModel(GetRequest.GetInt32("ControlId", Method.GetAndPost, 0));
            if (user == null || GetRequest.GetString("Act", Method.GetAndPost, "") != "FreeDBMaxSize")
            {
                Fast.ShowMsg(new ReturnModel(false, WebErr.参数错误));
            }
            Model.Servers server = new BLL.Servers().GetModel(user.ServerId);
            Fast.ShowMsg(Fast.SendMsg(Enums.ActionClass.MySQLSrc, Enums.ActionMySQL.SetHostACL,
                server.Server_MySQLAdmin + ConfigKeys.ACTION_API_SplitStr + server.Server_MySQLPort + ConfigKeys.ACTION_API_SplitStr + Helper.DecryptDES(server.Server_MySQLPwd) + ConfigKeys.ACTION_API_SplitStr +
                user.LoginName + ConfigKeys.ACTION_API_SplitStr + user.DBName, user.ServerId));
        }
    }
}
