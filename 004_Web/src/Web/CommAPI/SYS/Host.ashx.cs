/*
 * Checks a request's signature and then runs one host operation chosen by the "Action" parameter.
 * Each operation loads a HostUser record and sends a HostSrc command to the server named by that
 * record's ServerId through Fast.SendMsg. The command's fields are joined with
 * ConfigKeys.ACTION_API_SplitStr, and the server's ReturnModel is passed to Fast.ShowMsg. The
 * handler keeps no state of its own between these methods; each one reads its own request
 * parameters.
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
    /// host 的摘要说明
    /// </summary>
    public class Host : Common, IHttpHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSpace()
        {
            ReturnModel rm = new ReturnModel();
            string userName = GetRequest.GetString("HostName", Method.GetAndPost, "");
            // The host name is read from the query or the form, with an empty default, and must
            // match RegexString.Regex_EnUserName before it is used.
            if (!System.Text.RegularExpressions.Regex.IsMatch(userName, RegexString.Regex_EnUserName))
            {
                rm.ReturnState = false;
                rm.BackInfo = "用户名格式不正确" + WebErr.用户名格式不正确.ToString();
                Fast.ShowMsg(rm);
            }
            string password = GetRequest.GetString("Pass", Method.GetAndPost, "");
            // Each single quote is doubled so that the name stays inside the quoted SQL literal.
            // For example, O'Neil becomes HostName='O''Neil'.
            Model.HostUser model = new BLL.HostUser().GetModel("HostName='" + userName.Replace("'", "''") + "'");
            if (model == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = "找不到用户信息";
                Fast.ShowMsg(rm);
            }
            // The payload is "userName{split}password", and it goes to the server stored on the
            // host record, not to a fixed server.
            ReturnModel sm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.getFileDirSize, userName + ConfigKeys.ACTION_API_SplitStr + password, model.ServerId);
            Fast.ShowMsg(sm);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopHost()
        {
            string userName = GetRequest.GetString("HostName", Method.GetAndPost, "");
            // stopType falls back to 0 when the parameter is absent.
            int stopType = GetRequest.GetInt32("stopType", Method.GetAndPost, 0);
            Model.HostUser model = new BLL.HostUser().GetModel("HostName='" + userName.Replace("'", "''") + "'");
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.stopHost, model.HostName + ConfigKeys.ACTION_API_SplitStr + stopType, model.ServerId);
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopOutSpace()
        {
            int intid = GetRequest.GetInt32("Id", Method.GetAndPost, 0);
            Model.HostUser model = new BLL.HostUser().GetModel(intid);
            // Asks the host's server for the directory size of the FTP user. The payload carries
            // an "ashx" field and ends with a trailing separator.
            ReturnModel rm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.getFileDirSize, model.FtpUser + ConfigKeys.ACTION_API_SplitStr + "ashx" + ConfigKeys.ACTION_API_SplitStr, model.ServerId);
            // BackInfo is parsed as a decimal, with 0 as the default, and divided by 1024 twice
            // before it is compared with Space. For example, 524288000 gives 500.
            decimal usedSpace = ToObj.GetDecimal(rm.BackInfo.ToString(), 0) / 1024 / 1024;
            // A Space of 0 never triggers the stop, however much is used.
            if (model.Space < usedSpace&&model.Space!=0)
            {
                // The same stopHost action that StopHost uses, but with the reason field "space"
                // and the "ashx" marker instead of a numeric stopType.
                rm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.stopHost, model.HostName + ConfigKeys.ACTION_API_SplitStr + "space" + ConfigKeys.ACTION_API_SplitStr + "ashx" + ConfigKeys.ACTION_API_SplitStr, model.ServerId);
                Fast.ShowMsg(rm);
                return;
            }

            // "111".GetType().ToString() yields "System.String", so the last field is that type
            // name. SetWwwRoot builds the same WwwRoot payload.
            string body = model.HostName + ConfigKeys.ACTION_API_SplitStr + "WwwRoot" + ConfigKeys.ACTION_API_SplitStr + model.UserPath + ConfigKeys.ACTION_API_SplitStr + ("111").GetType().ToString();
            Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.setHostState, body, model.ServerId);
            // rm still holds the size-query reply here, so its fields are overwritten to report
            // "Del" with ReturnState false.
            rm.ReturnState = false;
            rm.BackInfo = "Del";
            Fast.ShowMsg(rm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWwwRoot()
        {
            ReturnModel rm = new ReturnModel();
            int id = GetRequest.GetInt32("Id", Method.GetAndPost, 0);
            int stopType = GetRequest.GetInt32("stopType", Method.GetAndPost, 0);
            Model.HostUser model = new BLL.HostUser().GetModel(id);

            if (model == null)
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.找不到产品用户信息;
                Fast.ShowMsg(rm);
            }
            System.Text.StringBuilder data = new System.Text.StringBuilder();
            data.Append(model.HostName);
            data.Append(ConfigKeys.ACTION_API_SplitStr);
            data.Append("WwwRoot" + ConfigKeys.ACTION_API_SplitStr);
            data.Append(model.UserPath + ConfigKeys.ACTION_API_SplitStr);
            string msg = "";
            // Appends "System.String", the type name of the empty string, to match the payload
            // built in StopOutSpace.
            data.Append(msg.GetType().ToString());
            ReturnModel sm = Fast.SendMsg(Enums.ActionClass.HostSrc, Enums.ActionHost.setHostState, data.ToString(), model.ServerId);
            Fast.ShowMsg(sm);
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            ReturnModel rm = new ReturnModel();
            // CheckSign comes from the Common base class and runs before any Action is dispatched.
            if (!CheckSign())
            {
                rm.ReturnState = false;
                rm.BackInfo = WebErr.签名失败;
                Fast.ShowMsg(rm);
            }
            string Action = GetRequest.GetString("Action", Method.GetAndPost, "");
            // The string switch matches Action names exactly and case-sensitively.
            switch (Action)
            {
                case "stopOutSpace":
                    StopOutSpace();
                    break;
                case "stopHost":
                    StopHost();
                    break;
                case "getSpace":
                    GetSpace();
                    break;
                case "setWwwRoot":
                    SetWwwRoot();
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
                // Returning false tells ASP.NET not to reuse a handler instance for a later
                // request.
                return false;
            }
        }
    }
}
