namespace Web.manage.host
{
    public partial class logout
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
