namespace Web.User
{
    public partial class changepwd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
