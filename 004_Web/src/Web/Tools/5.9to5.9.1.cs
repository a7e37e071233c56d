using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BLL;
using Model;

namespace Web.Tools
{
    /// <summary>
    /// 5.3升级到5.4
    /// </summary>
    public class _5__93to5__94 : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsPostBack)
            {

               
                #region  上述未安装过5.2版的客户，执行本句 

                string s = System.IO.File.ReadAllText(Server.MapPath("Res5.3.5.9to5.9.1.txt"));
                DBUtility.DbHelperSQL.ExecuteSql(s);

                #endregion

                // This is reached only if the script ran without throwing.
                Lib.Fast.ShowMsg("更新成功！");



            }





        }
    }
}
