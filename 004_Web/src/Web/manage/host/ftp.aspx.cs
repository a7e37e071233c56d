/*
 * Serves the FTP management page for a logged-in host user and runs three posted actions: archive,
 * extract and password change. Page_Load reads the user from the Control_FtpUser cookie and loads
 * that user's HostUser rows, newest first. It passes the rows to the handler picked by the query
 * "action". Each handler builds a payload from the form fields and the row's UserPath or FtpUser,
 * and sends it to the server named by ServerId. The page then fetches the disk total and renders
 * ftpex.htm.
 */
namespace Web.manage.host
{
    using CommonLib;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Web.Lib;

    public class ftp : PageBase
    {
        protected BLL.HostUser BHU = new BLL.HostUser();
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// 改密码
        /// </summary>
        /// <param name="HostUser"></param>
        protected void ChangePWD(DataRowCollection HostUser)
        {

            string Pwd = GetRequest.GetString("Password", Method.FormOrQueryString, "");
            string Pwd1 = GetRequest.GetString("Pwd1", Method.FormOrQueryString, "");
            if (string.IsNullOrEmpty(Pwd))
                Fast.ShowMsg("修改失败", "请输入新密码！", "");
            // Password and Pwd1 are the two entries of the new password and must match exactly.
            if (Pwd != Pwd1)
                Fast.ShowMsg("修改失败", "两次输入的密码不符合！", "");


            // The server is changed first, so the local record is only rewritten once the server
            // call has not reported failure.
            ReturnModel model =
                Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.修改主控端密码, HostUser[0]["FtpUser"] + CommonLib.ConfigKeys.ACTION_API_SplitStr + Pwd, CommonLib.ToObj.GetInt32(HostUser[0]["ServerId"].ToString()));
            if (!model.ReturnState) Fast.ShowMsg("修改失败", model.BackInfo.ToString(), Request.Path.Replace(".aspx", "/"));

            Model.HostUser m = BHU.GetModel((int)HostUser[0]["ID"]);
            // The new password is stored DES-encrypted; the login page decrypts it to compare.
            m.FtpPass = CommonLib.Helper.EncryptDES(Pwd);
            BHU.Update(m);

            Fast.ShowMsg("修改成功", "修改成功,请保存密码！！", Request.Path.Replace(".aspx", "/"));
        }
        /// <summary>
        /// 解压缩
        /// </summary>
        protected void UNRAR(DataRowCollection HostUser)
        {
            string srcFile = GetRequest.GetString("srcFile", Method.FormOrQueryString, "");
            string desPath = GetRequest.GetString("desPath", Method.FormOrQueryString, "");
            // Paths containing "|" are refused before they are joined into the payload.
            if (srcFile.Contains("|") || desPath.Contains("|"))
                Fast.ShowMsg("解压错误", "抱歉,路径中不能包含|", "");

            // The user's own root path; each relative path from the form is placed under it.
            string pwd = HostUser[0]["UserPath"].ToString();
            srcFile = pwd + "\\" + srcFile.Replace("\\", "\\");
            srcFile = srcFile.Replace("//", "\\").Trim('\\');
            // Any ".." in the joined path is refused, including names such as "a..b".
            if (srcFile.Contains(".."))
                Fast.ShowMsg("解压错误", "抱歉,禁止后退到上层文件", "");

            desPath = pwd + "\\" + desPath.Replace("\\", "\\");
            desPath = desPath.Replace("//", "\\").Trim('\\');
            if (desPath.Contains(".."))
                Fast.ShowMsg("解压错误", "抱歉,禁止后退到上层文件", "");

            // The payload is the full source file, the split string, and the full destination
            // folder.
            ReturnModel model = Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.解压缩, srcFile + CommonLib.ConfigKeys.ACTION_API_SplitStr + desPath, (int)HostUser[0]["ServerId"]);
            if (!model.ReturnState) Fast.ShowMsg("解压错误", "外围设备错误原因:" + model, "");
            Fast.ShowMsg("操作成功", "解压缩成功！", Request.Path.Replace(".aspx", "/"));
        }
        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="HostUser"></param>
        protected void RAR(DataRowCollection HostUser)
        {
            string srcFile = GetRequest.GetString("srcFile", Method.FormOrQueryString, "");
            string desPath = GetRequest.GetString("desPath", Method.FormOrQueryString, "");
            if (srcFile.Contains("|") || desPath.Contains("|"))
                Fast.ShowMsg("压缩错误", "抱歉,路径中不能包含|", "");

            string pwd = HostUser[0]["UserPath"].ToString();
            srcFile = pwd + "\\" + srcFile.Replace("\\", "\\");
            srcFile = srcFile.Replace("//", "\\").Trim('\\') + "\\";
            if (srcFile.Contains(".."))
                Fast.ShowMsg("压缩错误", "抱歉,禁止后退到上层文件", "");

            desPath = pwd + "\\" + desPath.Replace("\\", "\\");
            desPath = desPath.Replace("//", "\\").Trim('\\');
            if (desPath.Contains(".."))
                Fast.ShowMsg("压缩错误", "抱歉,禁止后退到上层文件", "");

            var path = desPath.Split('\\');
            // The last backslash-separated segment of the destination is lowercased, so
            // "bk\Site.BAK" passes the ".bak" check.
            var np = path[path.Length - 1].ToLower();
            if (!np.EndsWith(".bak", StringComparison.Ordinal))
                Fast.ShowMsg("压缩错误", "抱歉,压缩文件的后缀需要是.bak", "");


            ReturnModel model = Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.压缩, srcFile + CommonLib.ConfigKeys.ACTION_API_SplitStr + desPath, (int)HostUser[0]["ServerId"]);
            if (!model.ReturnState) Fast.ShowMsg("压缩错误", "外围设备错误原因:" + model, "");
            Fast.ShowMsg("操作成功", "压缩成功！", Request.Path.Replace(".aspx", "/"));
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = GetRequest.GetString("action", Method.Query, "");
            string user = Lib.Fast.GetLoginUser(Lib.CookiesType.Control_FtpUser.ToString(), Request.Path.ToLower().Replace("/manage/host/ftp.aspx", "/"));


            // The sort is part of the condition string and the order argument is empty; newest ID
            // first means dr[0] is the latest record.
            var dr = BHU.GetList("*", -1, "FtpUser='" + user.Replace("'", "''") + "' Order By ID DESC", "").Tables[0].Rows;

            if (Request.HttpMethod.ToLower() == "post")
            {
                // An unknown or missing action does nothing, so the POST falls through to render
                // the page like a GET.
                switch (action)
                {
                    case "RAR":
                        RAR(dr);
                        break;
                    case "UNRAR":
                        UNRAR(dr);
                        break;
                    case "ChangePWD":
                        ChangePWD(dr);
                        break;
                    default:
                        break;

                }
            }


            // The same disk-total request as on default.aspx: the user name followed by the split
            // string.
            ReturnModel diskSum = Lib.Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.GetDiskSum, user + CommonLib.ConfigKeys.ACTION_API_SplitStr, CommonLib.ToObj.GetInt32(dr[0]["ServerId"].ToString()));

            th.Put("Model", dr[0]);
            // BackInfo is divided by 1024 twice and rounded to two decimals, e.g. 1572864 gives
            // 1.5.
            th.Put("DiskSum", Math.Round(CommonLib.ToObj.GetDecimal((diskSum.BackInfo).ToString()) / 1024 / 1024, 2).ToString());
            th.Display("ftpex.htm");
        }
    }
}
