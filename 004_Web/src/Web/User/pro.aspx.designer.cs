namespace Web.User
{
    public partial class pro
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
