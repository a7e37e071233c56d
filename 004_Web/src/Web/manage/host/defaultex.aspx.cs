/*
 * Runs the capacity-expansion page for a logged-in FTP host user. The user comes from the
 * Control_FtpUser cookie, and that user's HostUser row supplies UserPath, ServerId and
 * DefaultExIds. A GET lists the expansion templates whose IDs appear in DefaultExIds. A POST
 * checks the session captcha, loads the chosen DefaultExTemp, and sends its ExFloder with the
 * user's path to the host server. The query action "Error" shows the ExInfo text of a template by
 * id.
 */
namespace Web.manage.host
{
    using CommonLib;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Web.Lib;

    public class defaultex : PageBase
    {
        /// <summary>
        /// Data access for the host user's record (path, server and allowed template IDs).
        /// </summary>
        protected BLL.HostUser BHU=new BLL.HostUser();
        /// <summary>
        /// Data access for the expansion templates listed on the page and used by a POST.
        /// </summary>
        protected BLL.DefaultExTemp BEXT = new BLL.DefaultExTemp();
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {


            string user = Lib.Fast.GetLoginUser(Lib.CookiesType.Control_FtpUser.ToString(), Request.Path.ToLower().Replace("/manage/host/defaultex.aspx", "/"));


            // Checked before any POST handling; an unknown or missing id shows a generic
            // unknown-error message.
            if (Request.QueryString["action"] == "Error")
            {
                int id = GetRequest.GetInt32("id", Method.Query, 0);
                Model.DefaultExTemp deft = BEXT.GetModel(id);
                if (deft != null)
                {
                    Lib.Fast.ShowMsg(deft.ExInfo);
                }
                else
                {
                    Lib.Fast.ShowMsg("未知错误！");
                }
            }

            var dr = BHU.GetList("FtpUser='" + user.Replace("'", "''") + "'").Tables[0].Rows;

            if (Request.HttpMethod.ToLower() == "post")
            {
                string CheckCode = GetRequest.GetString("CheckCode", Method.FormOrQueryString, "");
                // The post fails when the session holds no code or when the typed code differs
                // from it; the comparison is exact and case-sensitive.
                if (Session["CheckCode"] == null || CheckCode != Session["CheckCode"].ToString())
                    Fast.ShowMsg("扩容失败", "验证码错误！", "");

                int id = GetRequest.GetInt32("id", Method.FormOrQueryString, 0);
                Model.DefaultExTemp deft = BEXT.GetModel(id);
                if (deft == null)
                    Fast.ShowMsg("扩容失败", "没有扩容模板！", "");

                // The payload is the user's UserPath, the split string, and the template's
                // ExFloder, sent to the server in the row's ServerId.
                ReturnModel backmodel = Fast.SendMsg(Enums.ActionClass.Host, Enums.ActionHost.扩容, dr[0]["UserPath"] + CommonLib.ConfigKeys.ACTION_API_SplitStr + deft.ExFloder, (int)dr[0]["ServerId"]);
                if (!backmodel.ReturnState) Fast.ShowMsg("扩容失败", "外围设备错误原因:" + backmodel, "");
                // On success the user is sent to the path with ".aspx" replaced by "/", e.g.
                // "/manage/host/defaultex.aspx" becomes "/manage/host/defaultex/".
                Fast.ShowMsg("操作成功", "扩容成功！", Request.Path.Replace(".aspx", "/"));
            }
            else
            {
                dl_PutCapacityList(dr);
            }

            th.Put("Model", dr[0]);
            th.Display("defaultex.htm");
        }

        private void dl_PutCapacityList(DataRowCollection dr)
        {
            // A null, DBNull or empty DefaultExIds gives the condition "1=2", which matches no
            // templates; otherwise the value goes into an IN list, e.g. "3,5" gives " ID in
            // (3,5)".
            th.Put("CapacityList", BEXT.GetList(string.IsNullOrEmpty(dr[0]["DefaultExIds"] as string) ? "1=2" : " ID in (" + dr[0]["DefaultExIds"] + ")"));
        }
    }
}
