namespace Web.Download
{
    public partial class show
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
