/*
 * Reads the "u", "msg" and "t" query values, passes each through DecryptDES, and exposes the
 * results as protected fields for the page markup to render. Each field starts as an empty string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Web.Common
{
    public partial class Msg : System.Web.UI.Page
    {
        protected string TargetUrl = "";
        protected string msg = "";
        protected string t = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            TargetUrl = CommonLib.GetRequest.GetString("u", CommonLib.Method.Get, "");
            TargetUrl = CommonLib.Helper.DecryptDES(TargetUrl);

            msg = CommonLib.GetRequest.GetString("msg", CommonLib.Method.Get, "");
            msg = CommonLib.Helper.DecryptDES(msg);
            t = CommonLib.GetRequest.GetString("t", CommonLib.Method.Get, "");
            t = CommonLib.Helper.DecryptDES(t);
        }
    }
}
