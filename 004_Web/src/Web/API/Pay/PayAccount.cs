using System.Configuration;

namespace Web.API.Pay
{
    /// <summary>
    /// 支付接口的帐号(后台"接口设置"中当前代理的在线支付接口)和网关地址(Web.config)
    /// </summary>
    internal static class PayAccount
    {
        public static Model.APISetting Get(CommonLib.API.Pay_APIType type)
        {
            return new BLL.APISetting().GetModel("APIType=" + (int)type + " and UseType=" + (int)CommonLib.API.APIUseType.在线支付接口
                + " and AgentUserId=" + BLL.SysApplication.AgentUser()) ?? new Model.APISetting();
        }

        public static string Key(Model.APISetting account)
        {
            return string.IsNullOrEmpty(account.APIPassWord) ? "" : CommonLib.Helper.DecryptDES(account.APIPassWord);
        }

        /// <summary>
        /// 网关地址:appSettings中的PayGateway_名称,没有时为本机
        /// </summary>
        public static string Gateway(string name)
        {
            return ConfigurationManager.AppSettings["PayGateway_" + name] ?? "http://127.0.0.1/PayGateway/" + name;
        }

        /// <summary>
        /// 自动提交到网关的表单
        /// </summary>
        public static string AutoSubmitForm(string action, System.Collections.Generic.IDictionary<string, string> pars)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("<form id='payform' action='" + System.Web.HttpUtility.HtmlAttributeEncode(action) + "' method='post'>");
            foreach (System.Collections.Generic.KeyValuePair<string, string> p in pars)
            {
                sb.Append("<input type='hidden' name='" + p.Key + "' value='" + System.Web.HttpUtility.HtmlAttributeEncode(p.Value) + "'/>");
            }
            return sb.Append("</form><script>document.getElementById('payform').submit();</script>").ToString();
        }
    }
}

namespace Web.API.Service
{
    /// <summary>
    /// 域名接口调用前的检查;没有需要检查的状态
    /// </summary>
    public static class EncryptDES
    {
        public static void CheckState()
        {
        }
    }
}
