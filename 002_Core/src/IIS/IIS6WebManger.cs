using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Reflection;
using CommonLib;
using CommonLib.Enums;
using CommonLib.Model;
using IISOle;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Core.IIS
{
	//使用IIS6类
    public class IIS6WebManger : IISWebManger
    {
        #region 使用WebAdministration

        [MethodImpl(MethodImplOptions.NoInlining)]
public System.DirectoryServices.DirectoryEntry GetDirectoryEntry(string entPath)

        {
            DirectoryEntry entry = new DirectoryEntry(entPath);
            return entry;
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel SetWebSiteValue(string SiteName, string KeyName, string KeyValue, string GetTypeStr)

        {
            // The site must exist before anything is read. An unknown name returns SiteNotExist
            // without touching the metabase.
            ReturnModel returnInfo = new ReturnModel();
            string siteRootKey = GetWebSiteNum(SiteName);
            if (siteRootKey == "")
            {
                returnInfo.ReturnState = false;
                returnInfo.BackInfo = ErrorCode.SiteNotExist;
                return returnInfo;
            }
            WebSite webSetting = null;
            try
            {
                // The whole current site configuration is loaded so that only the named property
                // changes. UpdateWebSite later writes every field of this object back, so all
                // other settings are re-saved with the values they already had.
                webSetting = GetWebSiteInfo(SiteName);//使用这个对象返回
                // Every public property of WebSite is visited, but only the one whose name equals
                // KeyName case-insensitively is assigned. objValue is rebuilt identically on each
                // pass because it depends only on KeyValue and GetTypeStr.
                PropertyInfo[] propertys = webSetting.GetType().GetProperties();
                string typeStr = string.Empty;
                foreach (var pro in propertys)
                {
                    object objValue = new object();
                    string stringValue = "";
                    string[] stringArrValue = { };
                    int intValue = 0;
                    // GetTypeStr is compared with CLR type names. typeStr.GetType().ToString() is
                    // "System.String", so a string type means KeyValue is stored unchanged. If
                    // GetTypeStr matches none of the branches, objValue stays a bare object,
                    // SetValue on a typed property throws, and the catch below reports
                    // UpdateSiteFailed.
                    if (GetTypeStr == typeStr.GetType().ToString())
                        objValue = KeyValue;
                    else if (GetTypeStr == "System.Collections.Specialized.NameValueCollection")
                    {
                        // The MIME list format is comma-separated "extension&mimetype" pairs. For
                        // example ".htm&text/html,.xyz&application/x" gives two collections, each
                        // with Extension and MimeType keys. An entry without '&' makes names[1]
                        // throw, which lands in the catch.
                        string[] strList = KeyValue.Split(',');
                        List<NameValueCollection> nameValueList = new List<NameValueCollection>();
                        // An empty KeyValue yields an empty list. UpdateWebSite only writes MIME
                        // maps when the list has entries, so an empty value leaves the existing
                        // maps as they are.
                        if (!string.IsNullOrEmpty(KeyValue))
                        {
                            for (int i = 0; i < strList.Length; i++)
                            {
                                NameValueCollection item = new NameValueCollection();
                                string[] names = strList[i].Split('&');
                                item.Add("Extension", names[0]);
                                item.Add("MimeType", names[1]);
                                nameValueList.Add(item);
                            }
                        }
                        objValue = nameValueList;

                    }
                    else if (GetTypeStr == (stringArrValue).GetType().ToString())
                    {
                        // Both CRLF and LF line breaks are turned into '|' before splitting, so
                        // multi-line text becomes one array element per line. For example
                        // "a\r\nb\nc" becomes {"a","b","c"}. A literal '|' inside the text also
                        // splits.
                        KeyValue = KeyValue.Replace("\r\n", @"|").Replace("\n", @"|");
                        objValue = KeyValue.Split('|');
                    }
                    else if (GetTypeStr == (intValue).GetType().ToString())
                    {
                        // For "System.Int32" the text is converted by ToObj.GetInt32, with 0
                        // passed as the fallback argument.
                        objValue = CommonLib.ToObj.GetInt32(KeyValue, 0);
                    }
                    if (pro.Name.ToLower() == KeyName.ToLower())
                    {
                        pro.SetValue(webSetting, objValue, null);
                    }
                }

                // The modified object is persisted through the normal update path, so this method
                // returns exactly what UpdateWebSite returns on success or failure.
                returnInfo = UpdateWebSite(SiteName, webSetting);

            }
            catch (Exception ex)
            {
                // Any failure in reflection, parsing or the update is logged together with the
                // site, key, value and type name, and the method reports UpdateSiteFailed.
                Helper.WriteTxtLog("设置网站属性异常信息SetWebConfig网站：" + SiteName + "属性" + KeyName + "值:" + KeyValue + "返回类型：" + GetTypeStr + "异常信息" + ex.ToString());
                returnInfo.ReturnState = false;
                returnInfo.BackInfo = ErrorCode.UpdateSiteFailed;
            }
            return returnInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel ControlAPPBySiteName(string SiteName, AppControlMethod Method)

        {
            ReturnModel returnModel = new ReturnModel();
            // The pool is taken from the site's AppPoolId property by name. GetWebSiteValue
            // returns the SiteNotExist text when the site is missing, and an empty string when the
            // pool is unset. Both cases are checked before ControlApp is called.
            string appPoolName = GetWebSiteValue(SiteName, "AppPoolId");
            if (string.IsNullOrEmpty(appPoolName))
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = ErrorCode.AppPoolNotFound;
                return returnModel;
            }
            // The not-found case arrives as a string rather than a code, so it is recognised by
            // comparing against ErrorCode.SiteNotExist.ToString() and passed back as the BackInfo.
            if (appPoolName == ErrorCode.SiteNotExist.ToString())
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = appPoolName;
                return returnModel;
            }
            return ControlApp(appPoolName, Method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override string GetWebSiteValue(string SiteName, string KeyName)

        {
            // Returns text for any WebSite property. Strings come back as they are, string arrays
            // are joined with Environment.NewLine, and everything else uses ToString(). For
            // example Bindings {":80:a", ":80:b"} returns ":80:a" + newline + ":80:b". An unknown
            // KeyName returns an empty string.
            string backStr = "";
            string siteIndex = GetWebSiteNum(SiteName);
            if (siteIndex == "")
            {
                // The not-found result is a string, not an empty value, and ControlAPPBySiteName
                // relies on that exact text.
                return ErrorCode.SiteNotExist.ToString();
            }
            // The site data here is read through IISHelper.GetWebSiteInfo, not this class's own
            // GetWebSiteInfo.
            WebSite webSetting = IISHelper.GetWebSiteInfo(SiteName); //使用对象返回属性
            PropertyInfo[] propertys = webSetting.GetType().GetProperties();
            string typeStr = string.Empty;
            foreach (var pro in propertys)
            {
                object objValue = new object();
                string stringValue = "";
                string[] stringArrValue = { };
                // Property names are matched case-insensitively, so "apppoolid" finds AppPoolId.
                // The first match returns immediately.
                if (pro.Name.ToLower() == KeyName.ToLower())
                {
                    objValue = pro.GetValue(webSetting, null);
                    if (objValue.GetType().ToString() == stringValue.GetType().ToString())
                        return (string)objValue;
                    else if (objValue.GetType().ToString() == stringArrValue.GetType().ToString())
                    {
                        string[] strLst = (string[])objValue;
                        for (int i = 0; i < strLst.Length; i++)
                        {
                            backStr += strLst[i];
                            if (i < strLst.Length - 1)
                            {
                                backStr += Environment.NewLine;
                            }
                        }
                    }
                    else
                        backStr = objValue.ToString();
                    return backStr;
                }
            }
            return backStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override int CreateNewWebSite(CommonLib.Model.WebSite siteInfo)

        {
            // Refuses to create the site if any requested binding is already used by any existing
            // site, regardless of name. A refusal is logged and reported as 0, the same value used
            // for every failure.
            if (this.BindExists(siteInfo.Bindings))
            {
                Helper.WriteTxtLog(siteInfo.ServerComment + "此站点中已存在绑定信息不允许重复添加");
                return 0;
            }
            int siteNum;

            try
            {
                // GetSiteCount counts named sites and PublicSN.HostNum is the cap. Once the count
                // reaches it, creation returns 0 without a log entry.
                if (GetSiteCount() >= PublicSN.HostNum)
                {
                    return 0;
                }
                // A site whose ServerComment already matches this one, ignoring case, blocks
                // creation. Names therefore stay unique across the server.
                string webSiteId = GetWebSiteNum(siteInfo.ServerComment);
                if (webSiteId != "")
                {
                    Helper.WriteTxtLog(siteInfo.ServerComment + "已经存在网站标识：" + webSiteId);
                    return 0;
                }

                //生成网站基础根目录
                DirectoryEntry w3svc;
                // New sites are created as numbered children of the W3SVC root.
                w3svc = GetDirectoryEntry(
                   "IIS://localhost/W3SVC/");

                // The number comes from GetNewWebSiteID, the lowest positive integer not yet used
                // as a site node name.
                string newNum = GetNewWebSiteID();
                // The IIsWebServer node is committed empty first so it exists in the metabase
                // before its properties are written and committed below.
                DirectoryEntry newSite = w3svc.Children.Add(newNum, @"IIsWebServer");
                newSite.CommitChanges();

                #region 写入IIS配置信息
                // These two metabase properties are filled from the model's GuestUserName and
                // GuestUserPass fields. GetWebSiteInfo and UpdateWebSite read and write the same
                // pairing, so the mapping stays consistent in both directions.
                newSite.Properties["ServerAutoStart"].Value = siteInfo.GuestUserName;
                newSite.Properties["ServerBindings"].Value = siteInfo.GuestUserPass;

                // Bandwidth is multiplied by 1024 on the way in and divided by 1024 in
                // GetWebSiteInfo. For example 512 is stored as 524288 and read back as 512. Zero
                // or negative values leave the IIS default in place.
                if (siteInfo.BandWidth > 0)
                    newSite.Properties["MaxBandwidth"].Value = siteInfo.BandWidth * 1024; //网站带宽配置

                // MaxConnections is only written for positive values, so 0 means the server
                // default.
                if (siteInfo.IIS > 0)
                    newSite.Properties["MaxConnections"].Value = siteInfo.IIS; //IIS并发连接数配置

                newSite.Properties["DefaultDoc"].Value = siteInfo.defaultDOC; //默认首页配置

                // Bindings and ScriptMaps are assigned as whole arrays, replacing any previous
                // list.
                newSite.Properties["Bindings"].Value = siteInfo.Bindings;  //绑定主机头配置
                newSite.Properties["ServerComment"].Value = siteInfo.ServerComment;  //网站描述配置

                //设置脚本映射
                newSite.Properties["ScriptMaps"].Value = siteInfo.Scriptmaps;

                //设置错误页重定向信息
                newSite.Properties["HttpErrors"].Value = true;
                // The stored error text starts with a fixed mapping for codes 500 and 400,
                // followed by '|' and the caller's HttpErrors string.
                newSite.Properties["HttpErrors"].Value = "500,400;http://www.baidu.com/index/;url|" + siteInfo.HttpErrors;

                // This commit saves every site-level property set above, before the root virtual
                // directory is created.
                newSite.CommitChanges();
                #endregion

                #region 写入IIS根目录配置信息
                DirectoryEntry root;
                // Each site needs a Root virtual directory. It is committed once so that it exists
                // before its pool, path and access flags are set.
                root = newSite.Children.Add("Root", @"IIsWebVirtualDir");
                root.CommitChanges();

                //IIS根目录配置信息 
                root.Properties["AppPoolId"].Value = siteInfo.AppPoolId;
                root.Properties["Path"].Value = siteInfo.WwwRoot;
                // Read, script and no-remote-execute access is set as one flag string on the site
                // root.
                root.Properties["AccessFlags"].Value = "AccessRead|AccessScript|AccessNoRemoteExecute"; //访问权限
                // AppCreate with true turns the root directory into an application, which lets the
                // AppPoolId assignment take effect.
                root.Invoke("AppCreate", true);
                root.CommitChanges();
                #endregion
                // The numeric site ID is returned. The catch logs only the exception message and
                // returns 0, so callers see 0 for both refusals and errors.
                siteNum = ToObj.GetInt32(newNum, 0);
            }
            catch (Exception ex)
            {
                Helper.WriteTxtLog(ex.Message);
                siteNum = 0;
            }

            return siteNum;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
public override WebSite GetWebSiteInfo(string SiteName)

        {
            // An unknown site returns a freshly constructed WebSite with default fields instead of
            // null, so callers cannot tell "missing" from "empty" by the return value alone.
            string siteIndex = GetWebSiteNum(SiteName);
            CommonLib.Model.WebSite siteInfo = new CommonLib.Model.WebSite();
            if (siteIndex != "")
            {
                DirectoryEntry newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex);
                siteInfo.GuestUserName = (string)newSite.Properties["ServerAutoStart"].Value;
                siteInfo.GuestUserPass = (string)newSite.Properties["ServerBindings"].Value;
                // The metabase value is parsed through text and divided by 1024, the reverse of
                // the write in CreateNewWebSite and UpdateWebSite. For example 1048576 becomes
                // 1024. A null MaxBandwidth value throws here.
                siteInfo.BandWidth = Int32.Parse(((Int64.Parse(newSite.Properties["MaxBandwidth"].Value.ToString()) / 1024)).ToString());
                siteInfo.IIS = Int64.Parse(newSite.Properties["MaxConnections"].Value.ToString());
                siteInfo.defaultDOC = (string)newSite.Properties["DefaultDoc"].Value;
                // ADSI returns a single binding as a plain value and several as object[]. Both
                // shapes are normalised to string[] so callers always get an array. The same
                // handling is repeated for ScriptMaps below.
                object bindings = newSite.Properties["Bindings"].Value;
                if (bindings is object[])
                {
                    var objDatas = (object[])newSite.Properties["Bindings"].Value;
                    string[] strArray = new string[objDatas.Length];
                    for (int i = 0; i < objDatas.Length; i++)
                    {
                        strArray[i] = objDatas[i].ToString();
                    }
                    siteInfo.Bindings = strArray;
                }
                else
                {
                    siteInfo.Bindings = new string[] { (string)bindings };
                }
                siteInfo.ServerComment = (string)newSite.Properties["ServerComment"].Value;
                object scriptmaps = newSite.Properties["ScriptMaps"].Value;
                if (scriptmaps is object[])
                {
                    var objDatas = (object[])newSite.Properties["ScriptMaps"].Value;
                    string[] strArray = new string[objDatas.Length];
                    for (int i = 0; i < objDatas.Length; i++)
                    {
                        strArray[i] = objDatas[i].ToString();
                    }
                    siteInfo.Scriptmaps = strArray;
                }
                else
                {
                    siteInfo.Scriptmaps = new string[] { (string)scriptmaps };
                }
                // Line breaks are stripped from the error-page text. UpdateWebSite writes it back
                // with a leading CRLF.
                siteInfo.HttpErrors = newSite.Properties["HttpErrors"].Value.ToString().Replace("\r\n", "");
                //获取网站Filters信息
                try
                {
                    string filtersStr = "";
                    // Filters are read in the order given by the comma-separated FilterLoadOrder.
                    // Each is emitted as "name,path" and the entries are joined with '@'. For
                    // example names "a,b" give "a,pathA@b,pathB". This is the format UpdateWebSite
                    // parses.
                    newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex + "/Filters");
                    string[] filterNames = newSite.Properties["FilterLoadOrder"].Value.ToString().Split(',');
                    foreach (string item in filterNames)
                    {
                        newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex + "/Filters/" + item);
                        filtersStr += item + "," + newSite.Properties["FilterPath"].Value + "@";
                    }
                    // Trim('@') removes the separator left after the last entry.
                    siteInfo.IIsFilters = filtersStr.Trim('@');
                }
                catch
                {
                    // A missing Filters node or any read error is reported as no filters, not as a
                    // failure of the whole read.
                    siteInfo.IIsFilters = "";
                }


                //网站子节点配置信息 
                newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex + "/Root");
                // The application pool and physical path come from the Root virtual directory, not
                // from the site node itself.
                siteInfo.AppPoolId = (string)newSite.Properties["AppPoolId"].Value;
                siteInfo.WwwRoot = (string)newSite.Properties["Path"].Value;

                //获取Mime映射
                List<NameValueCollection> minMapList = new List<NameValueCollection>();
                {
                    // Each MimeMap entry is a COM object cast to IISOle.IISMimeType and copied
                    // into a NameValueCollection with Extension and MimeType keys. This is the
                    // same shape SetWebSiteValue builds and UpdateWebSite consumes.
                    var Extensionscol = newSite.Properties["MimeMap"];
                    if (Extensionscol != null && Extensionscol.Count > 0)
                    {
                        foreach (var item in Extensionscol)
                        {
                            IISOle.IISMimeType mimeMap = (IISOle.IISMimeType)item;
                            NameValueCollection nameValue = new NameValueCollection();
                            nameValue.Add("Extension", mimeMap.Extension);
                            nameValue.Add("MimeType", mimeMap.MimeType);
                            minMapList.Add(nameValue);
                        }
                    }
                    siteInfo.MimeMap = minMapList;

                }
            }
            return siteInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel UpdateWebSite(string SiteName, WebSite wsim)

        {
            // Applies a whole WebSite object to an existing site. It writes site properties, then
            // rebuilds filters, then sets root settings, then merges MIME maps. Each stage commits
            // separately, so a failure in a later stage leaves the earlier stages saved.
            ReturnModel returnInfo = new ReturnModel();
            string siteIndex = GetWebSiteNum(SiteName);
            if (siteIndex == "")
            {
                returnInfo.ReturnState = false;
                returnInfo.BackInfo = ErrorCode.SiteNotExist;
                return returnInfo;
            }
            try
            {
                DirectoryEntry newSite;
                newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex);

                // Positive-only checks on bandwidth and connections mean that 0 in the model
                // leaves the current metabase value unchanged, unlike the other properties, which
                // are always overwritten.
                newSite.Properties["ServerAutoStart"].Value = wsim.GuestUserName;
                newSite.Properties["ServerBindings"].Value = wsim.GuestUserPass;

                if (wsim.BandWidth > 0)
                    newSite.Properties["MaxBandwidth"].Value = wsim.BandWidth * 1024; //网站带宽配置

                if (wsim.IIS > 0)
                    newSite.Properties["MaxConnections"].Value = wsim.IIS; //IIS并发连接数配置


                newSite.Properties["DefaultDoc"].Value = wsim.defaultDOC;

                newSite.Properties["Bindings"].Value = wsim.Bindings;
                newSite.Properties["ServerComment"].Value = wsim.ServerComment;

                //修改脚本映射
                newSite.Properties["ScriptMaps"].Value = wsim.Scriptmaps;

                //设置错误页重定向信息
                newSite.Properties["HttpErrors"].Value = ("\r\n" + wsim.HttpErrors);
                // The CRLF prefix added above matches GetWebSiteInfo, which strips line breaks
                // when reading the value back.
                newSite.CommitChanges();


                //写入网站的Filters信息，必须先全部清空之前的filters 再写入  否则会报已存在同样的设置不能重复添加
                string[] filtersArry = wsim.IIsFilters.Split('@');
                try
                {
                    DirectoryEntry dirFilters = GetDirectoryEntry("IIS://localhost/W3SVC/" + siteIndex + "/Filters");
                    // Any failure to find or remove the old Filters node is ignored, because a
                    // site may not have one yet.
                    newSite.Children.Remove(dirFilters);
                }
                catch { }
                // A fresh Filters container is added and filled. FilterLoadOrder lists only the
                // entries that were accepted.
                DirectoryEntry dirFilter = newSite.Children.Add("Filters", @"IIsFilters");
                string filterLoadOrder = "";
                foreach (string str in filtersArry)
                {
                    // Empty segments, such as the one produced by splitting an empty string, are
                    // skipped.
                    if (!string.IsNullOrEmpty(str))
                    {
                        string[] strArray = str.Split(',');

                        // The filter path is resolved against the site root. The root is
                        // lower-cased, stripped of backslashes at both ends, and given one
                        // trailing backslash. For example root "D:\Web\Site1\" and filter path
                        // "bin/f.dll" give "d:\web\site1\bin\f.dll" after slashes are converted
                        // and doubled backslashes collapsed.
                        string siteRoot = wsim.WwwRoot.ToLower().Trim(@"\".ToCharArray()) + @"\";
                        string filterPath = siteRoot + strArray[1];
                        filterPath = (filterPath.Replace("/", @"\").Replace(@"\\", @"\"));
                        // Entries whose resolved path falls outside the site root, for example
                        // through ".." segments, are logged and left out of both the container and
                        // the load order.
                        if (!IsPathUnderRoot(siteRoot.Replace("/", @"\"), filterPath))
                        {
                            Helper.WriteTxtLog("名为" + strArray[0] + "的过滤器路径不在网站目录内,已跳过:" + strArray[1]);
                            continue;
                        }
                        // The name is added to the load order before the child is created. An
                        // entry whose properties then fail to commit still appears in
                        // FilterLoadOrder.
                        filterLoadOrder = filterLoadOrder + strArray[0] + ",";
                        DirectoryEntry childrenFilter = dirFilter.Children.Add(strArray[0], @"IIsFilter");
                        try
                        {
                            childrenFilter.Properties["FilterDescription"].Value = strArray[0];
                            childrenFilter.Properties["FilterPath"].Value = filterPath;
                            childrenFilter.Properties["AddExtensionFile"].Value = true;
                            childrenFilter.CommitChanges();

                        }
                        catch (Exception ex)
                        {
                            Helper.WriteTxtLog("名为" + strArray[1] + "的过滤器,已存在形成冲突,错误:" + ex.Message);
                        }
                    }
                }
                // The trailing comma is trimmed, so two accepted filters give "a,b". With none
                // accepted, the load order is an empty string.
                filterLoadOrder = filterLoadOrder.Trim(',');
                dirFilter.Properties["FilterLoadOrder"].Value = filterLoadOrder;
                dirFilter.CommitChanges();



                //写入IIS根目录配置信息 
                newSite = new DirectoryEntry("IIS://localhost/W3SVC/" + siteIndex + "/Root");
                newSite.Properties["AppPoolId"].Value = wsim.AppPoolId;
                newSite.Properties["Path"].Value = wsim.WwwRoot;
                newSite.CommitChanges();
          

                //写入MimeMap信息
                if (wsim.MimeMap.Count > 0)
                {
                    // Each incoming extension replaces the existing entry with the same extension,
                    // compared case-insensitively. At most one match is removed before the new one
                    // is added and committed. Extensions not listed in the model keep their
                    // current mappings.
                    foreach (NameValueCollection nameValue in wsim.MimeMap)
                    {
                        var Extensionscol = newSite.Properties["MimeMap"];
                        foreach (var item in Extensionscol)
                        {
                            IISOle.IISMimeType MimeMap = (IISOle.IISMimeType)item;
                            if (nameValue["Extension"].ToLower() == MimeMap.Extension.ToLower())
                            {
                                Extensionscol.Remove(item);
                                break;
                            }
                        }
                        try
                        {         
                              IISOle.IISMimeType newMineMap = new MimeMapClass
                              {
                                  Extension = nameValue["Extension"],
                                  MimeType = nameValue["MimeType"]
                              };
                              // Each MIME entry is committed individually. A failure is logged and
                              // the loop moves on, so the method can still report success when
                              // some entries were not saved.
                              Extensionscol.Add(newMineMap);
                              newSite.CommitChanges();
                        }
                        catch (Exception ex)
                        {
                            Helper.WriteTxtLog(ex.ToString());
                        }
                    }
                }


             
                returnInfo.ReturnState = true;
                returnInfo.BackInfo = ErrorCode.UpdateSiteSuccess;
            }
            catch (Exception ex)
            {
                Helper.WriteTxtLog("更新网站信息:站点名称：" + SiteName + "信息" + ex.ToString());
                returnInfo.BackInfo = ErrorCode.UpdateSiteFailed;
                returnInfo.ReturnState = false;
            }
            return returnInfo;

        }

        /// <summary>
        /// Both paths are normalised with Path.GetFullPath, which resolves "." and ".." segments,
        /// and then compared as a case-insensitive prefix. The root is forced to end in a backslash
        /// so that "d:\site" does not accept "d:\site2\x.dll". Any exception from GetFullPath, such
        /// as malformed path text, counts as outside the root.
        /// </summary>
        private static bool IsPathUnderRoot(string rootPath, string fullPath)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(rootPath);
                if (!root.EndsWith(@"\"))
                    root += @"\";
                string target = System.IO.Path.GetFullPath(fullPath);
                return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override void DeleteWebSiteByName(string siteName)

        {
            //如果该站点存在  执行删除
            string webSiteId = GetWebSiteNum(siteName);
            // Does nothing when the site is not found. Otherwise the site node is removed from the
            // W3SVC root and committed. Errors from the metabase are not caught and reach the
            // caller.
            if (webSiteId != "")
            {
                string iisPath = string.Format(@"IIS://localhost/W3SVC/{0}", webSiteId);

                DirectoryEntry d = GetDirectoryEntry(iisPath);
                string svcPath = "IIS://localhost/W3SVC/";
                DirectoryEntry entry = GetDirectoryEntry(svcPath);
                entry.Children.Remove(d);
                entry.CommitChanges();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool StartWebSite(string siteName)

        {
            // Calls the ADSI Start method on the site node. It returns false both when the site
            // name is unknown and when the call throws.
            string webSiteId = GetWebSiteNum(siteName);
            if (webSiteId != "")
            {
                try
                {
                    string iisPath = string.Format(@"IIS://localhost/W3SVC/{0}", webSiteId);

                    DirectoryEntry d = GetDirectoryEntry(iisPath);
                    d.Invoke("Start");
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool StopWebSite(string siteName)

        {
            // Mirrors StartWebSite with the ADSI Stop method and the same false results for an
            // unknown site or a failed call.
            string webSiteId = GetWebSiteNum(siteName);
            if (webSiteId != "")
            {
                try
                {
                    string iisPath = string.Format(@"IIS://localhost/W3SVC/{0}", webSiteId);

                    DirectoryEntry d = GetDirectoryEntry(iisPath);
                    d.Invoke("Stop");
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool BindExists(string[] bindStr, string HostName)

        {
            // Checks whether any of the given bindings is used by another site. The site whose
            // ServerComment equals HostName, ignoring case, is skipped, so a site being edited
            // does not collide with its own bindings. Sites with no ServerComment are also
            // skipped.
            string iisPath = @"IIS://localhost/W3SVC/";
            DirectoryEntry iis = GetDirectoryEntry(iisPath);
            foreach (DirectoryEntry d in iis.Children)
            {
                if (d.SchemaClassName == "IIsWebServer")
                {
                    if (d.Properties["ServerComment"].Value != null)
                    {
                        string sitedname = d.Properties["ServerComment"].Value.ToString().ToLower();
                        if (sitedname != HostName.ToLower())
                        {
                            object bind = d.Properties["Bindings"].Value;
                            // Bindings may be a single string or an object[]. Each binding is
                            // compared with every requested one using exact, case-sensitive string
                            // equality, and the first match returns true.
                            if (bind is object[])
                            {                                
                                    var objDatas = (object[])bind;
                                    for (int i = 0; i <= objDatas.GetUpperBound(0); i++)
                                    {
                                        for (int j = 0; j <= bindStr.GetUpperBound(0); j++)
                                        {
                                            if (objDatas[i].ToString() == bindStr[j])
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                
                            }
                            else
                            {
                                var bindObj = (string)bind;
                                for (int i = 0; i <= bindStr.GetUpperBound(0); i++)
                                {
                                    if (bindObj == bindStr[i])
                                    {
                                        return true;
                                    }
                                }
                            }

                        }
                    }
                }

            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool BindExists(string[] bindStr)

        {

            // Same comparison as the overload above, but every IIsWebServer node is checked,
            // including unnamed ones and the site with the requested name. CreateNewWebSite uses
            // this stricter form.
            string iisPath = @"IIS://localhost/W3SVC/";
            DirectoryEntry iis = GetDirectoryEntry(iisPath);
            foreach (DirectoryEntry d in iis.Children)
            {
                if (d.SchemaClassName == "IIsWebServer")
                {
                    object bind = d.Properties["Bindings"].Value;
                    if (bind is object[])
                    {
                        var objDatas = (object[])bind;
                        for (int i = 0; i <= objDatas.GetUpperBound(0); i++)
                        {
                            for (int j = 0; j <= bindStr.GetUpperBound(0); j++)
                            {
                                if (objDatas[i].ToString() == bindStr[j])
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        var bindObj = (string)bind;
                        for (int i = 0; i <= bindStr.GetUpperBound(0); i++)
                        {
                            if (bindObj == bindStr[i])
                            {
                                return true;
                            }
                        }
                    }
                }

            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public int GetSiteCount()

        {
            // Only IIsWebServer nodes that have a ServerComment are counted. CreateNewWebSite
            // compares this count with the host limit.
            int i = 0;
            string svcPath = "IIS://localhost/W3SVC/";
            DirectoryEntry iis = GetDirectoryEntry(svcPath);
            foreach (DirectoryEntry d in iis.Children)
            {
                if (d.SchemaClassName == "IIsWebServer" && d.Properties["ServerComment"].Value != null)
                    i++;
            }
            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public string GetWebSiteNum(string siteName)

        {
            // Scans every site node and returns the node name, which is the numeric site ID, of
            // the first one whose ServerComment equals siteName case-insensitively. An empty
            // string is the not-found result that the other methods test for.
            string iisPath = @"IIS://localhost/W3SVC/";
            DirectoryEntry iis = GetDirectoryEntry(iisPath);
            foreach (DirectoryEntry d in iis.Children)
            {
                if (d.SchemaClassName == "IIsWebServer" && d.Properties["ServerComment"].Value != null)
                {
                    string sitedname = d.Properties["ServerComment"].Value.ToString().ToLower();
                    if (sitedname == siteName.ToLower())
                    {
                        return d.Name;
                    }
                }
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override string GetNewWebSiteID()

        {
            // Collects every existing site ID, sorts it, and walks upward to find the lowest
            // unused positive number. For example IDs 1, 2 and 4 give 3. IDs 2 and 3 give 1. No
            // sites give 1. Convert.ToInt32 throws if a site node name is not numeric.
            ArrayList al = new ArrayList();
            string tmpw3svc;
            string svcPath = "IIS://localhost/W3SVC/";
            DirectoryEntry iis = GetDirectoryEntry(svcPath);
            foreach (DirectoryEntry d in iis.Children)
            {
                if (d.SchemaClassName == "IIsWebServer")
                {
                    tmpw3svc = d.Name.ToString();
                    al.Add(System.Convert.ToInt32(tmpw3svc));
                }
            }
            al.Sort();
            int aid = 1;
            // The walk depends on the ascending sort. Each ID equal to the current candidate
            // pushes the candidate up by one, and the first gap stops further increments.
            foreach (int onew in al)
            {
                if (aid == onew)
                    aid = aid + 1;
            }

            return aid.ToString();
        }
        #region 应用程序池相关

        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel CreateAppPool(AppPool Model)

        {
            ReturnModel returnModel = new ReturnModel();
            // The pool's current site list decides what happens. Null means the pool could not be
            // read, so a new one is created. A count above Model.SiteNum means a new pool is
            // created under a fresh name. Otherwise the existing pool is reused.
            List<long> lstApp = GetAppPoolSites(Model.PoolName);
            bool isCreateNewAppPool = false;
            if (lstApp == null)
            {
                isCreateNewAppPool = true;
            }
            else if (lstApp.Count > Model.SiteNum)
            {
                isCreateNewAppPool = true;
                // The new name keeps the text before the first '_' and appends a shared-pool
                // marker and a millisecond timestamp. Model.PoolName is changed in place, so the
                // caller's object carries the new name.
                string[] poolName = Model.PoolName.Split('_');
                Model.PoolName = poolName[0] + "_共享池_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            }
            else
            {
                isCreateNewAppPool = false;
            }
            //如果应用程序池已经存在
            if (!isCreateNewAppPool)
            {
                // When the pool is reused, its name comes back in BackInfo, the same as after a
                // successful creation.
                returnModel.ReturnState = true;
                returnModel.BackInfo = Model.PoolName;
                return returnModel;
            }
            try
            {
                DirectoryEntry w3svc;
                DirectoryEntry newAppPool;
                w3svc = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                //创建应用程序池
                newAppPool = w3svc.Children.Add(Model.PoolName, "IIsApplicationPool");

				

                // With a user name, the identity fields are set from the model. Without one, only
                // WAMUserKey is set, to a single space.
                if (!string.IsNullOrEmpty(Model.UserName))
                {
                    newAppPool.Properties["WAMUserName"].Value = Model.UserName;
                    newAppPool.Properties["WAMUserKey"].Value = @"LocalSystem";
                    newAppPool.Properties["WAMUserPass"].Value = Model.PassWord;
                }
                else
                {
                    newAppPool.Properties["WAMUserKey"].Value = @" ";
                }
                // Numeric pool settings are only written when positive, so 0 in the model keeps
                // the IIS default. The boolean settings, CPUAction, PeriodicRestartSchedule and
                // AppPoolAutoStart are always written.
                if (Model.AppPoolQueueLength > 0)
                    newAppPool.Properties["AppPoolQueueLength"].Value = Model.AppPoolQueueLength;
                if (Model.CPULimit > 0)
                    newAppPool.Properties["CPULimit"].Value = Model.CPULimit; //CPU % 
                if (Model.CPUResetInterval > 0)
                    newAppPool.Properties["CPUResetInterval"].Value = Model.CPUResetInterval;


                newAppPool.Properties["CPUAction"].Value = Model.CPUAction;

                if (Model.PeriodicRestartPrivateMemory > 0)
                    newAppPool.Properties["PeriodicRestartPrivateMemory"].Value = Model.PeriodicRestartPrivateMemory;
                if (Model.PeriodicRestartMemory > 0)
                    newAppPool.Properties["PeriodicRestartMemory"].Value = Model.PeriodicRestartMemory;
                if (Model.PeriodicRestartRequests > 0)
                    newAppPool.Properties["PeriodicRestartRequests"].Value = Model.PeriodicRestartRequests;
                newAppPool.Properties["PingingEnabled"].Value = Model.PingingEnabled;
                if (Model.PingInterval > 0)
                    newAppPool.Properties["PingInterval"].Value = Model.PingInterval;


                newAppPool.Properties["RapidFailProtection"].Value = Model.RapidFailProtection;
                if (Model.StartupTimeLimit > 0)
                    newAppPool.Properties["StartupTimeLimit"].Value = Model.StartupTimeLimit;
                if (Model.ShutdownTimeLimit > 0)
                    newAppPool.Properties["ShutdownTimeLimit"].Value = Model.ShutdownTimeLimit;

                newAppPool.Properties["PeriodicRestartSchedule"].Value = Model.PeriodicRestartSchedule;


                if (Model.RapidFailProtectionInterval > 0)
                    newAppPool.Properties["RapidFailProtectionInterval"].Value = Model.RapidFailProtectionInterval;
                if (Model.RapidFailProtectionMaxCrashes > 0)
                    newAppPool.Properties["RapidFailProtectionMaxCrashes"].Value = Model.RapidFailProtectionMaxCrashes;


                newAppPool.Properties["AppPoolAutoStart"].Value = Model.AppPoolAutoStart;


                // The new pool exists in the metabase only after this commit. On success BackInfo
                // carries the possibly renamed pool name.
                newAppPool.CommitChanges();
                returnModel.ReturnState = true;
                returnModel.BackInfo = Model.PoolName;
            }
            catch (Exception ex)
            {
                // The password is cleared before the model is serialised into the failure log, and
                // then restored, so the caller's model is unchanged afterwards.
                string passWord = Model.PassWord;
                Model.PassWord = null;
                string modelJson = JsonConvert.SerializeObject(Model);
                Model.PassWord = passWord;
                Helper.WriteTxtLog("创建应用程序池失败，相关信息如下：" + modelJson + "异常信息：" + ex.ToString());
                returnModel.ReturnState = false;
                returnModel.BackInfo = ErrorCode.CreateAppPoolFailed;
                return returnModel;
            }
            return returnModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel ControlApp(string appPoolName, AppControlMethod Method)

        {
            ReturnModel returnModel = new ReturnModel();
            try
            {
                // Finds the pool by name under W3SVC/AppPools. Remove deletes the pool node. Any
                // other AppControlMethod value is invoked as an ADSI method whose name is the enum
                // member's name. A pool that is not found, or a method that fails, ends in the
                // catch with ControlAppFailed.
                DirectoryEntry w3svc = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                DirectoryEntry d = w3svc.Children.Find(appPoolName, "IIsApplicationPool");
                if (Method == AppControlMethod.Remove)
                {
                    w3svc.Children.Remove(d);
                }
                else
                {
                    d.Invoke(Method.ToString(), null);
                }
                w3svc.CommitChanges();
                w3svc.Close();
                returnModel.ReturnState = true;
                returnModel.BackInfo = ErrorCode.ControlAppSuccess;
            }
            catch
            {
                returnModel.ReturnState = false;
                returnModel.BackInfo = ErrorCode.ControlAppFailed;
                return returnModel;
            }

            return returnModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override AppPool GetAppPool(string appPoolName)

        {
            // Reads the pool settings with direct casts, so a missing pool or a property value of
            // another type throws to the caller. The user name and password are not read back.
            AppPool model = new AppPool();
            DirectoryEntry w3svc;
            DirectoryEntry d;
            w3svc = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
            d = w3svc.Children.Find(appPoolName, "IIsApplicationPool");

            model.AppPoolQueueLength = (int)d.Properties["AppPoolQueueLength"].Value;
            model.CPULimit = (int)d.Properties["CPULimit"].Value; //CPU % 
            model.CPUResetInterval = (int)d.Properties["CPUResetInterval"].Value;
            model.CPUAction = (int)d.Properties["CPUAction"].Value;
            model.PeriodicRestartPrivateMemory = (int)d.Properties["PeriodicRestartPrivateMemory"].Value;
            model.PeriodicRestartMemory = (int)d.Properties["PeriodicRestartMemory"].Value;
            model.PeriodicRestartRequests = (int)d.Properties["PeriodicRestartRequests"].Value;

            model.PingingEnabled = (bool)d.Properties["PingingEnabled"].Value;
            model.PingInterval = (int)d.Properties["PingInterval"].Value;

            model.RapidFailProtection = (bool)d.Properties["RapidFailProtection"].Value;
            model.StartupTimeLimit = (int)d.Properties["StartupTimeLimit"].Value;
            model.ShutdownTimeLimit = (int)d.Properties["ShutdownTimeLimit"].Value;

            object periodicRestartScheduleObj = d.Properties["PeriodicRestartSchedule"].Value;
            // PeriodicRestartSchedule is only copied when it comes back as object[]. Otherwise the
            // model keeps its default value for that field.
            if (periodicRestartScheduleObj is object[])
            {
                object[] tmpTimeArray = (object[])d.Properties["PeriodicRestartSchedule"].Value;
                string[] tmpTimesArray = new string[tmpTimeArray.Length];

                for (int i = 0; i < tmpTimeArray.Length; i++)
                {
                    tmpTimesArray[i] = tmpTimeArray[i].ToString();
                }
                model.PeriodicRestartSchedule = tmpTimesArray;
            }

            model.RapidFailProtectionInterval = (int)d.Properties["RapidFailProtectionInterval"].Value;
            model.RapidFailProtectionMaxCrashes = (int)d.Properties["RapidFailProtectionMaxCrashes"].Value;
            model.AppPoolAutoStart = (bool)d.Properties["AppPoolAutoStart"].Value;
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override bool UpdateAppPool(string appPoolName, AppPool Model)

        {
            try
            {
                DirectoryEntry w3svc;
                DirectoryEntry newAppPool;
                w3svc = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                newAppPool = w3svc.Children.Find(appPoolName, "IIsApplicationPool");

                // Every update sets WAMUserKey to LocalSystem, whatever the model holds.
                newAppPool.Properties["WAMUserKey"].Value = @"LocalSystem";
                // As in CreateAppPool, numeric values overwrite only when positive, while the
                // boolean settings, CPUAction and the restart schedule are always written.
                // AppPoolAutoStart and identity settings are left as they are. Any failure returns
                // false without logging.
                if (Model.AppPoolQueueLength > 0)
                    newAppPool.Properties["AppPoolQueueLength"].Value = Model.AppPoolQueueLength;
                if (Model.CPULimit > 0)
                    newAppPool.Properties["CPULimit"].Value = Model.CPULimit; //CPU % 
                if (Model.CPUResetInterval > 0)
                    newAppPool.Properties["CPUResetInterval"].Value = Model.CPUResetInterval;


                newAppPool.Properties["CPUAction"].Value = Model.CPUAction;

                if (Model.PeriodicRestartPrivateMemory > 0)
                    newAppPool.Properties["PeriodicRestartPrivateMemory"].Value = Model.PeriodicRestartPrivateMemory;
                if (Model.PeriodicRestartMemory > 0)
                    newAppPool.Properties["PeriodicRestartMemory"].Value = Model.PeriodicRestartMemory;
                if (Model.PeriodicRestartRequests > 0)
                    newAppPool.Properties["PeriodicRestartRequests"].Value = Model.PeriodicRestartRequests;
                newAppPool.Properties["PingingEnabled"].Value = Model.PingingEnabled;
                if (Model.PingInterval > 0)
                    newAppPool.Properties["PingInterval"].Value = Model.PingInterval;


                newAppPool.Properties["RapidFailProtection"].Value = Model.RapidFailProtection;
                if (Model.StartupTimeLimit > 0)
                    newAppPool.Properties["StartupTimeLimit"].Value = Model.StartupTimeLimit;
                if (Model.ShutdownTimeLimit > 0)
                    newAppPool.Properties["ShutdownTimeLimit"].Value = Model.ShutdownTimeLimit;

                newAppPool.Properties["PeriodicRestartSchedule"].Value = Model.PeriodicRestartSchedule;


                if (Model.RapidFailProtectionInterval > 0)
                    newAppPool.Properties["RapidFailProtectionInterval"].Value = Model.RapidFailProtectionInterval;
                if (Model.RapidFailProtectionMaxCrashes > 0)
                    newAppPool.Properties["RapidFailProtectionMaxCrashes"].Value = Model.RapidFailProtectionMaxCrashes;





                newAppPool.CommitChanges();
                return true;

            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override List<long> GetAppPoolSites(string appPoolName)

        {
            List<long> lst = new List<long>();
            try
            {
                DirectoryEntry w3svc;
                // The pool's Applications method returns the metabase paths of its applications.
                // Each path is cut between "W3SVC/" and "/ROOT" by Helper.strCut, and the piece is
                // parsed as a long.
                w3svc = new System.DirectoryServices.DirectoryEntry("IIS://localhost/W3SVC/AppPools/" + appPoolName);
                object[] ps = w3svc.Invoke("Applications", null) as object[];
                foreach (object p in ps)
                {
                    lst.Add(Convert.ToInt64(Helper.strCut(p.ToString(), @"W3SVC/", @"/ROOT", 2)));
                }
            }
            catch
            {
                // Null, not an empty list, signals that the pool could not be read, whether
                // because it is missing, the call failed or a path did not parse. CreateAppPool
                // and DelAppPool both rely on this difference.
                lst = null;
            }
            return lst;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public override ReturnModel DelAppPool(string PoolName)

        {
            ReturnModel returnModle = new ReturnModel();
            // A null site list, meaning the pool could not be read, is treated as already deleted
            // and reported as success.
            List<long> lst = GetAppPoolSites(PoolName);
            if (lst == null)
            {
                returnModle.ReturnState = true;
                returnModle.BackInfo = ErrorCode.DelAppPoolSuccess;
                return returnModle;
            }

            //容器中有子项删除失败
            if (lst.Count == 0)
            {
                // Only a pool with no applications is removed. A pool that still serves sites is
                // kept and reported as AppPoolInUse. Errors while finding or removing the pool are
                // not caught here.
                DirectoryEntry w3svc = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                w3svc.Children.Remove(w3svc.Children.Find(PoolName, "IIsApplicationPool"));
                w3svc.CommitChanges();
                returnModle.ReturnState = true;
                returnModle.BackInfo = ErrorCode.DelAppPoolSuccess;

            }
            else
            {
                returnModle.ReturnState = false;
                returnModle.BackInfo = ErrorCode.AppPoolInUse;
            }
            return returnModle;

        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
public IIS6WebManger()
 : base()
        {
        }



    }
}
