namespace Web.Common
{
    public partial class Msg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
