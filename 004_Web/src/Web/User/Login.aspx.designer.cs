namespace Web.User
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
