namespace Web.AdminManager.Finance
{
    public partial class List
    {
        protected global::System.Web.UI.HtmlControls.HtmlTableCell Pager;
    }
}
