namespace Web.User
{
    public partial class activation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
