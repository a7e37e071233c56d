/*
 * Lets a signed partner change the product key of one of its own enabled domains. The domain is
 * rebuilt from the tlddom and odomain parameters, checked for format and looked up for the member
 * in OpenId. It is then passed with ProductKey to DomainHelper.ChangeProductKey, whose ReturnModel
 * is sent back.
 */
using System;
using System.Linq;
using System.Web;
using CommonLib;

namespace Web.OpenAPI.Domain
{
    public class ChangeProductKey : Common, IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            // The two parts are joined for the format check but matched separately against the
            // tldomain and Odomain columns, with single quotes doubled for the SQL text.
            string pre = Pars["tlddom"];
            string top = Pars["odomain"];
            string dd = pre + top;
            if (!Helper.CheckRegex(dd, RegexString.RegEx_Domain))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.域名格式不正确.ToString();
                Lib.Fast.ShowMsg(ret);
            }
            BLL.DomainUser bdu = new BLL.DomainUser();
            System.Data.DataRowCollection drc = new BLL.Order().GetList("ControlId as " + BLL.DomainUser_Attr._Id + ", " + BLL.DomainUser_Attr._ClassType, -1, "UserId=" + OpenId + " and ClassType=" + (int)CommonLib.Enums.ClassType.Domain + " and ControlId in (select id from " + CommonLib.Configs.TablePrefix + "DomainUser where Domain='" + (pre ?? "").Replace("'", "''") + "' and DomainRoot='" + (top ?? "").Replace("'", "''") + "')", "").Tables[0].Rows;
            if (drc.Count <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.找不到域名或无管理权限.ToString();
                Lib.Fast.ShowMsg(ret);
            }
            int DomainHostUserProductType = (int)drc[0][BLL.DomainUser_Attr._ClassType];
            string ProductKey = Pars["ProductKey"];
            Model.DomainUser model = bdu.GetModel((int)drc[0][BLL.DomainUser_Attr._Id]);
            ret = API.Domain.DomainHelper.ChangeProductKey(model, ProductKey);
            Lib.Fast.ShowMsg(ret);
        }

        public bool IsReusable
        {
            get
            {
                // false makes ASP.NET create a new handler for each request, which Common's
                // constructor needs because it reads the current request when built.
                return false;
            }
        }
    }
}
