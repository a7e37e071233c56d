namespace Web.Common.CallBack.YeePay.ForthWith
{
    public partial class CallBack
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
