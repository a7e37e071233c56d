/*
 * Shows the member home page with the member's total of Pay-type money log entries.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BLL;
using Web.Lib;
using Web.API.Domain;
using Web.API;
using CommonLib;


namespace Web.User
{
    public partial class _default : MemberInfo
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.MoneyLog mobll = new BLL.MoneyLog();
            decimal sumpay = mobll.SumMoney("userId=" + this.UserId + " AND MoneyType = " + (int)CommonLib.Enums.MoneyType.Pay);
            // The sum is rounded to two places and negated for display, e.g. -123.456 becomes
            // -123.46 and is shown as 123.46.
            th.Put("sumpay", (Math.Round(sumpay, 2) * -1));

            th.Display("user/default.html");
        }
    }
}
