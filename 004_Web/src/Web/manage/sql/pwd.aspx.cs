/*
 * Lets the logged-in SQL user change their database password. Every request resolves the user from
 * the SQL-user cookie and loads their row. A GET hands that row to th. A POST validates the two
 * submitted passwords and asks the user's server to change the login's password through
 * Fast.SendMsg; it then stores the new password DES-encrypted in the local record.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Web.Lib;

using CommonLib;
using CommonLib.Enums;

namespace Web.manage.sql
{
    public class pwd : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The path is lowercased before "/manage/sql/pwd.aspx" is replaced with "/pwd.aspx",
            // so the match does not depend on the casing of the request.
            string action = Fast.GetLoginUser(CookiesType.Control_SQLUser.ToString(), Request.Path.ToLower().Replace("/manage/sql/pwd.aspx", "/pwd.aspx"));
            BLL.SQLUser bhu = new BLL.SQLUser();
            var model = bhu.GetList(Help.Decode("Kg=="), -1, Help.Decode("bG9naW5uYW1lID0n") + (action ?? "").Replace("'", "''") + Help.Decode("JyA="), Help.Decode("MTE=")).Tables[0].Rows;
            #region 修改
            if (Request.HttpMethod.ToLower() == "post")
            {
                string password = CommonLib.GetRequest.GetString(Help.Decode("5L4/24Mw1y+J48BH"), Method.Form);
                string password2 = CommonLib.GetRequest.GetString(Help.Decode("5bnT8QoK9noJ5V+g0axB1T+I4hnO"), Method.Form);

                // The password must be non-empty and identical, case-sensitively, to the
                // confirmation field.
                if (string.IsNullOrEmpty(password))
                {
                    Fast.ShowMsg(Help.Decode("6ZSZ6K+v"), Help.Decode("5L4/24Mw1y+J48BH5LiN6IO95Li656m66aG76ZSu5bCP57yW77yB"));
                }
                if (password != password2)
                {
                    Fast.ShowMsg(Help.Decode("6ZSZ6K+v"), Help.Decode("5L2/55So5ZKM5bCP57yW5a+G56CB5LiN57u05oyH77yB"));
                }

                #region 修改数据库用户密码
                Model.Servers server = new BLL.Servers().GetModel((int)model[0]["ServerId"]);
                // The payload is admin name, port, decrypted admin password, the user's LoginName
                // and the new plain password, joined by ACTION_API_SplitStr.
                CommonLib.ReturnModel result = Fast.SendMsg(ActionClass.SQL, ActionSQL.ChangePwd, server.Server_SQLAdmin + CommonLib.ConfigKeys.ACTION_API_SplitStr +
                                                                                                server.Server_SQLPort + CommonLib.ConfigKeys.ACTION_API_SplitStr +
                                                                                                Helper.DecryptDES(server.Server_SQLPwd) + CommonLib.ConfigKeys.ACTION_API_SplitStr +
                                                                                                model[0]["LoginName"] + CommonLib.ConfigKeys.ACTION_API_SplitStr +
                                                                                                password, (int)model[0]["ServerId"]);

                if (!result.ReturnState)
                {
                    Fast.ShowMsg(Help.Decode("6ZSZ6K+v"), result.BackInfo.ToString());
                }
                #endregion
                // The remote change is sent before the local record is written, so if Update
                // throws after a successful call, the server holds the new password while
                // LoginPass still decrypts to the old one.
                var modelBean = bhu.GetModel((int)model[0][Help.Decode("SWQ=")]);
                //更改
                modelBean.LoginPass = CommonLib.Helper.EncryptDES(password);
                bhu.Update(modelBean);

                //返回成功
                Fast.ShowMsg(Help.Decode("5oiQ5Yqf"), WebErr.管理员信息修改成功.ToString(), Request.Path.Replace(Help.Decode("YWN0aW9uPXB3ZA=="), Help.Decode("YWN0aW9uPURlZmF1bHRBY3Q=")));
            }
            #endregion
            #region 默认
            else
            {
                th.Put(Help.Decode("S2V5cw=="), model[0]);
                th.Display(Help.Decode("L21hbmFnZS9zcWwvcHdkLmh0bQ=="));
            }
            #endregion
        }

       
    }
}
