using System.Collections.Specialized;
using System.Web;
using Web.Lib;

namespace Web.CommAPI.SYS
{
    /// <summary>
    /// 系统接口基类:收集请求参数并校验签名
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 表单和地址栏参数
        /// </summary>
        public NameValueCollection Pars = new NameValueCollection();

        public Common()
        {
            HttpRequest request = HttpContext.Current.Request;
            Pars.Add(request.Form);
            Pars.Add(request.QueryString);
        }

        /// <summary>
        /// 签名与Fast.GetSign算出的一致时为真
        /// </summary>
        public bool CheckSign()
        {
            string sign = Pars["sign"];
            return !string.IsNullOrEmpty(sign) && sign == Fast.GetSign(Pars);
        }
    }
}
