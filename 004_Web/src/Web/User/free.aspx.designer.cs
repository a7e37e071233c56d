namespace Web.User
{
    public partial class free
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
