/*
 * Declares ISenderControl, the contract a domain provider implements to register and renew
 * domains, get or change a product key, check names and open management. Register alone answers
 * with a bool. Renew, GetProductKey, ChangeProductKey and GoToManage return a ReturnModel. check
 * takes a Domainname with an array of DomainRoot values and returns a NameValueCollection, whose
 * keys are left to each implementation.
 */
using System.Collections.Specialized;
using CommonLib;
using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using System.IO.Ports;
using Web.OrderControl;
using CommonLib;
using Web.OpenAPI;

namespace Web.API.Domain
{
    public interface ISenderControl
    {
        /// <summary>
        /// 域名注册
        /// </summary>
        /// <returns></returns>
        bool Register();

        /// <summary>
        /// 域名续费
        /// </summary>
        /// <returns></returns>
        ReturnModel Renew();

        /// <summary>
        /// 获取激活码
        /// </summary>
        /// <returns></returns>
        ReturnModel GetProductKey();


        /// <summary>
        /// 更改激活码
        /// </summary>
        /// <returns></returns>
        ReturnModel ChangeProductKey();

        /// <summary>
        /// 域名查询
        /// </summary>
        /// <param name="DomainRoot"></param>
        /// <param name="Domainname"></param>
        /// <returns></returns>
        NameValueCollection check(string[] DomainRoot, string Domainname);

        /// <summary>
        /// 管理域名
        /// </summary>
        /// <returns></returns>
        ReturnModel GoToManage();

    }
}
