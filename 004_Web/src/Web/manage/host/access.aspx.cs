/*
 * Handles a logged-in hosting customer's changes to the site's bound domains, MIME map and
 * ISAPI/CGI entries, choosing one handler from the action query value in Page_Load. Page_Load
 * loads the customer's host record and passes its rows to the handler. The handler checks input
 * with regexes and rebuilds a delimited list from the stored column. It then sends the list to the
 * hosting server through Fast.SendMsg or PublicClass.BindHostDomain and saves it through
 * BLL.HostUser. Domains on servers that require registration checks are queued through
 * BLL.HostDomainBindVerify instead, and after any handler the queued rows and host row are passed
 * to th with the access.html template.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using CommonLib;
using System.Text.RegularExpressions;
using CommonLib.Enums;
using Web.Lib;

namespace Web.manage.host
{
    public class access:PageBase
    {
        /// <summary>
        /// Data access for host records; created in the constructor, queried in Page_Load and
        /// AddDomain, and updated by BindMIME and BindISAPI.
        /// </summary>
        protected BLL.HostUser BHU;
        /// <summary>
        /// Data access for queued domain bind requests, whose rows are scoped by PlaceId (the host
        /// record's id) and BindType.
        /// </summary>
        private BLL.HostDomainBindVerify bhdbv;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 删除一个绑定的域名
        /// </summary>
        protected void DelDomain(DataRowCollection HostUser)
        {
            // The domain comes from the query string; the HostName comparison below keeps the
            // initial domain from being removed.
            string domain = GetRequest.GetString("DomainName",Method.Get);
            if (!Regex.IsMatch(domain, RegexString.RegEx_Domain))
            {

                Fast.ShowMsg("Warning","请输入正确的域名!!","");
            }
            if (domain.ToLower() == HostUser[0]["HostName"].ToString().ToLower())
            {
                Fast.ShowMsg("Warning","初始域名不可以删除!","");
            }
            // Domains is a comma-separated list. Every entry equal to the domain, ignoring
            // case, is dropped, so duplicates go together: 'a.com,B.com,c.com' minus b.com gives
            // 'a.com,c.com'.
            string UrlDomains = HostUser[0]["Domains"].ToString();
            string[] urls = UrlDomains.Split(',');
            string newurls = "";
            foreach (string url in urls)
            {
                if (url.ToLower() != domain.ToLower())
                {
                    newurls = newurls + url + ",";
                }
            }
            // Trimming removes the trailing comma the loop adds; if every entry was dropped the
            // list becomes empty.
            newurls=newurls.Trim(',');
            // BindHostDomain receives the whole rebuilt list, not the single domain.
            ReturnModel m = PublicClass.BindHostDomain(HostUser,newurls);
            if (m.ReturnState)
            {
                Fast.ShowMsg("Succeed", "删除成功", Request.Path.Replace("Del.aspx", "default.aspx"));
                return;
            }
            Fast.ShowMsg("Warning", m.BackInfo.ToString(), "");
        }

        protected void AddDomain(DataRowCollection HostUser)
        {
            // The server record for the host's ServerId decides whether a new domain is queued for
            // approval or bound at once.
            Model.Servers serverModel = new BLL.Servers().GetModel((int)HostUser[0]["ServerId"]);
            string domain = GetRequest.GetString("DomainName",Method.Post);
            if (!Regex.IsMatch(domain, RegexString.RegEx_Domain))
            {

                Fast.ShowMsg("Warning","请输入正确的域名!!","");
            }
            // Looks for a host on a different ServerId whose initial HostName domain equals the
            // requested one; QuoteLiteral doubles quotes before the value enters the filter
            // string.
            DataRowCollection hostUserCount = 
                BHU.GetList("HostName='"+QuoteLiteral(domain)+"' AND ServerId <>"+HostUser[0]["ServerId"]).Tables[0].Rows;
            if (hostUserCount.Count > 0)
            {
                Fast.ShowMsg("Warning", "域名已存在!", "");
            }
            // With DomainBindCheckBeian set, the domain is only queued here and is not sent to the
            // server.
            if (serverModel.DomainBindCheckBeian == true)
            {
                //验证绑定域名
                Model.HostDomainBindVerify m = bhdbv.GetModel("BindDomain='"+QuoteLiteral(domain)+"' AND PlaceID ="+HostUser[0]["id"]+" AND BindType ="+Convert.ToInt32(HostBindType.虚拟主机));
                if (m != null)
                {
                    Fast.ShowMsg("Warning", "域名已添加，请等待审核到期或者联系管理员!", "");
                }
                else
                {
                    m = new Model.HostDomainBindVerify();
                }
                m.BindDomain = domain;
                m.BindType = Convert.ToInt32(HostBindType.虚拟主机);
                m.PlaceId = (int)HostUser[0]["id"];
                m.BindPath = "";
                // AddTime records when the request was queued.
                m.AddTime = System.DateTime.Now;
                bhdbv.Add(m);
                Fast.ShowMsg("Succeed", "绑定成功，我们将会在3个工作日内完成绑定，在此期间若已备案。将会绑定成功，无需再次绑定!", Request.Path.Replace("Del.aspx", "default.aspx"));
                return;
            }
            else
            {
                // Appends to the comma list; Trim drops the leading comma when Domains was
                // empty, so '' plus 'a.com' gives ',a.com' and then 'a.com'.
                string newurls = HostUser[0]["Domains"].ToString() + "," + domain;
                newurls=newurls.Trim(',');
                ReturnModel m = PublicClass.BindHostDomain(HostUser,newurls);
                if (m.ReturnState)
                {
                    Fast.ShowMsg("Succeed", "添加成功", Request.Path.Replace("Del.aspx", "default.aspx"));
                    return;
                }
                Fast.ShowMsg("Warning", m.BackInfo.ToString(), "");
            }
        }

        protected void BindMIME(DataRowCollection HostUser,string MIMEs)
        {
            // Sends the full MIME list for the site named by HostName to IIS on the host's server
            // (ServerId), replacing the list by sending all of it rather than a single change.
            ReturnModel bm = Fast.SendMsg(ActionClass.Edit, ActionHost.IIS, HostUser[0]["HostName"] + ConfigKeys.ACTION_API_SplitStr + "MimeMap" + ConfigKeys.ACTION_API_SplitStr + MIMEs + ConfigKeys.ACTION_API_SplitStr + typeof(System.Collections.Generic.List<System.Collections.Specialized.NameValueCollection>).ToString(), Convert.ToInt32(HostUser[0]["ServerId"]));
            if (!bm.ReturnState)
            {
                Fast.ShowMsg("Warning","修改失败!"+bm,"");
            }
            // Reloads the host by id rather than editing the passed row, and overwrites only the
            // MIME column with the list that was sent.
            Model.HostUser m = BHU.GetModel((int)HostUser[0]["id"]);
            m.MIME = MIMEs;
            BHU.Update(m);
        }

        protected void DelMIME(DataRowCollection HostUser)
        {
            string delMIME = GetRequest.GetString("extension", Method.Get);
            if (!Regex.IsMatch(delMIME, RegexString.RegEx_FileSuffix))
            {
                Fast.ShowMsg("Warning", "文件后缀格式非法", "");
            }
            string newMIMEs = "";
            // The MIME column holds comma-separated 'extension&type' pairs; the pair whose
            // extension matches, ignoring case, is left out and the rest are rejoined with commas.
            foreach (string ss in HostUser[0]["MIME"].ToString().Split(','))
            {
                string [] sp = ss.Split('&');
                if (sp[0].ToLower() != delMIME.ToLower())
                {
                    newMIMEs = newMIMEs + ss + ",";
                }
            }
            BindMIME(HostUser, newMIMEs.Trim(','));
            Fast.ShowMsg("Succeed", "删除成功", Request.Path.Replace("Del.aspx", "default.aspx"));
        }

        protected void AddMIME(DataRowCollection HostUser)
        {
            string extension = GetRequest.GetString("extension", Method.Post);
            if (!Regex.IsMatch(extension, RegexString.RegEx_FileSuffix))
            {
                Fast.ShowMsg("Warning", "文件后缀格式非法", "");
            }
            string value = GetRequest.GetString("value", Method.Post);
            if (!Regex.IsMatch(value, RegexString.ReEx_MIMEValue))
            {
                Fast.ShowMsg("Warning", "请输入正确的Mime", "");
            }
            // Each stored and sent entry is the extension, an ampersand, then the MIME type.
            string add = extension + "&" + value;
            string oldMIMEs= HostUser[0]["MIME"].ToString();
            // Wrapping the list and the probe in delimiters limits the check to whole extensions:
            // '.htm' does not match an existing '.html&...' entry because the probe ',.htm&' needs
            // the ampersand right after the extension.
            if (("," + oldMIMEs.ToLower() + ",").Contains("," + extension.ToLower() + "&"))
            {
                Fast.ShowMsg("Warning", "MIME类型添加,请勿重复添加!", "");
            }
            // Trim drops the leading comma when the old list was empty.
            string newMIMEs = oldMIMEs + "," + add;
            newMIMEs = newMIMEs.Trim(',');
            BindMIME(HostUser, newMIMEs);
            Fast.ShowMsg("Succeed", "添加成功", Request.Path.Replace("Del.aspx", "default.aspx"));

        }

        protected void DelISAPI(DataRowCollection HostUser)
        {
            string delISAPI = GetRequest.GetString("name", Method.Get);
            if (!Regex.IsMatch(delISAPI, RegexString.Regex_UserName))
            {
                Fast.ShowMsg("Warning", "条目名称格式非法", "");
            }
            string newISAPIS = "";
            // Entries are 'name,path' joined by '@'; the entry whose name matches, ignoring case, is skipped.
            foreach (string ss in HostUser[0]["ISAPI"].ToString().Split('@'))
            {
                string [] sp = ss.Split(',');
                if (sp[0].ToLower() != delISAPI.ToLower())
                {
                    newISAPIS = newISAPIS + ss + "@";
                }
            }
            BindISAPI(HostUser, newISAPIS.Trim('@'));
            Fast.ShowMsg("Succeed", "删除成功", Request.Path.Replace("Del.aspx", "default.aspx"));
        }
        protected void BindISAPI(DataRowCollection HostUser,string ISAPIS)
        {
            string ISAPI32 = "";
            // Sends the whole restriction list for the site named by HostName to IIS on the
            // host's server, then stores it in the ISAPI column of a freshly loaded host model.
            ReturnModel m = Fast.SendMsg(ActionClass.Edit, ActionHost.IIS, HostUser[0]["HostName"] + ConfigKeys.ACTION_API_SplitStr + "IIsFilters" + ConfigKeys.ACTION_API_SplitStr + ISAPIS + ConfigKeys.ACTION_API_SplitStr + ISAPI32.GetType().ToString(), Convert.ToInt32(HostUser[0]["ServerId"]));
            if (!m.ReturnState)
            {
                Fast.ShowMsg("Warning", "修改失败!" + m, "");
            }
            Model.HostUser u = BHU.GetModel((int)HostUser[0]["id"]);
            u.ISAPI = ISAPIS;
            BHU.Update(u);
        }
        /// <summary>
        /// 添加一个ISAPIcgi白名单
        /// </summary>
        protected void AddISAPI(DataRowCollection HostUser)
        {
            //ISAPI_CGI
            string Name = GetRequest.GetString("name", Method.Post);
            if (!Regex.IsMatch(Name, RegexString.Regex_UserName))
            {
                Fast.ShowMsg("Warning", "条目名称格式非法", "");
            }
            string Path = GetRequest.GetString("path", Method.Post);
            if (!Regex.IsMatch(Path, RegexString.RegEx_UrlPath))
            {
                Fast.ShowMsg("Warning", "磁盘目录格式不正确", "");
            }
            string oldISAPIS = HostUser[0]["ISAPI"].ToString();
            string Add = Name + "," + Path;
            // Delimiters around the list and the probe limit the duplicate check to whole names,
            // since the name must be followed by a comma: 'cgi' does not match an existing
            // 'cgi2,...' entry.
            if (("@" + oldISAPIS+ "@").ToLower().Contains("@" + Name.ToLower() + ",") == true)
            {
                Fast.ShowMsg("Warning", "同名的ISAPIScheck已存在!!", "");
            }
            // The new 'name,path' entry is joined to the stored list with '@'.
            string newISAPIS = HostUser[0]["ISAPI"].ToString() + "@" + Add;
            newISAPIS = newISAPIS.Trim('@');
            BindISAPI(HostUser, newISAPIS);
            Fast.ShowMsg("Succeed", "添加成功", Request.Path.Replace("Del.aspx", "default.aspx"));

        }

        /// <summary>
        /// 删除一个审核
        /// </summary>
        protected void DelVerify(DataRowCollection HostUser)
        {
            // 0 is passed as the default for the id.
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            Model.HostDomainBindVerify m = bhdbv.GetModel(id);
            if (m == null)
            {
                Fast.ShowHttpError(404);
            }
            // The queued row must belong to this host and be a virtual-host bind; otherwise the
            // same 404 as a missing row is shown, so another host's ids look absent.
            if (m.PlaceId !=(int)HostUser[0]["id"] || m.BindType != Convert.ToInt32(HostBindType.虚拟主机))
            {
                Fast.ShowHttpError(404);
            }
            bhdbv.Delete(id);
            Fast.ShowMsg("Succeed", "删除成功", Request.Path.Replace("Del.aspx", "default.aspx"));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = GetRequest.GetString("action", Method.Get, "");
            // The login user is read under the control-panel FTP user cookie type, passing the
            // request path with manage/host/access.aspx removed.
            string userName = Fast.GetLoginUser(CookiesType.Control_FtpUser.ToString(),Request.Path.ToLower().Replace("manage/host/access.aspx",""));
            // Takes the single host with the highest id for the FTP user; every handler
            // reads only row 0.
            DataRowCollection htAccess = BHU.GetList("top 1 *", -1, " FtpUser='" + QuoteLiteral(userName) + "'", "id desc").Tables[0].Rows;
            // An empty or unknown action runs no handler and only displays the page.
            switch (action)
            {
                case "DelVerify":
                    DelVerify(htAccess);
                    break;
                case "ISAPIAdd":
                    AddISAPI(htAccess);
                    break;
                case "ISAPIDel":
                    DelISAPI(htAccess);
                    break;
                case "MIMEAdd":
                    AddMIME(htAccess);
                    break;
                case "MIMEDel":
                    DelMIME(htAccess);
                    break;
                case "DelDomain":
                    DelDomain(htAccess);
                    break;
                case "Default":
                    // A domain is added only on a POST to the Default action; a GET only shows the
                    // page.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        AddDomain(htAccess);
                        Fast.ShowMsg("Succeed", "操作成功!", Request.Path.Replace("Del.aspx", "default.aspx"));
                    }
                    break;
            }
            // Pending requests for this host id and the virtual-host bind type are loaded after
            // the handler has run.
            th.Put("verify", bhdbv.GetList("placeid =" + htAccess[0]["id"] + " AND BindType =" + Convert.ToInt32(HostBindType.虚拟主机)).Tables[0].Rows);
            th.Put("Host", htAccess[0]);
            th.Display("manage/host/access.html");
        }
        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Creates the two data-access objects that every handler and Page_Load use.
        /// </summary>
        public access()
        {
            BHU = new BLL.HostUser();
            bhdbv = new BLL.HostDomainBindVerify();
        }
    }
}
