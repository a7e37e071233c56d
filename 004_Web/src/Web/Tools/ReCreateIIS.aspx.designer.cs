namespace Web.Tools
{
    public partial class ReCreateIIS
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Login;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateAppPool;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_IsCreateAppNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_AllAppNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateAppPoolOK;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateSite;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_IsCreateSiteNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_AllSiteNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateSiteOK;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateVPath;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_IsCreateVPathNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_AllVPathNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_ReCreateVPathOK;
    }
}
