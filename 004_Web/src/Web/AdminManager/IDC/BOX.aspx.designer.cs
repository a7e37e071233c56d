namespace Web.AdminManager.IDC
{
    public partial class BOX
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Eidt;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_List;
    }
}
