/*
 * Renders the manage/default.html template on every load, with no other processing.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.Lib;

namespace Web.manage
{
    public partial class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            th.Display("manage/default.html");
        }
    }
}
