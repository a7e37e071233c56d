namespace Web.manage.host
{
    public partial class pageset
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
