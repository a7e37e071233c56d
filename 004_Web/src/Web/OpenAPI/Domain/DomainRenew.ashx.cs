/*
 * Renews a domain held by the calling user. It joins the name and extension, checks the result
 * against the shared domain regex, and requires a renewal period of at least one year. It then
 * looks up the caller's domain-class order whose DomainUser row matches the name and root. That
 * order's id goes to OrderControl.Helper.ReNew with the year count. On success the reply is the
 * order's stored end date plus those years; otherwise it is the renewal's own BackInfo.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Web.Lib;

namespace Web.OpenAPI.Domain
{
    public class DomainRenew : Common, IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {

            string DomainName = Pars[PostKey.DomainName];
            string DomainExten = Pars[PostKey.DomainExten];
            // A missing or non-numeric year value falls back to 0, which the check below rejects.
            int DomainYear = CommonLib.ToObj.GetInt32(Pars[PostKey.DomainYear], 0);


            string DomainWhole = DomainName + DomainExten;
            if (!CommonLib.Helper.CheckRegex(DomainWhole, CommonLib.RegexString.RegEx_Domain))
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.域名格式不正确;
                Fast.ShowMsg(ret);
            }

            if (DomainYear <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = APIError.续费年限不能小于1;
                Fast.ShowMsg(ret);
            }
            BLL.DomainUser Domain_UserBLL = new BLL.DomainUser();
            // The order must belong to OpenId, be of the Domain class type, and point through
            // ControlId at a DomainUser row whose Domain and DomainRoot equal the request values.
            // SqlText escapes both values before they go into the quoted literals.
            System.Data.DataRowCollection Domain_UserRows = new BLL.Order().GetList("id as Domain_UserOrderID, EndDate as Domain_UserExprisedTime", 1, "UserId = " + OpenId + " and ClassType = " + (int)CommonLib.Enums.ClassType.Domain + " and ControlId in (select id from " + CommonLib.Configs.TablePrefix + "DomainUser where Domain ='" + SqlText(DomainName) + "' and DomainRoot ='" + SqlText(DomainExten) + "')", "").Tables[0].Rows;
            if (Domain_UserRows.Count <= 0)
            {

                ret.ReturnState = false;
                ret.BackInfo = APIError.找不到域名或无管理权限;
                Fast.ShowMsg(ret);
            }

            // Only the first returned row is used.
            int orderid = (int)Domain_UserRows[0]["Domain_UserOrderID"];
            CommonLib.ReturnModel rmodel = Web.OrderControl.Helper.ReNew((int)Domain_UserRows[0]["Domain_UserOrderID"], DomainYear, (int)CommonLib.Enums.DateType.Year);

            if (rmodel.ReturnState)
            {
                ret.ReturnState = true;
                // The date is computed from the end date read before renewal, not re-read
                // afterwards. For example, an end date of 15 March with DomainYear 2 is reported
                // as 15 March two years later. AddYears turns 29 February into 28 February when
                // the target year is not a leap year.
                ret.BackInfo = ((DateTime)Domain_UserRows[0]["Domain_UserExprisedTime"]).AddYears(DomainYear).ToString("yyyy-MM-dd");
                Fast.ShowMsg(ret);
            }
            else
            {
                ret.ReturnState = false;
                ret.BackInfo = rmodel.BackInfo;
                Fast.ShowMsg(ret);

            }
        }

        /// <summary>
        /// Convert.ToString gives an empty string for null, and each single quote is doubled, so
        /// a'b becomes a''b inside a SQL string literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }


        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }


}
