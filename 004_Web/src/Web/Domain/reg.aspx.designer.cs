namespace Web.Domain
{
    public partial class reg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
