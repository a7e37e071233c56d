/*
 * Lists one category of the signed-in user's products as a paged table and hands the rows to a
 * template named "pro". Filter values are read from the query string when the page object is
 * created. Page_Load starts a SQL WHERE fragment limited to the current user and adds optional
 * date filters. It then turns the numeric Action value into a ClassType and calls one Show method.
 * That method appends its own search condition, counts the matching rows, fetches one page and
 * builds the pager links. strWhere, SeachStr, RecordCount and PageIndex are fields, so every step
 * writes into the same state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CommonLib;
using Web.Lib;
using Web.API.Domain;
using BLL;

namespace Web.User
{
    public partial class pro : MemberInfo
    {
        /// <summary>
        /// Query-string text built up for the pager links: Page_Load adds the date and day filters
        /// first, then the chosen Show method adds its own search field.
        /// </summary>
        string SeachStr = "";
        /// <summary>
        /// Chooses which date column, AddTime or EndTime, STime and ETime apply to; any other
        /// value, including the default 0, skips both date filters.
        /// </summary>
        int sType = GetRequest.GetInt32("sType", Method.Get, 0);
        /// <summary>
        /// 1900-1-1 marks a missing value: Page_Load compares against it and adds no condition when
        /// the parameter was absent.
        /// </summary>
        DateTime StartTime = GetRequest.GetDateTime("STime", Method.Get, DateTime.Parse("1900-1-1"));
        DateTime EndTime = GetRequest.GetDateTime("ETime", Method.Get, DateTime.Parse("1900-1-1"));
        /// <summary>
        /// WHERE fragment with no leading "where"; Page_Load must set "UserID=..." before a Show
        /// method adds its " and ..." clauses, or the fragment would begin with "and".
        /// </summary>
        string strWhere = "";
        int PageSize = 20;
        int RecordCount;
        /// <summary>
        /// Starts empty and is replaced by the result of GetPagerIndex; its first two entries are
        /// passed straight to GetListByPage.
        /// </summary>
        int[] PageIndex = new int[] { };
        /// <summary>
        /// Read as raw text; it selects the product category only when Helper.IsNumeric accepts it.
        /// </summary>
        private string Action = GetRequest.GetString("Action", Method.Raw);
        /// <summary>
        /// Holds VHost until Page_Load parses Action, and its integer value names the pager link
        /// prefix, for example "userpro_2_" if the chosen member's value is 2.
        /// </summary>
        private CommonLib.Enums.ClassType CEC =
            CommonLib.Enums.ClassType.VHost;
        /// <summary>
        /// Positive values limit results to items whose EndTime falls between now and that many
        /// days from now; 0 or less adds no condition.
        /// </summary>
        int Days = GetRequest.GetInt32("Days", Method.Raw, 0);

        /// <summary>
        /// Domain listing: the search text is lowercased and checked against the domain pattern,
        /// then DomainHelper.GetDomainAndRoot splits it into two parts, and each non-empty part
        /// adds its own b.Domain equality condition against View_Domain_User_Check.
        /// </summary>
        protected void ShowDomain()
        {
            DomainUser domain = new DomainUser();
            string Domain = GetRequest.GetString("Domain", Method.Get, "").ToLower();
            SeachStr += "Domain=" + Server.UrlEncode(Domain);
            // An empty Domain skips the pattern check and adds no condition, so the list shows all
            // of the user's domains within the date filters.
            if (!string.IsNullOrEmpty(Domain) &&
                !CommonLib.Helper.CheckRegex(Domain, CommonLib.RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("错误请求", "所查询的域名错误!", "");
            }
            th.Put("Domain", Domain);
            string[] domarr = DomainHelper.GetDomainAndRoot(Domain);

            if (!string.IsNullOrEmpty(domarr[0]))
            {
                // Single quotes are doubled so the value stays inside the SQL string literal, for
                // example O'x becomes 'O''x'.
                strWhere += " and b.Domain='" + domarr[0].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(domarr[1]))
            {
                strWhere += " and b.Domain='" + domarr[1].Replace("'", "''") + "'";
            }
            // The count uses the same strWhere as the page query below, so the pager total and the
            // rows shown agree.
            RecordCount = domain.GetRecordCount("View_Domain_User_Check", strWhere);
            // The "m" key and PageSize given here must match those in the GetPagerStringByReWrite
            // call, or the links would point at different pages than the ones fetched.
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize,
                "m");
            th.Put("Domain_data",
                domain.
                GetListByPage("View_Domain_User_Check", strWhere, "ID Desc", PageIndex[0], PageIndex[1]).
                Tables[0].Rows);
            // For an int, GetHashCode returns the value itself, so the prefix is "userpro_" plus
            // the ClassType number plus "_".
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Virtual host listing against View_Card_Check: works like the domain listing, but the
        /// search text is not lowercased, is checked with the Regex_EnUserName pattern and adds one
        /// b.Domain condition.
        /// </summary>
        protected void ShowVHost()
        {
            HostUser vhost = new HostUser();
            string Domain = GetRequest.GetString("Domain", Method.Get, "");
            SeachStr += "Domain=" + Server.UrlEncode(Domain);
            if (!string.IsNullOrEmpty(Domain) &&
                !CommonLib.Helper.CheckRegex(Domain, CommonLib.RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("错误请求", "所查询的域名错误!", null);
            }
            th.Put("Domain", Domain);
            if (!string.IsNullOrEmpty(Domain))
            {
                strWhere += " and b.Domain='" + Domain.Replace("'", "''") + "'";
            }
            RecordCount = vhost.GetRecordCount("View_Card_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize,
                "m");
            th.Put("Domain_data",
                vhost.
                GetListByPage("View_Card_Check", strWhere, "ID Desc", PageIndex[0], PageIndex[1]).
                Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Mail listing against View_Mail_User_Check: the Domain parameter is checked with the
        /// domain pattern and matched exactly on b.Domain; the rows go under the same "Domain_data"
        /// key every listing uses.
        /// </summary>
        protected void ShowMail()
        {
            MailUser mail = new MailUser();
            string Domain = GetRequest.GetString("Domain", Method.Get, "");
            SeachStr += "Domain=" + Server.UrlEncode(Domain);
            if (!string.IsNullOrEmpty(Domain) &&
                !CommonLib.Helper.CheckRegex(Domain, CommonLib.RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("错误请求", "所查询的域名错误!");
            }
            th.Put("Domain", Domain);
            if (!string.IsNullOrEmpty(Domain))
            {
                strWhere += " and b.Domain='" + Domain.Replace("'", "''") + "'";
            }
            RecordCount = mail.GetRecordCount("View_Mail_User_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                mail.
                GetListByPage("View_Mail_User_Check", strWhere, "ID Desc", PageIndex[0], PageIndex[1]).
                Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// MSSQL listing: searches by the SQLUserName parameter, checked with Regex_EnUserName,
        /// matches b.MSSQLUsername exactly and reads View_MSSQL_Check.
        /// </summary>
        protected void ShowSQL()
        {
            SQLUser sql = new SQLUser();
            string str = GetRequest.GetString("SQLUserName", Method.Get, "");
            SeachStr += "SQLUserName=" + Server.UrlEncode(str);
            if (!string.IsNullOrEmpty(str) &&
                !CommonLib.Helper.CheckRegex(str, CommonLib.RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("错误请求", "所查询的MSSQL用户名错误!");
            }
            th.Put("SQLUserName", str);
            if (!string.IsNullOrEmpty(str))
            {
                strWhere += " and b.MSSQLUsername='" + str.Replace("'", "''") + "'";
            }
            RecordCount = sql.GetRecordCount("View_MSSQL_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                sql.
                GetListByPage("View_MSSQL_Check", strWhere, "ID Desc",
                PageIndex[0], PageIndex[1]).Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// MySQL listing: same parameter, pattern and b.MSSQLUsername condition as the MSSQL
        /// listing, but counts and pages View_MySQL_Check through MySQLUser.
        /// </summary>
        protected void ShowMySQL()
        {
            MySQLUser mysql = new MySQLUser();
            string str = GetRequest.GetString("SQLUserName", Method.Get, "");
            SeachStr += "SQLUserName=" + Server.UrlEncode(str);
            if (!string.IsNullOrEmpty(str) &&
                !CommonLib.Helper.CheckRegex(str, CommonLib.RegexString.Regex_EnUserName))
            {
                Fast.ShowMsg("错误请求", "所查询的MySQL用户名错误!");
            }
            th.Put("SQLUserName", str);
            if (!string.IsNullOrEmpty(str))
            {
                strWhere += " and b.MSSQLUsername='" + str.Replace("'", "''") + "'";
            }
            RecordCount = mysql.GetRecordCount("View_MySQL_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                mysql.
                GetListByPage("View_MySQL_Check", strWhere, "ID Desc",
                PageIndex[0], PageIndex[1]).Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Rented-server listing: the IP parameter is checked with Regex_Ip and matched exactly on
        /// b.SrvIP in View_IDC_Rent_Check.
        /// </summary>
        protected void ShowRent()
        {
            IDC_RentUser ip = new IDC_RentUser();
            string IP = GetRequest.GetString("IP", Method.Get, "");
            SeachStr += "IP=" + Server.UrlEncode(IP);
            if (!string.IsNullOrEmpty(IP) &&
                !CommonLib.Helper.CheckRegex(IP, CommonLib.RegexString.Regex_Ip))
            {
                Fast.ShowMsg("错误请求", "所查询的IP格式错误!");
            }
            th.Put("IP", IP);
            if (!string.IsNullOrEmpty(IP))
            {
                strWhere += " and b.SrvIP='" + IP.Replace("'", "''") + "'";
            }
            RecordCount = ip.GetRecordCount("View_IDC_Rent_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                ip.
                GetListByPage("View_IDC_Rent_Check", strWhere, "ID Desc", PageIndex[0],
                PageIndex[1]).Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Same IP search and b.SrvIP condition as the rental listing, run through IDC_TTSUser
        /// against View_IDC_TTS_Check.
        /// </summary>
        protected void ShowTTS()
        {
            IDC_TTSUser ip = new IDC_TTSUser();
            string IP = GetRequest.GetString("IP", Method.Get, "");
            SeachStr += "IP=" + Server.UrlEncode(IP);
            if (!string.IsNullOrEmpty(IP) &&
                !CommonLib.Helper.CheckRegex(IP, CommonLib.RegexString.Regex_Ip))
            {
                Fast.ShowMsg("错误请求", "所查询的IP格式错误!");
            }
            th.Put("IP", IP);
            if (!string.IsNullOrEmpty(IP))
            {
                strWhere += " and b.SrvIP='" + IP.Replace("'", "''") + "'";
            }
            RecordCount = ip.GetRecordCount("View_IDC_TTS_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                ip.
                GetListByPage("View_IDC_TTS_Check", strWhere, "ID Desc", PageIndex[0],
                PageIndex[1]).Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Same IP search and b.SrvIP condition again, run through IDC_VPSUser against
        /// View_IDC_VPS_Check.
        /// </summary>
        protected void ShowVPS()
        {
            IDC_VPSUser ip = new IDC_VPSUser();
            string IP = GetRequest.GetString("IP", Method.Get, "");
            SeachStr += "IP=" + Server.UrlEncode(IP);
            if (!string.IsNullOrEmpty(IP) &&
                !CommonLib.Helper.CheckRegex(IP, CommonLib.RegexString.Regex_Ip))
            {
                Fast.ShowMsg("错误请求", "所查询的IP格式错误!");
            }
            th.Put("IP", IP);
            if (!string.IsNullOrEmpty(IP))
            {
                strWhere += " and b.SrvIP='" + IP.Replace("'", "''") + "'";
            }
            RecordCount = ip.GetRecordCount("View_IDC_VPS_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                ip.
                GetListByPage("View_IDC_VPS_Check", strWhere, "ID Desc", PageIndex[0],
                PageIndex[1]).Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Shop listing: the only search field with no pattern check, and the only one matched with
        /// LIKE instead of equality.
        /// </summary>
        protected void ShowShop()
        {
            ShopUser Shop = new ShopUser();
            string search = GetRequest.GetString("search", Method.Get, "");
            SeachStr += "search=" + Server.UrlEncode(search);
            th.Put("search", search);
            if (!string.IsNullOrEmpty(search))
            {
                // The pattern has a wildcard only in front, so "abc" matches a shop named "myabc"
                // but not "abcd".
                strWhere += " and b.ShopName like '%" + search.Replace("'", "''") + "'";
            }
            RecordCount = Shop.GetRecordCount("View_Shop_Check", strWhere);
            PageIndex = Fast.GetPagerIndex(RecordCount, PageSize, "m");
            th.Put("Domain_data",
                Shop.
                GetListByPage("View_Shop_Check", strWhere, "ID Desc", PageIndex[0], PageIndex[1]).
                Tables[0].Rows);
            th.Put("PageString",
                Fast.
                GetPagerStringByReWrite("userpro_" + ((int)CEC).GetHashCode() + "_", "&" + SeachStr,
                RecordCount, PageSize, "m", "pagging"));
        }

        /// <summary>
        /// Order matters: the user filter and date filters go into strWhere and SeachStr before the
        /// Show method runs, because each Show method only appends and then queries at once.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every listing is limited to the signed-in user's rows through UserId from the
            // MemberInfo base class.
            strWhere += "UserID=" + UserId;
            if (sType == (int)CommonLib.Enums.TimeType.AddTime)
            {
                // Dates go into the SQL text through DateTime's default string form, while the
                // links below use the fixed "yyyy-MM-dd HH:mm:ss" format.
                if (StartTime != DateTime.Parse("1900-1-1"))
                {
                    this.strWhere += " and AddTime >= '" + StartTime + "'";
                }
                if (EndTime != DateTime.Parse("1900-1-1"))
                {
                    this.strWhere += " and AddTime <= '" + EndTime + "'";
                }
            }
            else if (sType == (int)CommonLib.Enums.TimeType.EndTime)
            {
                if (StartTime != DateTime.Parse("1900-1-1"))
                {
                    this.strWhere += " and EndTime >= '" + StartTime + "'";
                }
                if (EndTime != DateTime.Parse("1900-1-1"))
                {
                    this.strWhere += " and EndTime <= '" + EndTime + "'";
                }
            }

            th.Put("sType", sType);
            // Date and day filters are always written into the link string, even at their
            // defaults, so page links repeat the same filter state.
            SeachStr += "&sType=" + sType;
            th.Put("STime", StartTime);
            SeachStr += "&STime=" + Server.UrlEncode(StartTime.ToString("yyyy-MM-dd HH:mm:ss"));
            th.Put("ETime", EndTime);
            SeachStr += "&ETime=" + Server.UrlEncode(EndTime.ToString("yyyy-MM-dd HH:mm:ss"));
            th.Put("Days", Days);
            SeachStr += "&Days=" + Days;
            // With Days=7, only items whose EndTime falls between now and seven days from now
            // remain, and this is added whatever sType is.
            if (Days > 0)
            {
                strWhere += " AND EndTime <= '" + DateTime.Now.AddDays(Days) + "' AND EndTime >= '" +
                    DateTime.Now + "'";
            }
            th.Put("Action", Action);
            // A non-numeric or empty Action calls no Show method, so the template is shown without
            // "Domain_data" or "PageString".
            if (CommonLib.Helper.IsNumeric(Action))
            {
                // Enum.Parse accepts numeric strings that match no named member; such a value
                // reaches the switch, matches no case and lists nothing.
                CEC = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), Action);
                switch (CEC)
                {
                    case CommonLib.Enums.ClassType.Domain:
                        this.ShowDomain();
                        break;
                    case CommonLib.Enums.ClassType.VHost:
                        this.ShowVHost();
                        break;
                    case CommonLib.Enums.ClassType.Mall:
                        this.ShowShop();
                        break;
                    case CommonLib.Enums.ClassType.Mail:
                        this.ShowMail();
                        break;
                    case CommonLib.Enums.ClassType.MySql:
                        this.ShowMySQL();
                        break;
                    case CommonLib.Enums.ClassType.MsSql:
                        this.ShowSQL();
                        break;
                    case CommonLib.Enums.ClassType.IDC_Rent:
                        this.ShowRent();
                        break;
                    case CommonLib.Enums.ClassType.IDC_TTS:
                        this.ShowTTS();
                        break;
                    case CommonLib.Enums.ClassType.IDC_VPS:
                        this.ShowVPS();
                        break;
                }
            }
            // Rendered in every case, whether or not a listing method ran.
            th.Display("pro");
        }
    }
}
