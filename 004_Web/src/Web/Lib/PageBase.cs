/*
 * Base class for front-end pages. Its constructor redirects to install when the settings table is
 * missing. It stops output after ten failed domain-authorization checks and starts a background
 * check while no authorization code is cached. It then resolves the agent, fills per-agent caches,
 * loads the logged-in member from a cookie and builds the template helper th. Authorization state
 * lives in static Cache_Base fields that all requests share. Set fetches a code, decrypts it,
 * verifies its HMAC-SHA1 signature through GetSign and records the numeric limits through
 * SetPublicSN. Derived pages add values to th and then call Display.
 */
using System;
using System.Web;
using System.Web.UI;
using BLL;
using CommonLib;
using System.Collections.Specialized;
using System.Data;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
namespace Web.Lib
{
    /// <summary>
    /// 页面继承基类
    /// </summary>
    public class PageBase : System.Web.UI.Page
    {
        #region 字段
        /// <summary>
        /// Created in GetTemplate from the constructor, and only when site settings rows exist.
        /// </summary>
        protected TemplateHelper th;
        protected string templatePath = string.Empty;

        /// <summary>
        /// 模板变量(同th)
        /// </summary>
        protected TemplateHelper context { get { return th; } }

        /// <summary>
        /// 提示后转到url
        /// </summary>
        protected void ShowMsg(string msg, string url)
        {
            Fast.ShowMsg("提示", msg, url);
        }

        protected void ShowMsg(string msg)
        {
            ShowMsg(msg, "");
        }

        /// <param name="success">为真时标题为"成功"</param>
        protected void ShowMsg(string msg, bool success, string url = "")
        {
            Fast.ShowMsg(success ? "成功" : "提示", msg, url);
        }

        protected string sWhere = string.Empty;

        /// <summary>
        /// 代理ID
        /// </summary>
        public int AgentUserId;

        /// <summary>
        /// 用户
        /// </summary>
        public DataRow BASE_Member = null;

        /// <summary>
        /// 用户等级
        /// </summary>
        public int UserGrade = 0;

        /// <summary>
        /// 系统设置
        /// </summary>
        public DataRowCollection SiteSetting = null;
        #endregion

        #region 缓存
        /// <summary>
        /// The key names get the agent id appended; for agent 7 this one is "Cache_NewsList7", so
        /// each agent has its own cache entries.
        /// </summary>
        public string Cache_NewsList { get; set; }
        public string Cache_HelpList { get; set; }
        private string Cache_SiteSetting { get; set; }
        public string Cache_ItemList { get; set; }
        public string Cache_SuccessList { get; set; }
        public string Cache_DownLoadList { get; set; }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCache()
        {
            Cache_NewsList = "Cache_NewsList" + AgentUserId;
            Cache_HelpList = "Cache_HelpList" + AgentUserId;
            Cache_SiteSetting = "Cache_SiteSetting" + AgentUserId;
            Cache_ItemList = "Cache_ItemList" + AgentUserId;
            Cache_SuccessList = "Cache_SuccessList" + AgentUserId;
            Cache_DownLoadList = "Cache_DownLoadList" + AgentUserId;

            BLL.Article BLL_Article = new BLL.Article();
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_NewsList) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_NewsList, BLL_Article.GetArticleList(1, AgentUserId));
            }
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_HelpList) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_HelpList, BLL_Article.GetArticleList(2, AgentUserId));
            }
            //系统配置文件
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_SiteSetting) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_SiteSetting,
                    new BLL.Setting().GetList("*", -1, "agentuserid=" + AgentUserId, "").Tables[0].Rows);
            }
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_ItemList) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_ItemList,
                     new BLL.AllClass().GetModelList("", -1, "agentuserid=" + AgentUserId + " and ClassType=" + ((int)CommonLib.Enums.ClassType.供应信息).GetHashCode(), "id desc"));
            }
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_SuccessList) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_SuccessList,
                    new BLL.Success().GetList("", 30, "agentuserid=" + AgentUserId, "id desc").Tables[0].Rows);
            }
            if (Web.Lib.Cache.Cache_Base.GetActiveCache(Cache_DownLoadList) == null)
            {
                Web.Lib.Cache.Cache_Base.AddActiveCache(Cache_DownLoadList,
                    new BLL.Download().GetList("", 30, "agentuserid=" + AgentUserId, "id desc").Tables[0].Rows);
            }
        }
        #endregion

        #region 验证域名权限

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetSign(NameValueCollection nvc, string AppSecret)
        {
            byte[] secretBytes = UTF8Encoding.UTF8.GetBytes(AppSecret);
            List<string> templist = new List<string>();
            foreach (string key in nvc)
            {
                if (key.ToLower() != "sign")
                {
                    templist.Add(key.ToLower() + nvc[key].ToLower());
                }
            }
            // Sorting makes the result independent of the order in which keys were added, so the
            // sender and the checker get the same string.
            templist.Sort();
            string temp = "";
            foreach (string i in templist)
            {
                temp += i;
            }
            HMACSHA1 hmac = new HMACSHA1(secretBytes);
            hmac.ComputeHash(UTF8Encoding.UTF8.GetBytes(temp));
            byte[] codeBytes = hmac.Hash;
            // The 20-byte hash becomes 40 uppercase hex digits with no dashes, the form that Set
            // compares against the "sign" field.
            return BitConverter.ToString(codeBytes).Replace("-", string.Empty).ToUpper();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPublicSN(string strSN)
        {
            NameValueCollection php = CommonLib.Helper.UrlParToNameValueCollection(System.Web.HttpUtility.UrlDecode(strSN));
            int PhpNum;
            foreach (string key in php)
            {
                PhpNum = ToObj.GetInt32(php[key], 0);
                switch (key)
                {
                    case "1"://域名数量
                        PublicSN.DomainNum = PhpNum;
                        break;
                    case "2"://绑定域名数量
                        PublicSN.HostNum = PhpNum;
                        break;
                    case "3"://数据库数量
                        PublicSN.DataBaseNum = PhpNum;
                        break;
                    case "4"://邮局数量
                        PublicSN.MailNum = PhpNum;
                        break;
                    case "5"://代理数量
                        PublicSN.AgentNum = PhpNum;
                        break;
                    case "6"://租赁数量
                        PublicSN.RentNum = PhpNum;
                        break;
                    case "7":
                        PublicSN.TTSNum = PhpNum;
                        break;
                    case "8":
                        PublicSN.VPSNum = PhpNum;
                        break;
                }
            }
        }
        /// <summary>
        /// 获取签名后的Code
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetQZCode(string ModuleId, string Domain)
        {
            string newUrl = "http://sn.ralmevel.example/SNGet.php";
            NameValueCollection _QZLisence = new NameValueCollection();
            _QZLisence.Add("ClientSN",  Web.Lib.Cache.Cache_Base.ClientSN);      //客户端唯一标识符
            _QZLisence.Add("ModuleId", ModuleId);                                //模块ID
            _QZLisence.Add("Domain", Domain);                                    //当前绑定域名
            _QZLisence.Add("Date", CommonLib.Helper.ConvertDateTimeInt(DateTime.Now).ToString());  //Unix时间戳
            // Sign is added last so that it covers the fields already present; GetSign skips a
            // "sign" key in any case.
            _QZLisence.Add("Sign", GetSign(
                 _QZLisence, Web.Lib.Cache.Cache_Base.SecretKey));                       //签名
            var v = CommonLib.Helper.GetHTML(newUrl,
                 _QZLisence, CommonLib.Method.post, System.Text.Encoding.Default);
            return v;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Set(string Domain)
        {
            if (string.IsNullOrEmpty(Web.Lib.Cache.Cache_Base.QZCode))//验证DES加密域名授权码自检URL是否有效
            {
                // Counts fetches that have not yet succeeded; the constructor stops serving pages
                // once it reaches 10, and a verified code resets it to 0.
                Web.Lib.Cache.Cache_Base.SetCount++;
                Web.Lib.Cache.Cache_Base.QZCode = GetQZCode("2", Domain);//绑定域名ID固定2
            }
            if (Web.Lib.Cache.Cache_Base.QZCode.ToLower().Contains("err:"))
            {
                Web.Lib.Cache.Cache_Base.SetErrMsg = Web.Lib.Cache.Cache_Base.QZCode;
                Web.Lib.Cache.Cache_Base.QZCode = null;
            }
            else
            {
                string result = "";
                try
                {
                    result = CommonLib.Helper.DecryptDES(CommonLib.Helper.Base64StringToString(Web.Lib.Cache.Cache_Base.QZCode));
                }
                catch
                {
                    Web.Lib.Cache.Cache_Base.SetErrMsg = "返回域名授权数据有误：" + Web.Lib.Cache.Cache_Base.QZCode;
                    Web.Lib.Cache.Cache_Base.QZCode = null;
                    return;
                }
                NameValueCollection parseresult = CommonLib.Helper.UrlParToNameValueCollection(result);
                string Sign = GetSign(parseresult, Web.Lib.Cache.Cache_Base.SecretKey);
                // The signature is recomputed from all the returned fields except "sign" and must
                // match exactly, including the uppercase hex.
                if (Sign != parseresult["sign"])
                {
                    Web.Lib.Cache.Cache_Base.SetErrMsg = "域名授权签名错误...";
                    Web.Lib.Cache.Cache_Base.QZCode = null;
                }
                else
                {
                    Web.Lib.Cache.Cache_Base.SetCount = 0;
                    Web.Lib.Cache.Cache_Base.SetErrMsg = "";
                    // The ClientSN field of the reply is itself a URL-encoded set of numbered
                    // limits, which SetPublicSN parses.
                    SetPublicSN(parseresult["ClientSN"]);
                }
            }

        }

        /// <summary>
        /// 定义代理
        /// </summary>
        protected delegate void DELEGATE_Set(string Domain);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected static void SetCallBack(IAsyncResult result)
        {
            DELEGATE_Set aSend = (DELEGATE_Set)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            aSend.EndInvoke(result);
        }
        #endregion

        #region 页面Load事件
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PageBase()
        {
            // Redirect with endResponse true ends the request, so nothing below runs on a site
            // that has no settings table.
            if (!DBUtility.DbHelperSQL.TabExists("brabenix_Setting"))
            {
                HttpContext.Current.Response.Redirect("/install/index.php", true);
            }
            // After ten failed fetches, every request writes only the last error message and ends.
            if (Web.Lib.Cache.Cache_Base.SetCount >= 10)
            {
                HttpContext.Current.Response.Write(Web.Lib.Cache.Cache_Base.SetErrMsg);
                HttpContext.Current.Response.End();
            }
            #region 授权验证
            if (string.IsNullOrEmpty(Web.Lib.Cache.Cache_Base.QZCode))//验证DES加密域名授权码自检URL是否有效
            {
                // On the first check, the client id is read from the SystemSN row. A missing row
                // or an empty SN redirects to setup.
                if (string.IsNullOrEmpty(Web.Lib.Cache.Cache_Base.ClientSN))
                {
                    Model.SystemSN model = new SystemSN().GetModel("");
                    if (model == null)
                        HttpContext.Current.Response.Redirect("/Tools/setup.aspx", true);
                    if (string.IsNullOrEmpty(model.SN))
                        HttpContext.Current.Response.Redirect("/Tools/setup.aspx", true);
                    Web.Lib.Cache.Cache_Base.ClientSN = model.SN;
                }
                else
                {
                    Model.SystemSN model = new SystemSN().GetModel("");
                    if (model == null)
                        HttpContext.Current.Response.Redirect("/Tools/setup.aspx", true);
                    // On later checks, the cached client id must still equal the stored SN;
                    // otherwise an error is written and the response ends.
                    if (Web.Lib.Cache.Cache_Base.ClientSN != model.SN)
                    {
                        HttpContext.Current.Response.Write(WebErr.系统KEY有误可重启IIS尝试再尝试访问.ToString());
                        HttpContext.Current.Response.End();
                    }
                }
                // The check runs asynchronously, and this request goes on without waiting for it.
                // Until Set stores a code, each new request starts another check. The domain is
                // sent as host and port, for example "host:8080".
                PageBase.DELEGATE_Set setRun = new PageBase.DELEGATE_Set(Set);
                setRun.BeginInvoke(HttpContext.Current.Request.Url.Host + ":" + HttpContext.Current.Request.Url.Port, new AsyncCallback(SetCallBack), "Set");
            }
            #endregion

            AgentUserId = BLL.SysApplication.AgentUser();
            SetCache();
            //检查是否有Cookies信息
            string user_name = CookiesHelper.GetCookiesValue(CookiesType.User_UserName.ToString());
            if (!string.IsNullOrEmpty(user_name))
            {
                BLL.Member bll = new BLL.Member();
                DataRowCollection memberRows = bll.GetList("*", -1,
                    " UserName='" + user_name.Replace("'", "''") + "' and Enabled=1 and agentuserid=" + AgentUserId, "").Tables[0].Rows;
                if (memberRows.Count > 0)
                    BASE_Member = memberRows[0];
            }
            // Grade 0 is used when there is no cookie or no matching member.
            UserGrade = (BASE_Member == null) ? 0 : (int)BASE_Member["UserGrade"];
            GetTemplate();
        }
        #endregion

        #region 获得页面模板
        /// <summary>
        /// 获得页面模板
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetTemplate()
        {
            SiteSetting = (DataRowCollection)Lib.Cache.Cache_Base.GetActiveCache(Cache_SiteSetting);
            if (SiteSetting.Count <= 0)
            {
                HttpContext.Current.Response.Write(WebErr.系统设置读取失败);
                HttpContext.Current.Response.End();
            }
            else
            {
                // The feature switches are read once into a static array shared by all requests. A
                // stored value of "1,0,1" becomes three items.
                if (Web.Lib.Cache.Cache_Base.FunctionSwitch == null)
                {
                    Model.Setting settingModel = new BLL.Setting().GetModel("1=1");
                    Web.Lib.Cache.Cache_Base.FunctionSwitch = settingModel.FunctionSwitch.Split(',');
                }
                //模板设置
                var siteTemplate = new BLL.Template().GetModel((int)SiteSetting[0]["TemplateId"]).FloderName;
                templatePath = Server.MapPath("/Templates/" + siteTemplate);
                th = new TemplateHelper(templatePath);
                th.Put("skin", "/Templates/" + siteTemplate);
                th.Put("FunctionSwitch", Web.Lib.Cache.Cache_Base.FunctionSwitch);
                th.Put("梦溪用户", BASE_Member);
                th.Put("appName", Lib.Cache.Cache_Base.QH);
                th.Put("梦溪站点", SiteSetting[0]);
                th.Put("AgentUserId", AgentUserId);
                // The key is the agent-suffixed cache name, for example "Cache_ItemList7", so
                // templates look the item list up under that name.
                th.Put(Cache_ItemList, Lib.Cache.Cache_Base.GetActiveCache(Cache_ItemList));
            }
        }
        #endregion
    }
}
