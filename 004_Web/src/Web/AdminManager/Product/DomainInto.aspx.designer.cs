namespace Web.AdminManager.Product
{
    public partial class DomainInto
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_List;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell Pager;
    }
}
