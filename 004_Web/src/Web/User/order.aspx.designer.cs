namespace Web.User
{
    public partial class order
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
