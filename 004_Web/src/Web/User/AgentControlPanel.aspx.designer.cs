namespace Web.User
{
    public partial class AgentControlPanel
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
