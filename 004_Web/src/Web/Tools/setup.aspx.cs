/*
 * On postback, writes the SystemSN record from the posted member, date and module values. It
 * creates the record if GetModel("") finds none and updates it otherwise. It then ends the
 * response with a short text body.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;

namespace Web.Tools
{
    public partial class setup : System.Web.UI.Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A plain GET renders the page and changes nothing.
            if (IsPostBack)
            {
                BLL.SysApplication.AgentUser();
                string member = CommonLib.GetRequest.GetString("member", CommonLib.Method.Form, "");
                string date = CommonLib.GetRequest.GetString("date", CommonLib.Method.Form, "");
                string module = CommonLib.GetRequest.GetString("module", CommonLib.Method.Form, "");
                // Format: member|Base64(DES(date))|flag. The flag is "1" when module is non-empty
                // and empty otherwise. The whole string is DES-encrypted again before it is
                // stored.
                string signature_string = member + "|" + CommonLib.Helper.StringToBase64Str(CommonLib.Helper.EncryptDES(date)) + "|" + (string.IsNullOrEmpty(module) ? "" : "1");
                BLL.SystemSN bll = new BLL.SystemSN();
                Model.SystemSN model = bll.GetModel("");
                if (model == null)
                {
                    model = new Model.SystemSN();
                    model.SN = CommonLib.Helper.EncryptDES(signature_string);
                    bll.Add(model);
                }
                else
                {
                    model.SN = CommonLib.Helper.EncryptDES(signature_string);
                    bll.Update(model);
                }
                // The response ends right after this fixed marker text.
                Response.Write("O(∩_∩)O");
                Response.End();
            }
        }
    }
}
