namespace Web.AdminManager.IDC
{
    public partial class CPT
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_List;
    }
}
