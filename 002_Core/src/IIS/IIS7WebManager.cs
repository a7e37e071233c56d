/*
 * Manages IIS sites and application pools through Microsoft.Web.Administration and maps them to
 * and from the WebSite and AppPool models. Site settings live in two places: applicationHost
 * configuration holds bindings, limits, credentials, pool and request filters, while the
 * web.config in the site root holds the MIME map, default documents and 404 page and is read and
 * rewritten through XmlLib. SetWebSiteValue and GetWebSiteValue work by reflection over a full
 * WebSite model; setting one value reads the whole site, changes one property and writes
 * everything back through UpdateWebSite. Pool methods use GetAppPoolSites to decide whether a pool
 * is reused, renamed, created or may be deleted. Missing sites and pools are reported through
 * sentinels such as "-1", 0, false, null or a ReturnModel code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonLib;
using System.Xml;
using System.DirectoryServices;
using System.Collections.Specialized;
using Microsoft.Web.Administration;
using CommonLib.Model;
using CommonLib.Enums;
using System.Reflection;
using System.Xml.XPath;
using Core.XML;

namespace Core.IIS
{
    /// <summary>
    /// All methods read and commit through the ServerManager created in the constructor;
    /// UpdateWebSite, which commits twice, takes a new one after its first commit.
    /// </summary>
    public class IIS7WebManager : IISWebManger
    {

        /// <summary>
        /// UpdateWebSite replaces this instance, so Site, ApplicationPool or Configuration objects
        /// fetched from the earlier instance are not the ones later calls see.
        /// </summary>
        protected ServerManager sm;

        public IIS7WebManager()
        {
            sm = new ServerManager();
        }

        public DirectoryEntry GetDirectoryEntry(string entPath)
        {
            DirectoryEntry entry = new DirectoryEntry(entPath);
            return entry;
        }
        #region 站点
        /// <summary>
        /// 设置对应站点的值(通过WebSite对象中的字段名称和对应的值(字符串形式传递进来))）
        /// --此方法中通过反射获取站点对应的信息
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <param name="KeyName">要修改的站点信息的KEY(WebSite模型中的字段名称)</param>
        /// <param name="KeyValue">要修改的站点信息的KEY修改的值</param>
        /// <param name="GetTypeStr">要修改的站点信息的值的类型名称</param>
        /// <returns></returns>
        public override ReturnModel SetWebSiteValue(string SiteName, string KeyName, string KeyValue, string GetTypeStr)
        {
            ReturnModel ReM = new ReturnModel();
            // GetWebSiteNum returns "-1" when no site has this name, so the method stops before
            // any reflection or write.
            string SiteNum = GetWebSiteNum(SiteName);
            if (SiteNum == "-1")
            {
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.WebSiteNotExists;
                return ReM;
            }
            try
            {
                WebSite websitemodel = GetWebSiteInfo(SiteName);

                // Every public property of the model is visited. The conversion below runs for
                // each one, but only the property whose name matches KeyName case-insensitively
                // receives the value.
                System.Reflection.PropertyInfo[] pifs = websitemodel.GetType().GetProperties();

                foreach (System.Reflection.PropertyInfo pif in pifs)
                {
                    object objvalue = new object();
                    string ss = "";
                    string[] sa = new string[] { };
                    int ii = 0;
                    // GetTypeStr is compared with full CLR type names such as System.String,
                    // System.String[] and System.Int32. Any other name leaves objvalue as a bare
                    // object, which SetValue then tries to assign.
                    if (GetTypeStr == ss.GetType().ToString())
                    {
                        objvalue = KeyValue;
                    }
                    else if (GetTypeStr == "System.Collections.Generic.List`1[System.Collections.Specialized.NameValueCollection]")
                    {
                        // KeyValue lists pairs as mimeType&fileExtension separated by commas:
                        // "a&b,c&d" gives two collections, the first with mimeType=a and
                        // fileExtension=b. An empty KeyValue yields an empty list. A part without
                        // '&' fails at s[1], and the catch below reports WebSiteSetError.
                        string[] sstr = KeyValue.Split(new char[] { ',' });
                        List<NameValueCollection> ret = new List<NameValueCollection>();
                        if (!string.IsNullOrEmpty(KeyValue))
                        {

                            for (int i = 0; i < sstr.Length; i++)
                            {

                                NameValueCollection nvc = new NameValueCollection();
                                string[] s = sstr[i].Split(new char[] { '&' });
                                nvc.Add("mimeType", s[0]);
                                nvc.Add("fileExtension", s[1]);
                                ret.Add(nvc);
                            }
                        }

                        objvalue = ret;

                    }
                    else if (GetTypeStr == sa.GetType().ToString())
                    {
                        // Line breaks are normalized to \n before the split on '|', so "a|b"
                        // becomes two items. Newlines are not separators and stay inside the
                        // items.
                        KeyValue = KeyValue.Replace("\r\n", "\n").Replace("\r", "\n");
                        objvalue = KeyValue.Split(new char[] { '|' });
                    }
                    else if (GetTypeStr == ii.GetType().ToString())
                    {
                        // The text is converted through the GetInt32 extension with 0 as its
                        // argument.
                        objvalue = KeyValue.GetInt32(0);
                    }

                    if (pif.Name.ToLower() == KeyName.ToLower())
                    {

                        // If no property matches KeyName, the model stays as read, and
                        // UpdateWebSite still rewrites the site from it.
                        pif.SetValue(websitemodel, objvalue, null);
                    }

                }
                // The whole model is written back, not only the changed property, so every setting
                // UpdateWebSite covers is rewritten from the values just read.
                return UpdateWebSite(SiteName, websitemodel);
            }
            catch (Exception e)
            {
                // Only exceptions from reading, conversion or reflection reach this catch.
                // UpdateWebSite catches its own exceptions and returns its own ReturnModel.
                Helper.WriteTxtLog("设置站点属性值出错(SetWebSiteValue):站点名称:" + SiteName + "被设置属性名称为:" + KeyName + "属性值为:" + KeyValue + "属性类型:" + GetTypeStr + "原因:" + e.ToString());
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.WebSiteSetError;
                return ReM;
            }



        }
        /// <summary>
        /// 通过站点名称控制应用程序池的启动暂停回收删除-通过APPPOOL的NAME名进行操作
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <param name="Method">操作方式：启动StartApp 暂停StopApp 回收RecycleApp 删除DeleteApp</param>
        /// <returns></returns>
        public override ReturnModel ControlAPPBySiteName(string SiteName, AppControlMethod Method)
        {
            ReturnModel ReM = new ReturnModel();
            // GetWebSiteValue returns either the pool name or the text of
            // ErrorCode.WebSiteNotExists for a missing site, which is why both checks below are
            // needed.
            string AppPoolName = GetWebSiteValue(SiteName, "AppPoolId");

            if (string.IsNullOrEmpty(AppPoolName))
            {
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.AppPoolStateError;
                return ReM;
            }
            if (AppPoolName == ErrorCode.WebSiteNotExists.ToString())
            {
                ReM.ReturnState = false;
                ReM.BackInfo = AppPoolName;
                return ReM;
            }
            return ControlApp(AppPoolName, Method);
        }

        /// <summary>
        /// 获取对应站点的信息
        /// --此方法中通过反射获取站点对应的信息
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <param name="KeyName">站点信息的KEY(WebSite模型中的字段名称)</param>
        /// <returns></returns>
        public override String GetWebSiteValue(string SiteName, string KeyName)
        {
            string RetValue = "";
            // A missing site returns the text of ErrorCode.WebSiteNotExists instead of a value.
            // ControlAPPBySiteName compares against exactly that string.
            string SiteNum = GetWebSiteNum(SiteName);
            if (SiteNum == "-1")
            {
                return ErrorCode.WebSiteNotExists.ToString();
            }
            // The model here comes from IISHelper.GetWebSiteInfo, not from this class's
            // GetWebSiteInfo.
            WebSite websitemodel = IISHelper.GetWebSiteInfo(SiteName);

            System.Reflection.PropertyInfo[] pifs = websitemodel.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo pif in pifs)
            {
                object pivda = new object();
                string ss = "";
                string[] sa = new string[] { };
                // Property names are matched case-insensitively, and the first match decides the
                // result.
                if (pif.Name.ToLower() == KeyName.ToLower())
                {
                    pivda = pif.GetValue(websitemodel, null);
                    // The type checks use full type names. Strings return as they are, string
                    // arrays are joined, and any other type goes through ToString.
                    if (pivda.GetType().ToString() == ss.GetType().ToString())
                    {
                        return (string)pivda;

                    }
                    else if (pivda.GetType().ToString() == sa.GetType().ToString())
                    {
                        string[] pividastr = (string[])pivda;

                        // Items are joined with Environment.NewLine and no trailing break:
                        // ["a","b","c"] gives "a", newline, "b", newline, "c". An empty array
                        // gives "".
                        for (int i = 0; i < pividastr.Length; i++)
                        {
                            RetValue = RetValue + pividastr[i];
                            if (i < (pividastr.Length - 1))
                            {

                                RetValue = RetValue + Environment.NewLine;
                            }

                        }
                    }
                    else
                    {

                        RetValue = pivda.ToString();
                    }
                    return RetValue;
                }
            }

            // An unknown KeyName returns an empty string, the same result as a property holding an
            // empty string.
            return RetValue;
        }
        /// <summary>
        /// 创建网站
        /// </summary>
        /// <param name="siteInfo"></param>
        /// <returns>返回新建的站点ID，失败返回0</returns>
        public override int CreateNewWebSite(CommonLib.Model.WebSite siteInfo)
        {
            // The one-argument BindExists checks every site. If any of these bindings is already
            // used anywhere, nothing is created and 0 is returned.
            if (BindExists(siteInfo.Bindings))
            {
                Helper.WriteTxtLog(siteInfo.ServerComment + "已使用");

                return 0;
            }

            try
            {
                // PublicSN.HostNum caps the number of sites on the server. At or above that count,
                // nothing is created and no log line is written.
                if (sm.Sites.Count >= PublicSN.HostNum)
                {
                    return 0;
                }
                // Sites are looked up by name, so the model's ServerComment serves as the site
                // name for the lookup, the Add call and the location-scoped sections below.
                Site webSite = sm.Sites[siteInfo.ServerComment];
                if (webSite != null)
                {

                    Helper.WriteTxtLog(siteInfo.ServerComment + "站点已经存在" + siteInfo.ServerComment);

                    return 0;
                }

                // The ID is chosen before Add as the smallest positive number no existing site
                // uses (see GetNewWebSiteID). The same string is parsed again for the return
                // value.
                string sid = GetNewWebSiteID();
                // Port 80 here only satisfies Add. The bindings are cleared and replaced from
                // siteInfo further down.
                webSite = sm.Sites.Add(siteInfo.ServerComment, siteInfo.WwwRoot, 80);
                webSite.Id = sid.GetInt32(0);

                Configuration mainConfig = sm.GetApplicationHostConfiguration();

                //设置虚拟目录中的访问帐号
                ConfigurationSection vuSec = mainConfig.GetSection("system.applicationHost/sites/site/application/virtualDirectory", siteInfo.ServerComment);

                vuSec["userName"] = siteInfo.GuestUserName;
                vuSec["password"] = siteInfo.GuestUserPass;
                //设置对应IIS模块
                ConfigurationSection iislSec = mainConfig.GetSection("system.applicationHost/sites/site/logFile", siteInfo.ServerComment);
                iislSec["logExtFileFlags"] = true;
                iislSec["enabled"] = true;

                //设置连接数和带宽
                if (siteInfo.BandWidth > 0)
                {
                    // BandWidth is in KB and MaxBandwidth is in bytes, so 100 becomes 102400. Zero
                    // or negative values, here and for IIS connections, leave the IIS defaults.
                    webSite.Limits.MaxBandwidth = siteInfo.BandWidth * 1024L;
                }
                if (siteInfo.IIS > 0)
                {
                    webSite.Limits.MaxConnections = siteInfo.IIS;
                }

                //站点绑定
                webSite.Bindings.Clear();
                foreach (string a in siteInfo.Bindings)
                {
                    // Entries use the ip:port:host form. An empty ip part gets "*" in front, so
                    // ":80:host" is added as "*:80:host", while an entry with an ip part is added
                    // unchanged.
                    string[] bindstr = a.Split(new char[] { ':' });
                    webSite.Bindings.Add((string.IsNullOrEmpty(bindstr[0]) ? "*" : "") + a, "http");
                }

                //设置对应的应用程序池
                webSite.Applications[0].ApplicationPoolName = siteInfo.AppPoolId;

                // The site is committed before web.config is edited. An exception in the XML steps
                // below therefore returns 0 although the site already exists in IIS.
                sm.CommitChanges();

                //设置网站根目录的web文件的HTTP请求头和其他IIS值
                string webconfig = siteInfo.WwwRoot + "\\web.config";
                // Doubled backslashes collapse, so a WwwRoot ending in a backslash gives
                // "...\web.config" rather than "...\\web.config".
                webconfig = webconfig.Replace(@"\\", @"\");

                XmlLib xmlWLay = new XmlLib(webconfig);
                XmlNode webNode = xmlWLay.GetNode("configuration/system.webServer/staticContent");

                #region 站点MIME
                // The staticContent, defaultDocument and httpErrors sections are each emptied with
                // RemoveAll and rebuilt from siteInfo. Existing entries are replaced, not merged.
                webNode.RemoveAll();

                if (siteInfo.MimeMap != null)
                {

                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    foreach (NameValueCollection nvc in siteInfo.MimeMap)
                    {

                        NameValueCollection nv = new NameValueCollection();
                        // The model's keys are written crossed: its mimeType value goes into the
                        // fileExtension attribute and the other way round. GetWebSiteInfo reads
                        // them crossed the same way, so a round trip keeps each value where it
                        // was.
                        nv.Add("fileExtension", nvc["mimeType"]);
                        nv.Add("mimeType", nvc["fileExtension"]);
                        retItem.Add(nv);
                    }
                    if (retItem.Count > 0)
                    {

                        xmlWLay.AddItem(webNode, "mimeMap", retItem);
                    }
                }
                #endregion
                #region 站点默认文件
                webNode = xmlWLay.GetNode("configuration/system.webServer/defaultDocument");
                webNode.RemoveAll();
                // defaultDOC is comma-separated, and empty parts are skipped:
                // "index.html,,default.htm" gives two add elements.
                string[] defstr = siteInfo.defaultDOC.Split(new char[] { ',' });

                if (defstr.Length > 0)
                {

                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    foreach (string s in defstr)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {

                            NameValueCollection nv = new NameValueCollection();
                            nv.Add("value", s);
                            retItem.Add(nv);
                        }
                    }
                    // The files element is written even when no names remain, which leaves an
                    // empty default-document list.
                    xmlWLay.AddItem(webNode, "files");
                    if (retItem.Count > 0)
                    {

                        xmlWLay.AddItem(webNode, "files/add", retItem);
                    }


                }
                #endregion
                #region IIS站点  自定义　错误配置
                webNode = xmlWLay.GetNode("configuration/system.webServer/httpErrors");
                webNode.RemoveAll();
                // A non-empty HttpErrors switches to custom error mode and maps status 404 to that
                // path. It does so through a remove element for 404 followed by an error element
                // for 404 carrying the path.
                if (!string.IsNullOrEmpty(siteInfo.HttpErrors))
                {
                    ((XmlElement)webNode).SetAttribute("errorMode", "Custom");
                    ((XmlElement)webNode).SetAttribute("existingResponse", "Replace");
                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    NameValueCollection nv = new NameValueCollection();
                    nv.Add("statusCode", "404");
                    retItem.Add(nv);
                    xmlWLay.AddItem(webNode, "remove", retItem);


                    // Both lists are cleared and refilled after the remove element is added, so
                    // the error element carries only its own attributes.
                    retItem.Clear();
                    nv.Clear();
                    // Line breaks are removed from the path here. UpdateWebSite writes the path
                    // unchanged.
                    nv.Add("path", siteInfo.HttpErrors.Replace("\r\n", ""));
                    nv.Add("statusCode", "404");
                    retItem.Add(nv);
                    xmlWLay.AddItem(webNode, "error", retItem);





                }
                #endregion
                // The web.config edits take effect only with this Save. The return value is the ID
                // chosen before Add.
                xmlWLay.Save();
                return sid.GetInt32(0);
            }
            catch (Exception ex)
            {
                // Every exception, including those after the commit, is logged with siteInfo and
                // returns 0.
                Helper.WriteTxtLog(ex.ToString() + Environment.NewLine + siteInfo.ToString());
                return 0;
            }

        }
        /// <summary>
        /// 通过站点名称获取站点信息
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <returns>站点信息</returns>
        public override WebSite GetWebSiteInfo(string SiteName)
        {
            // A missing site returns an empty model, not null. SetWebSiteValue checks existence
            // through GetWebSiteNum first.
            Site site = sm.Sites[SiteName];
            Configuration config = sm.GetApplicationHostConfiguration();
            CommonLib.Model.WebSite sim = new CommonLib.Model.WebSite();

            if (site != null)
            {
                //获取虚拟目录中用户名和密码
                ConfigurationSection vuSec = config.GetSection("system.applicationHost/sites/site/application/virtualDirectory", SiteName);

                // Credentials are read from the site-scoped virtualDirectory section, the same
                // section the create and update methods write.
                sim.GuestUserName = (string)vuSec["userName"];
                sim.GuestUserPass = (string)vuSec["password"];

                //获取带宽和连接数
                sim.BandWidth = (int)(site.Limits.MaxBandwidth / 1024);
                sim.IIS = site.Limits.MaxConnections;

                //获取绑定信息
                BindingCollection bd = site.Bindings;
                string[] sarr = new string[(int)bd.Count];
                for (int i = 0; i < bd.Count; i++)
                {
                    sarr[i] = bd[i].ToString().Replace(@"http://", "").Replace("*", "");
                }
                sim.Bindings = sarr;
                sim.ServerComment = site.Name;
                //获取请求筛选
                try
                {
                    string str = "";
                    ConfigurationSection filterSection = config.GetSection("system.webServer/security/requestFiltering/fileExtensions", SiteName);
                    ConfigurationElementCollection filterCol = filterSection.GetCollection();
                    foreach (ConfigurationElement ele in filterCol)
                    {
                        // Filters are packed as fileExtension,path items joined by "@", the format
                        // UpdateWebSite splits. The trailing "@" is trimmed, so two filters give
                        // "ext1,path1@ext2,path2".
                        str += ele["fileExtension"] + "," + ele["path"] + "@";
                    }
                    sim.IIsFilters = str.Trim('@');

                }
                catch
                {
                    // A failure while reading the filter section leaves IIsFilters empty instead
                    // of failing the whole read.
                    sim.IIsFilters = "";

                }

                //应用程序池
                sim.AppPoolId = site.Applications[0].ApplicationPoolName;
                // The root is taken from the first virtual directory of the first application. The
                // web.config path below is built from it.
                sim.WwwRoot = site.Applications[0].VirtualDirectories[0].PhysicalPath;

                string webconfig = sim.WwwRoot + "\\web.config";
                webconfig = webconfig.Replace(@"\\", @"\");

                XmlLib xmlWLay = new XmlLib(webconfig);
                XmlNode webNode = xmlWLay.GetNode("configuration/system.webServer/defaultDocument/files");
                // Default documents are the value attributes of the children of
                // defaultDocument/files, joined with commas in document order.
                XmlNodeList xnlNodes = webNode.ChildNodes;//获取defaultDocument的节点列表

                if (xnlNodes.Count > 0)
                {
                    string str = "";
                    foreach (XmlElement xe in xnlNodes) //遍历defaultDocument的节点列表
                    {
                        str += xe.GetAttribute("value") + ",";
                    }
                    sim.defaultDOC = str.Trim(',');

                }
                else
                {
                    sim.defaultDOC = "";
                }



                //站点MIME
                webNode = xmlWLay.GetNode("configuration/system.webServer/staticContent");
                xnlNodes = webNode.ChildNodes;//获取staticContent的节点列表
                List<NameValueCollection> mimeType = new List<NameValueCollection>();
                int i1 = 0;
                // Each staticContent child is read with its attributes crossed, mirroring the
                // crossed write in CreateNewWebSite and UpdateWebSite.
                foreach (XmlElement xe in xnlNodes) //遍历staticContent的节点列表
                {
                    NameValueCollection nv = new NameValueCollection();
                    nv.Add("mimeType", xe.GetAttribute("fileExtension")); i1++;
                    nv.Add("fileExtension", xe.GetAttribute("mimeType"));
                    mimeType.Add(nv);
                }

                sim.MimeMap = mimeType;


                //自定义错误页面
                webNode = xmlWLay.GetNode("configuration/system.webServer/httpErrors");
                xnlNodes = webNode.ChildNodes;//获取httpErrors的节点列表
                // If several error elements exist, the path of the last one is kept. If there are
                // children but none is an error element, HttpErrors is not set here.
                if (xnlNodes.Count > 0)
                {
                    foreach (XmlElement xe in xnlNodes)
                    {
                        if (xe.Name == "error")
                        {
                            sim.HttpErrors = xe.GetAttribute("path");
                        }
                    }
                }
                else
                {
                    // A httpErrors section with no children reads back as empty.
                    sim.HttpErrors = "";

                }





            }
            return sim;
        }
        /// <summary>
        /// 升级一个站点的信息，部分信息组合，目前支持宽带，连接数，网站描述，应用程序，绑定，用户名，密码
        /// </summary>
        /// <param name="SiteName">站点名称</param>
        /// <param name="wsim">站点信息</param>
        /// <returns>操作结果</returns>
        public override ReturnModel UpdateWebSite(string SiteName, WebSite wsim)
        {

            ReturnModel ReM = new ReturnModel();

            // Sites are looked up by the SiteName argument. The model's ServerComment is not used
            // to rename the site.
            Site webSite = sm.Sites[SiteName];
            if (webSite == null)
            {
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.WebSiteNotExists;
                return ReM;
            }
            try
            {
                Configuration mainConfig = sm.GetApplicationHostConfiguration();

                //设置虚拟目录中的访问帐号
                ConfigurationSection vuSec = mainConfig.GetSection("system.applicationHost/sites/site/application/virtualDirectory", SiteName);
                vuSec["userName"] = wsim.GuestUserName;
                vuSec["password"] = wsim.GuestUserPass;
                //设置连接数和带宽
                webSite.Limits.MaxBandwidth = wsim.BandWidth == 4194303 ? 4294967295L : wsim.BandWidth * 1024L;//用户设置的带宽是4194303则设置不限带宽，这个关系到IIS的站点限宽
                webSite.Limits.MaxConnections = wsim.IIS;
                //设置对应的应用程序池
                webSite.Applications[0].ApplicationPoolName = wsim.AppPoolId;

                // The physical path changes to WwwRoot, and the web.config edited below is the one
                // in that new root.
                webSite.Applications[0].VirtualDirectories[0].PhysicalPath = wsim.WwwRoot;

                //站点绑定
                webSite.Bindings.Clear();
                foreach (string a in wsim.Bindings)
                {
                    string[] bindstr = a.Split(new char[] { ':' });
                    // Bindings follow the same rule as in CreateNewWebSite: an empty ip part gets
                    // "*" in front, and entries with an ip part are added unchanged.
                    webSite.Bindings.Add((string.IsNullOrEmpty(bindstr[0]) ? "*" : "") + a, "http");
                }

                //设置网站根目录的web文件的HTTP请求头和其他IIS值
                string webconfig = wsim.WwwRoot + "\\web.config";
                webconfig = webconfig.Replace(@"\\", @"\");

                XmlLib xmlWLay = new XmlLib(webconfig);
                XmlNode webNode = xmlWLay.GetNode("configuration/system.webServer/staticContent");
                webNode.RemoveAll();
                #region 站点MIME
                // Count is read directly, so MimeMap must be a list. An empty list leaves
                // staticContent empty after the RemoveAll above.
                if (wsim.MimeMap.Count > 0)
                {
                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    foreach (NameValueCollection nvc in wsim.MimeMap)
                    {
                        NameValueCollection nv = new NameValueCollection();
                        nv.Add("fileExtension", nvc["mimeType"]);
                        nv.Add("mimeType", nvc["fileExtension"]);
                        retItem.Add(nv);
                    }
                    if (retItem.Count > 0)
                    {
                        xmlWLay.AddItem(webNode, "mimeMap", retItem);
                    }
                }
                #endregion
                #region 站点默认文件
                webNode = xmlWLay.GetNode("configuration/system.webServer/defaultDocument");
                webNode.RemoveAll();
                // Default documents follow the same comma-separated rule as in CreateNewWebSite,
                // with empty parts skipped.
                string[] defstr = wsim.defaultDOC.Split(new char[] { ',' });

                if (defstr.Length > 0)
                {

                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    foreach (string s in defstr)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {

                            NameValueCollection nv = new NameValueCollection();
                            nv.Add("value", s);
                            retItem.Add(nv);
                        }
                    }


                    xmlWLay.AddItem(webNode, "files");
                    if (retItem.Count > 0)
                    {

                        xmlWLay.AddItem(webNode, "files/add", retItem);
                    }


                }
                #endregion

                #region IIS站点  自定义　错误配置
                webNode = xmlWLay.GetNode("configuration/system.webServer/httpErrors");
                webNode.RemoveAll();
                if (!string.IsNullOrEmpty(wsim.HttpErrors))
                {
                    ((XmlElement)webNode).SetAttribute("errorMode", "Custom");
                    ((XmlElement)webNode).SetAttribute("existingResponse", "Replace");
                    List<NameValueCollection> retItem = new List<NameValueCollection>();
                    NameValueCollection nv = new NameValueCollection();
                    nv.Add("statusCode", "404");
                    retItem.Add(nv);
                    xmlWLay.AddItem(webNode, "remove", retItem);

                    retItem.Clear();
                    nv.Clear();
                    nv.Add("path", wsim.HttpErrors);
                    nv.Add("statusCode", "404");
                    retItem.Add(nv);
                    xmlWLay.AddItem(webNode, "error", retItem);


                }
                #endregion
                // web.config is saved before the IIS configuration is committed. If a later step
                // throws, the file is already updated while the method reports WebSiteSetError.
                xmlWLay.Save();

                //设置请求筛选


                string[] iilfall = wsim.IIsFilters.Split(new char[] { '@' });
                if (iilfall.Length > 0)
                {
                    ConfigurationSection iilf = mainConfig.GetSection("system.webServer/security/requestFiltering/fileExtensions", SiteName);
                    // RevertToParent drops the site's own filter entries so the list can be
                    // rebuilt from IIsFilters. This commit also applies every site, binding and
                    // credential change made above.
                    iilf.RevertToParent();
                    sm.CommitChanges();

                    // A committed ServerManager is read-only, so the filters are added through a new
                    // one.
                    sm = new ServerManager();
                    mainConfig = sm.GetApplicationHostConfiguration();
                    iilf = mainConfig.GetSection("system.webServer/security/requestFiltering/fileExtensions", SiteName);
                    ConfigurationElementCollection iilfcoll = iilf.GetCollection();


                    foreach (string s in iilfall)
                    {
                        string[] iilfItem = s.Split(new char[] { ',' });

                        bool was = false;
                        // An extension already in the collection is matched case-insensitively and
                        // skipped. Because each added element joins iilfcoll, a repeated extension
                        // in IIsFilters is also added only once.
                        foreach (ConfigurationElement ce in iilfcoll)
                        {
                            if (ce["fileExtension"].ToString().ToLower() == iilfItem[0].ToLower())
                            {
                                was = true;
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(s) && !was)
                        {

                            ConfigurationElement filterElement = iilfcoll.CreateElement("fileExtension");
                            // The root is lower-cased and stripped of leading and trailing
                            // backslashes before the join: a root of "D:\Web\Site1\" with item
                            // path "bin\x" gives "d:\web\site1\bin\x". An entry without a comma
                            // fails at iilfItem[1] outside the inner try and ends in the outer
                            // catch.
                            string filterPath = wsim.WwwRoot.ToLower().Trim(@"\\".ToCharArray());
                            filterPath = (filterPath + @"\" + iilfItem[1]).Replace(@"\\", @"\").Replace(@"\\", @"\");

                            try
                            {
                                filterElement["fileExtension"] = iilfItem[0];
                                filterElement["path"] = filterPath;
                            }
                            catch (Exception e)
                            {

                                Helper.WriteTxtLog("IIS请求筛选数据添加到字典报错CreateNewWebSite：" + iilfItem[1] + "原因:" + e.Message);
                                continue;

                            }

                            // An element whose attributes could not be set is logged above and
                            // not added.
                            iilfcoll.Add(filterElement);


                        }
                    }

                    // The second commit stores only the filter additions, since every other change
                    // was committed before sm was replaced.
                    sm.CommitChanges();
                }


                // Success is reported only after both commits.
                ReM.BackInfo = ErrorCode.WebSiteSetSucee;
                ReM.ReturnState = true;

            }
            catch (Exception ex)
            {
                Helper.WriteTxtLog("升级站点(UpdateWebSite)出错：" + SiteName + "原因:" + ex.ToString());

                ReM.BackInfo = ErrorCode.WebSiteSetError;
                ReM.ReturnState = false;


            }

            return ReM;
        }

        /// <summary>
        /// 删除一个站点
        /// </summary>
        /// <param name="siteName">站点名称</param>
        public override void DeleteWebSiteByName(string siteName)
        {
            // Unknown names return silently. Only the site is removed; its application pool is
            // left as it is.
            Site WebSite = sm.Sites[siteName];
            if (WebSite == null)
            {
                return;
            }
            sm.Sites.Remove(WebSite);
            sm.CommitChanges();
        }

        /// <summary>
        /// 启动一个网站
        /// </summary>
        /// <param name="siteName">网站名称</param>
        /// <returns></returns>
        public override bool StartWebSite(string siteName)
        {
            // False means only that the site was not found. Exceptions from Start or CommitChanges
            // reach the caller.
            Site site = sm.Sites[siteName];

            if (site == null)
            {
                return false;
            }

            site.Start();


            sm.CommitChanges();
            return true;
        }

        /// <summary>
        /// 停止一个网站
        /// </summary>
        /// <param name="siteName">网站名称</param>
        /// <returns></returns>
        public override bool StopWebSite(string siteName)
        {
            // As with StartWebSite, false means only a missing site, and exceptions are not
            // caught.
            Site site = sm.Sites[siteName];

            if (site == null)
            {
                return false;
            }

            site.Stop();


            sm.CommitChanges();
            return true;
        }
        #endregion
        #region 站点帮助函数
        /// <summary>
        /// Matches the same way as the one-argument overload, but ignores the bindings of the site
        /// named HostName (case-insensitive), so a site can be checked against all the others.
        /// </summary>
        public override bool BindExists(string[] bindStr, string HostName)
        {
            SiteCollection sites = sm.Sites;
            foreach (Site site in sites)
            {
                if (site.Name.ToLower() == HostName.ToLower())
                {
                    continue;
                }
                BindingCollection bindings = site.Bindings;
                foreach (Binding b in bindings)
                {
                    foreach (var bs in bindStr)
                    {
                        string strs = bs.ToLower();
                        string[] s = strs.Split(new char[] { ':' });


                        if (b.ToString().ToLower() == @"http://" + (string.IsNullOrEmpty(s[0]) ? "*" : "") + strs)
                        {
                            return true;
                        }
                    }


                }
            }
            return false;
        }

        /// <summary>
        /// Checks every site's bindings with no exclusion. The first match returns true, and an
        /// empty bindStr returns false.
        /// </summary>
        public override bool BindExists(string[] bindStr)
        {
            SiteCollection sites = sm.Sites;
            foreach (Site site in sites)
            {

                BindingCollection bindings = site.Bindings;
                foreach (Binding b in bindings)
                {
                    foreach (var bs in bindStr)
                    {
                        string strs = bs.ToLower();
                        string[] s = strs.Split(new char[] { ':' });


                        if (b.ToString().ToLower() == @"http://" + (string.IsNullOrEmpty(s[0]) ? "*" : "") + strs)
                        {
                            return true;
                        }
                    }


                }
            }
            return false;
        }

        /// <summary>
        /// Returns the site ID as text, or the string "-1" when no site has this name.
        /// SetWebSiteValue and GetWebSiteValue test that sentinel.
        /// </summary>
        public string GetWebSiteNum(string siteName)
        {
            Site site = sm.Sites[siteName];
            if (site == null)
            {
                return "-1";
            }

            return site.Id.ToString();
        }

        /// <summary>
        /// Returns the smallest positive ID that no site uses.
        /// </summary>
        public override String GetNewWebSiteID()
        {
            ArrayList ar_siteId = new ArrayList();

            SiteCollection sites = sm.Sites;
            foreach (Site site in sites)
            {
                ar_siteId.Add((int)site.Id);
            }

            ar_siteId.Sort();
            int sid_num = 1;
            // Because the IDs are sorted, sid_num steps past each ID equal to it. IDs 1,2,4 give
            // 3, and IDs 2,3 give 1 because 1 never matches.
            foreach (int sid in ar_siteId)
            {
                if (sid_num == sid)
                {
                    sid_num++;
                }
            }

            return sid_num.ToString();
        }

        #endregion
        #region 应用程序池
        /// <summary>
        /// 创建App_POOL
        /// </summary>
        /// <param name="Model">App_pool属性设置类</param>
        /// <returns></returns>
        public override ReturnModel CreateAppPool(AppPool Model)
        {
            ReturnModel ReM = new ReturnModel();

            // GetAppPoolSites returns null when no pool has this name, and otherwise the IDs of
            // the sites using it.
            List<long> WSN = GetAppPoolSites(Model.PoolName);
            // Null means a new pool under the given name. A pool already holding SiteNum or more
            // sites leads to a new pool named from the part before the first "_" plus a
            // yyMMddHHmmss timestamp, so "pool_3" becomes "pool_" followed by twelve digits. A
            // pool with room is reused.
            bool wssnus = false;
            if (WSN == null)
            {
                wssnus = true;
            }
            else if (WSN.Count >= Model.SiteNum)
            {
                wssnus = true;
                string[] poolNameParts = Model.PoolName.Split('_');
                Model.PoolName = poolNameParts[0] + "_" + DateTime.Now.ToString("yyMMddHHmmss");
            }
            else
            {
                wssnus = false;
            }


            // On the reuse path, the existing name is returned as success and none of its settings
            // are changed.
            if (!wssnus)
            {
                ReM.ReturnState = true;
                ReM.BackInfo = Model.PoolName;
                return ReM;
            }
            try
            {

                ApplicationPool apppool = sm.ApplicationPools.Add(Model.PoolName);
                // The pipeline mode is always Classic. The numeric limits below are set only for
                // positive model values, so 0 keeps the IIS default.
                apppool.ManagedPipelineMode = ManagedPipelineMode.Classic;
                apppool.ManagedRuntimeVersion = Model.ManagedRuntimeVersion;
                if (Model.AppPoolQueueLength > 0)
                {
                    apppool.QueueLength = (long)Model.AppPoolQueueLength;
                }
                if (Model.CPULimit > 0)
                {
                    apppool.Cpu.Limit = (long)Model.CPULimit;
                }
                if (Model.CPUResetInterval > 0)
                {
                    // CPUResetInterval and RapidFailProtectionInterval are in minutes.
                    // PingInterval, StartupTimeLimit and ShutdownTimeLimit are in seconds.
                    apppool.Cpu.ResetInterval = TimeSpan.FromMinutes(Model.CPUResetInterval);
                }

                // CPUAction is turned into text and parsed, so a numeric value maps to the
                // ProcessorAction with that number. GetAppPool reads it back as the same integer.
                apppool.Cpu.Action = ((ProcessorAction)(Enum.Parse(typeof(ProcessorAction), Model.CPUAction.ToString())));

                // Enable32BitAppOnWin64 is applied only where Helper.GetOSBit reports 64.
                if (Helper.GetOSBit() == 64)
                {
                    apppool.Enable32BitAppOnWin64 = Model.Enable32BitAppOnWin64;
                }

                // An empty UserName gives the NetworkService identity. Otherwise the pool runs as
                // the given account with its password.
                if (!string.IsNullOrEmpty(Model.UserName))
                {

                    apppool.ProcessModel.IdentityType = ProcessModelIdentityType.SpecificUser;
                    apppool.ProcessModel.UserName = Model.UserName;
                    apppool.ProcessModel.Password = Model.PassWord;
                }
                else
                {
                    apppool.ProcessModel.IdentityType = ProcessModelIdentityType.NetworkService;
                }
                if (Model.PeriodicRestartPrivateMemory > 0)
                {
                    apppool.Recycling.PeriodicRestart.PrivateMemory = (long)Model.PeriodicRestartPrivateMemory;
                }
                if (Model.PeriodicRestartMemory > 0)
                {
                    apppool.Recycling.PeriodicRestart.Memory = (long)Model.PeriodicRestartMemory;
                }
                if (Model.PeriodicRestartRequests > 0)
                {
                    apppool.Recycling.PeriodicRestart.Requests = (long)Model.PeriodicRestartRequests;
                }
                apppool.ProcessModel.PingingEnabled = Model.PingingEnabled;
                if (Model.PingInterval > 0)
                {
                    apppool.ProcessModel.PingInterval = TimeSpan.FromSeconds(Model.PingInterval);
                }
                apppool.Failure.RapidFailProtection = Model.RapidFailProtection;
                if (Model.StartupTimeLimit > 0)
                {
                    apppool.ProcessModel.StartupTimeLimit = TimeSpan.FromSeconds(Model.StartupTimeLimit);
                }
                if (Model.ShutdownTimeLimit > 0)
                {
                    apppool.ProcessModel.ShutdownTimeLimit = TimeSpan.FromSeconds(Model.ShutdownTimeLimit);
                }
                // Schedule entries are "HH:mm" strings, and ":00" is appended before
                // TimeSpan.Parse, so "03:30" becomes 3 h 30 min. Empty entries are skipped, and an
                // unparsable one throws into the catch.
                apppool.Recycling.PeriodicRestart.Schedule.Clear();
                foreach (string s in Model.PeriodicRestartSchedule)
                {

                    if (!string.IsNullOrEmpty(s))
                    {

                        apppool.Recycling.PeriodicRestart.Schedule.Add(TimeSpan.Parse(s + ":00"));
                    }
                }
                if (Model.RapidFailProtectionInterval > 0)
                {
                    apppool.Failure.RapidFailProtectionInterval = TimeSpan.FromMinutes(Model.RapidFailProtectionInterval);
                }
                if (Model.RapidFailProtectionMaxCrashes > 0)
                {
                    apppool.Failure.RapidFailProtectionMaxCrashes = (long)Model.RapidFailProtectionMaxCrashes;
                }

                apppool.AutoStart = Model.AppPoolAutoStart;

                sm.CommitChanges();
                ReM.ReturnState = true;
                ReM.BackInfo = Model.PoolName;


            }
            catch (Exception e)
            {
                // The model is logged as JSON with its PassWord field removed.
                Newtonsoft.Json.Linq.JObject logModel = Newtonsoft.Json.Linq.JObject.FromObject(Model);
                logModel.Remove("PassWord");
                Helper.WriteTxtLog("创建创建连接池(CreateAppPool)出错：参数：" + logModel.ToString(Newtonsoft.Json.Formatting.None) + ":" + e.ToString());

                ReM.ReturnState = false;
                // On this path BackInfo carries the numeric value of AppPoolCreateError rather
                // than the enum value the other methods store.
                ReM.BackInfo = ((int)ErrorCode.AppPoolCreateError).GetHashCode();

            }
            return ReM;

        }
        /// <summary>
        /// 通过AppPOOL的名称控制连接池的启动暂停回收等操作
        /// </summary>
        /// <param name="appPoolName">连接池名称</param>
        /// <param name="Method">操作类型</param>
        /// <returns></returns>
        public override ReturnModel ControlApp(string appPoolName, AppControlMethod Method)
        {
            ReturnModel ReM = new ReturnModel();
            ApplicationPool applicationPool = sm.ApplicationPools[appPoolName];
            if (applicationPool == null)
            {
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.AppPoolNotExists;
                return ReM;
            }
            try
            {
                // A Method outside these four cases still commits and reports success. Delete
                // needs CommitChanges to take effect.
                switch (Method)
                {
                    case AppControlMethod.DeleteApp:
                        sm.ApplicationPools.Remove(applicationPool);
                        break;
                    case AppControlMethod.RecycleApp:
                        applicationPool.Recycle();
                        break;
                    case AppControlMethod.StartApp:
                        applicationPool.Start();
                        break;
                    case AppControlMethod.StopApp:
                        applicationPool.Stop();
                        break;
                }
                sm.CommitChanges();
                ReM.ReturnState = true;
                ReM.BackInfo = ErrorCode.AppPoolOperateSucce;
                return ReM;


            }
            catch
            {
                // Any exception, from the action or from the commit, reports AppPoolOperateError
                // without logging.
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.AppPoolOperateError;
                return ReM;

            }
        }

        /// <summary>
        /// 获取某个应用程序池的属性配置值
        /// </summary>
        /// <param name="appPoolName">应用程序池的名称</param>
        /// <returns>APP_POOL配置的类</returns>
        public override AppPool GetAppPool(string appPoolName)
        {
            ApplicationPool objPool = sm.ApplicationPools[appPoolName];
            if (objPool == null)
            {
                return null;
            }
            AppPool AppPoolModel = new AppPool();
            // long values are cast to int, and TimeSpans are truncated to whole minutes or
            // seconds, the units CreateAppPool and UpdateAppPool expect.
            AppPoolModel.AppPoolQueueLength = (int)objPool.QueueLength;

            AppPoolModel.CPULimit = (int)objPool.Cpu.Limit;
            AppPoolModel.CPUResetInterval = (int)objPool.Cpu.ResetInterval.TotalMinutes;
            // GetHashCode of an int-based enum is its numeric value, which CreateAppPool and
            // UpdateAppPool parse back into ProcessorAction.
            AppPoolModel.CPUAction = (objPool.Cpu.Action).GetHashCode();

            AppPoolModel.PeriodicRestartPrivateMemory = (int)objPool.Recycling.PeriodicRestart.PrivateMemory;
            AppPoolModel.PeriodicRestartMemory = (int)objPool.Recycling.PeriodicRestart.Memory;
            AppPoolModel.PeriodicRestartRequests = (int)objPool.Recycling.PeriodicRestart.Requests;

            AppPoolModel.PingingEnabled = objPool.ProcessModel.PingingEnabled;
            AppPoolModel.PingInterval = (int)objPool.ProcessModel.PingInterval.TotalSeconds;
            AppPoolModel.RapidFailProtection = objPool.Failure.RapidFailProtection;
            AppPoolModel.StartupTimeLimit = (int)objPool.ProcessModel.StartupTimeLimit.TotalSeconds;
            AppPoolModel.ShutdownTimeLimit = (int)objPool.ProcessModel.ShutdownTimeLimit.TotalSeconds;
            // On a system that does not report 64 bits, Enable32BitAppOnWin64 keeps the model's
            // default.
            if (Helper.GetOSBit() == 64)
            {
                AppPoolModel.Enable32BitAppOnWin64 = objPool.Enable32BitAppOnWin64;
            }
            ScheduleCollection periodSchuedules = objPool.Recycling.PeriodicRestart.Schedule;
            string[] asr = new string[periodSchuedules.Count];

            for (int i = 0; i < periodSchuedules.Count; i++)
            {

                // Times are formatted as zero-padded "HH:mm", so 3 h 5 min becomes "03:05", the
                // form CreateAppPool parses after appending ":00".
                asr[i] = periodSchuedules[i].Time.Hours.ToString().PadLeft(2, '0') + ":" + periodSchuedules[i].Time.Minutes.ToString().PadLeft(2, '0');
            }

            AppPoolModel.PeriodicRestartSchedule = asr;
            AppPoolModel.RapidFailProtectionInterval = (int)objPool.Failure.RapidFailProtectionInterval.TotalMinutes;
            AppPoolModel.RapidFailProtectionMaxCrashes = (int)objPool.Failure.RapidFailProtectionMaxCrashes;
            AppPoolModel.AppPoolAutoStart = objPool.AutoStart;

            return AppPoolModel;
        }

        /// <summary>
        /// 更新PPOOL的配置
        /// </summary>
        /// <param name="appPoolName">连接池名称</param>
        /// <param name="Model">AppPool模型</param>
        /// <returns>True:成功False失败</returns>
        public override Boolean UpdateAppPool(string appPoolName, AppPool Model)
        {
            // Applies the same rules as CreateAppPool to the shared settings of an existing pool.
            // The identity is left as it is. A missing pool or any exception returns false, with
            // no log.
            ApplicationPool objPool = sm.ApplicationPools[appPoolName];
            if (objPool == null)
            {
                return false;
            }
            try
            {
                objPool.ManagedPipelineMode = ManagedPipelineMode.Classic;
                objPool.ManagedRuntimeVersion = Model.ManagedRuntimeVersion;
                if (Model.AppPoolQueueLength > 0)
                {
                    objPool.QueueLength = (long)Model.AppPoolQueueLength;
                }
                if (Model.CPULimit > 0)
                {
                    objPool.Cpu.Limit = (long)Model.CPULimit;
                }
                if (Model.CPUResetInterval > 0)
                {
                    objPool.Cpu.ResetInterval = TimeSpan.FromMinutes(Model.CPUResetInterval);
                }

                objPool.Cpu.Action = ((ProcessorAction)(Enum.Parse(typeof(ProcessorAction), Model.CPUAction.ToString())));

                if (Model.PeriodicRestartPrivateMemory > 0)
                {
                    objPool.Recycling.PeriodicRestart.PrivateMemory = (long)Model.PeriodicRestartPrivateMemory;
                }
                if (Model.PeriodicRestartMemory > 0)
                {
                    objPool.Recycling.PeriodicRestart.Memory = (long)Model.PeriodicRestartMemory;
                }
                if (Model.PeriodicRestartRequests > 0)
                {
                    objPool.Recycling.PeriodicRestart.Requests = (long)Model.PeriodicRestartRequests;
                }
                objPool.ProcessModel.PingingEnabled = Model.PingingEnabled;
                if (Model.PingInterval > 0)
                {
                    objPool.ProcessModel.PingInterval = TimeSpan.FromSeconds(Model.PingInterval);
                }
                objPool.Failure.RapidFailProtection = Model.RapidFailProtection;
                if (Model.StartupTimeLimit > 0)
                {
                    objPool.ProcessModel.StartupTimeLimit = TimeSpan.FromSeconds(Model.StartupTimeLimit);
                }
                if (Model.ShutdownTimeLimit > 0)
                {
                    objPool.ProcessModel.ShutdownTimeLimit = TimeSpan.FromSeconds(Model.ShutdownTimeLimit);
                }
                // The schedule is cleared first, so an empty PeriodicRestartSchedule removes every
                // scheduled recycle.
                objPool.Recycling.PeriodicRestart.Schedule.Clear();
                foreach (string s in Model.PeriodicRestartSchedule)
                {

                    if (!string.IsNullOrEmpty(s))
                    {

                        objPool.Recycling.PeriodicRestart.Schedule.Add(TimeSpan.Parse(s + ":00"));
                    }
                }
                if (Model.RapidFailProtectionInterval > 0)
                {
                    objPool.Failure.RapidFailProtectionInterval = TimeSpan.FromMinutes(Model.RapidFailProtectionInterval);
                }
                if (Model.RapidFailProtectionMaxCrashes > 0)
                {
                    objPool.Failure.RapidFailProtectionMaxCrashes = (long)Model.RapidFailProtectionMaxCrashes;
                }

                objPool.AutoStart = Model.AppPoolAutoStart;
                if (Helper.GetOSBit() == 64)
                {
                    objPool.Enable32BitAppOnWin64 = Model.Enable32BitAppOnWin64;
                }
                sm.CommitChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 通过APPPOOL名称删除一个APPPOOL
        /// </summary>
        /// <param name="PoolName"></param>
        /// <returns></returns>
        public override ReturnModel DelAppPool(string PoolName)
        {
            ReturnModel ReM = new ReturnModel();
            // A missing pool counts as success and returns AppPoolInexistence, the same code
            // returned after a removal.
            List<long> WSN = GetAppPoolSites(PoolName);
            if (WSN == null)
            {

                ReM.ReturnState = true;
                ReM.BackInfo = ErrorCode.AppPoolInexistence;
                return ReM;
            }

            // Only a pool that no site uses is removed. Otherwise nothing changes and
            // AppPoolEmIStillBeingUsed is returned.
            if (WSN.Count == 0)
            {
                ApplicationPool apppool = sm.ApplicationPools[PoolName];
                sm.ApplicationPools.Remove(apppool);
                sm.CommitChanges();
                ReM.ReturnState = true;
                ReM.BackInfo = ErrorCode.AppPoolInexistence;
                return ReM;
            }
            else
            {
                ReM.ReturnState = false;
                ReM.BackInfo = ErrorCode.AppPoolEmIStillBeingUsed;
                return ReM;
            }
        }
        /// <summary>
        /// 通过app pool的名称获取与之关联的网站
        /// </summary>
        /// <param name="appPoolName">应用程序池名称</param>
        /// <returns>与之关联的网站(网站id)</returns>
        public override List<long> GetAppPoolSites(String appPoolName)
        {
            ApplicationPool objPool = sm.ApplicationPools[appPoolName];
            if (objPool == null)
            {
                return null;
            }
            // An existing pool with no users gives an empty list, which CreateAppPool and
            // DelAppPool treat differently from the null of a missing pool.
            List<long> siteList = new List<long>();
            SiteCollection sites = sm.Sites;
            foreach (Site site in sites)
            {
                ApplicationCollection applications = site.Applications;
                foreach (Microsoft.Web.Administration.Application application in applications)
                {
                    // Every application of every site is checked case-insensitively, so a site
                    // appears once for each of its applications that uses the pool.
                    if (application.ApplicationPoolName.ToLower() == appPoolName.ToLower())
                    {
                        siteList.Add(site.Id);
                    }
                }
            }
            return siteList;
        }
        #endregion
    }
}
