namespace Web.AdminManager.Finance
{
    public partial class MoneyCard
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ui_Info;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ui_Edit;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ui_List;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell Pager;
    }
}
