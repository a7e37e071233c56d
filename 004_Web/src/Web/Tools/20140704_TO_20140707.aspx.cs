/*
 * Performs a one-pass schema migration of the three site tables, entirely inside Page_Load and
 * only on postback. The steps must run in this order: add columns, drop the old column, recreate
 * the views against the new columns, then fill the new columns. Each step is a separate call to a
 * static helper. A failure throws out of Page_Load, so the steps already done stay applied and the
 * later ones never run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.Tools
{
    /// <summary>
    /// Holds no state beyond the designer-bound form, and all of its behavior is in Page_Load.
    /// </summary>
    public class _20140704_TO_20140707 : System.Web.UI.Page
    {
        /// <summary>
        /// Bound to the markup's server form, and submitting that form produces the postback that
        /// Page_Load checks for.
        /// </summary>
        protected HtmlForm form1;

        /// <summary>
        /// Keeps the JIT from inlining Page_Load into its caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // A plain GET only renders the page, while every postback reruns the whole sequence,
            // including issuing new security IDs for every site.
            if (IsPostBack)
            {
                // All three tables get identical column definitions, so the three views below can
                // select SecurityId and ApiUrl the same way.
                Lib.SQLHelper.AddColumn("tb_Sites", "SecurityId", "nvarchar(255)", false, "(N'...')");
                Lib.SQLHelper.AddColumn("tb_SitesMainInfo", "SecurityId", "nvarchar(255)", false, "(N'...')");
                Lib.SQLHelper.AddColumn("tb_SitesProductInfo", "SecurityId", "nvarchar(255)", false, "(N'...')");

                Lib.SQLHelper.AddColumn("tb_Sites", "ApiUrl", "nvarchar(255)", false, "(N'...')");
                Lib.SQLHelper.AddColumn("tb_SitesMainInfo", "ApiUrl", "nvarchar(255)", false, "(N'...')");
                Lib.SQLHelper.AddColumn("tb_SitesProductInfo", "ApiUrl", "nvarchar(255)", false, "(N'...')");

                // These columns are dropped before the views are rebuilt, and the new view
                // definitions below do not select CreateTablesScript.
                Lib.SQLHelper.DelCloumn("tb_Sites", "CreateTablesScript");
                Lib.SQLHelper.DelCloumn("tb_SitesMainInfo", "CreateTablesScript");
                Lib.SQLHelper.DelCloumn("tb_SitesProductInfo", "CreateTablesScript");
                // Each view is recreated only after the columns it names exist, so running these
                // before the AddColumn calls would fail on the unknown SecurityId and ApiUrl
                // columns.
                Lib.SQLHelper.UpdateView("Sitebind_View", @"SELECT dbo.tb_Sites.Id, dbo.tb_Sites.CorpId, dbo.tb_Sites.STypeId, dbo.tb_Sites.SName, dbo.tb_Sites.ProName, dbo.tb_Sites.Url, 
                      dbo.tb_Sites.Sort, dbo.tb_Sites.CreateDate, dbo.tb_Sites.IsActive, dbo.tb_Sites.CodeFilePath, dbo.tb_Sites.SecurityId, dbo.tb_Sites.ApiUrl, 
                      dbo.tb_SiteTypes.Id AS TypeId, dbo.tb_Corporations.CompanyName, dbo.tb_SiteLanguages.Id AS LangId, dbo.tb_SiteLanguages.LangName, 
                      dbo.tb_SiteLanguages.LangCulture, dbo.tb_SiteLanguages.IsActive AS LangActive
FROM         dbo.tb_Sites INNER JOIN
                      dbo.tb_SiteTypes ON dbo.tb_Sites.STypeId = dbo.tb_SiteTypes.Id INNER JOIN
                      dbo.tb_Corporations ON dbo.tb_Sites.CorpId = dbo.tb_Corporations.Id LEFT OUTER JOIN
                      dbo.tb_SiteLanguages ON dbo.tb_Sites.CTypeId = dbo.tb_SiteLanguages.Id");
                Lib.SQLHelper.UpdateView("SitesMainInfo_View", @"SELECT dbo.tb_SitesMainInfo.Id, dbo.tb_SitesMainInfo.SPId, dbo.tb_SitesMainInfo.STypeId, dbo.tb_SitesMainInfo.MyCustomerID, dbo.tb_SitesMainInfo.SName, 
                      dbo.tb_SitesMainInfo.ProName, dbo.tb_SitesMainInfo.Url, dbo.tb_SitesMainInfo.IsEngine,dbo.tb_SitesMainInfo.IPBindId, dbo.tb_SitesMainInfo.Speed, dbo.tb_SitesMainInfo.Sort, dbo.tb_SitesMainInfo.EndDate, 
                      dbo.tb_SitesMainInfo.CreateDate, dbo.tb_SitesMainInfo.IsActive, dbo.tb_SitesMainInfo.CashItem, dbo.tb_SitesMainInfo.SummaryForm, 
                      dbo.tb_SitesMainInfo.SecurityId, dbo.tb_SitesMainInfo.ApiUrl, dbo.tb_IPs.IPAddress, dbo.tb_IPs.IPTitle AS IPBind, dbo.tb_SitePower.Power, 
                      dbo.tb_SitePower.PowerText, dbo.tb_Corporations.CompanyName, dbo.tb_SitesMainInfo.SubSProNum, dbo.tb_SitesMainInfo.SubSCurNum
FROM         dbo.tb_Corporations INNER JOIN
                      dbo.tb_SitesMainInfo ON dbo.tb_Corporations.Id = dbo.tb_SitesMainInfo.SPId LEFT OUTER JOIN
                      dbo.tb_SitePower ON dbo.tb_SitesMainInfo.SiteStatus = dbo.tb_SitePower.PowerId LEFT OUTER JOIN
                      dbo.tb_IPs ON dbo.tb_SitesMainInfo.IPBindId = dbo.tb_IPs.Id");
                Lib.SQLHelper.UpdateView("SitesProductInfo_View", @"SELECT dbo.tb_SitesProductInfo.Id, dbo.tb_SitesProductInfo.SPId, dbo.tb_SitesProductInfo.STypeId, dbo.tb_SitesProductInfo.MyCustomerID, dbo.tb_SitesProductInfo.SName, 
                      dbo.tb_SitesProductInfo.ProName, dbo.tb_SitesProductInfo.Url, dbo.tb_SitesProductInfo.IsEngine, dbo.tb_SitesProductInfo.IPBindId, dbo.tb_SitesProductInfo.Speed, dbo.tb_SitesProductInfo.Sort, dbo.tb_SitesProductInfo.EndDate, 
                      dbo.tb_SitesProductInfo.CreateDate, dbo.tb_SitesProductInfo.IsActive, dbo.tb_SitesProductInfo.CashItem, dbo.tb_SitesProductInfo.SummaryForm, 
                      dbo.tb_SitesProductInfo.SecurityId, dbo.tb_SitesProductInfo.ApiUrl, dbo.tb_IPs.IPAddress, dbo.tb_IPs.IPTitle AS IPBind, dbo.tb_SitePower.Power, 
                      dbo.tb_SitePower.PowerText, dbo.tb_Corporations.CompanyName, dbo.tb_SitesProductInfo.SubSProNum, dbo.tb_SitesProductInfo.SubSCurNum
FROM         dbo.tb_Corporations INNER JOIN
                      dbo.tb_SitesProductInfo ON dbo.tb_Corporations.Id = dbo.tb_SitesProductInfo.SPId LEFT OUTER JOIN
                      dbo.tb_SitePower ON dbo.tb_SitesProductInfo.SiteStatus = dbo.tb_SitePower.PowerId LEFT OUTER JOIN
                      dbo.tb_IPs ON dbo.tb_SitesProductInfo.IPBindId = dbo.tb_IPs.Id");
                Lib.SQLHelper.UpdateView("...", @"...");

                // Runs as one batch of three statements after the views are rebuilt. NEWID() is
                // evaluated per row, so every site gets its own GUID and any existing ID is
                // overwritten. ApiUrl is blanked only in tb_Sites, and the other two tables keep
                // whatever AddColumn set.
                DBUtility.DbHelperSQL.ExecuteSql(@"update tb_Sites set SecurityId = NEWID(),ApiUrl='';update tb_SitesMainInfo set SecurityId = NEWID();update tb_SitesProductInfo set SecurityId = NEWID()");
                // Reached only if every call above returned without throwing, because an exception
                // stops the sequence with the earlier schema changes already in place.
                Lib.Fast.ShowMsg("系统升级完成！");
            }
        }
    }
}
