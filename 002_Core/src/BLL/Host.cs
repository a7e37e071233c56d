/*
 * Runs host administration jobs (IIS sites and application pools, Windows accounts and folder
 * ACLs, FTP accounts, folder copying and RAR archives) from raw string arguments, usually
 * positional string arrays. Most methods check or parse their input, call a helper in Core.IIS,
 * Core.NTControl, Core.ServU, Core.FileControl or RAR, and wrap the outcome in a ReturnModel whose
 * ReturnState tells success and whose BackInfo usually holds an ErrorCode. The static constructor
 * prepares three script map strings once, and CreateWebSite later substitutes them into its input.
 * Some wrappers catch helper exceptions and turn them into failure codes; others let them reach
 * the caller.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using CommonLib.Model;
using Core.IIS;
using CommonLib;
using CommonLib.Enums;
using System.Text.RegularExpressions;
using Core.ServU;
using Core.NTControl;
using Core.FileControl;
using Core.BLL;
using RAR;
using System.Runtime.CompilerServices;

namespace Core.BLL
{
    public class Host
    {
        /// <summary>
        /// Names the environment variable that gives the system drive; SysDiskPath keeps the first
        /// two characters of its value.
        /// </summary>
        private const string SysDiskVariable = "SystemRoot";
        /// <summary>
        /// Placeholder in the script map templates that is replaced by the drive, so "{SysDisk}"
        /// becomes "C:".
        /// </summary>
        private const string SysDiskToken = "{SysDisk}";
        /// <summary>
        /// Joins script map entries. CreateWebSite later splits on this same character, so the two
        /// must stay the same.
        /// </summary>
        private const string ScriptMapSeparator = "|";
        /// <summary>
        /// Templates for the three framework script map sets. Each template line is one entry, and
        /// it may contain the {SysDisk} token.
        /// </summary>
        private const string ScriptMaps4_0 = "";
        private const string ScriptMaps2_2 = "";
        private const string ScriptMaps1_1 = "";

        /// <summary>
        /// Set once by the static constructor and shared by all calls. The DotNet fields hold the
        /// finished pipe-separated script maps that CreateWebSite puts in place of its #n# markers.
        /// </summary>
        protected static string SysDiskPath;
        protected static string DotNet4_0;
        protected static string DotNet2_2;
        protected static string DotNet1_1;

        /// <summary>
        /// Runs once before first use. SysDiskPath is set first because all three script map
        /// strings depend on it. For example, SystemRoot "C:\Windows" gives "C:", and an unset
        /// variable falls back to "C:". Newlines become "|", so each template line becomes a
        /// separate Scriptmaps entry once CreateWebSite splits the string.
        /// </summary>
        static Host()
        {
            SysDiskPath = (Environment.GetEnvironmentVariable(SysDiskVariable) ?? "C:").Substring(0, 2);
            DotNet4_0 = ScriptMaps4_0.Replace(SysDiskToken, SysDiskPath).Replace(Environment.NewLine, ScriptMapSeparator);
            DotNet2_2 = ScriptMaps2_2.Replace(SysDiskToken, SysDiskPath).Replace(Environment.NewLine, ScriptMapSeparator);
            DotNet1_1 = ScriptMaps1_1.Replace(SysDiskToken, SysDiskPath).Replace(Environment.NewLine, ScriptMapSeparator);
        }

        /// <summary>
        /// 赋值网站的配置
        /// </summary>
        /// <param name="SWStrs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel SetWebSiteValue(string[] SWStrs)
        {
            ReturnModel Re = new ReturnModel();
            // SWStrs layout: [0] site name, [1] setting type, [2] bind value, [3] value passed as
            // the fourth argument. All four are forwarded unchanged, and no exception from a short
            // array is caught here.
            string Type = SWStrs[1];
            string Bind = SWStrs[2];
            string SiteName = SWStrs[0];
            switch (Type)
            {
                // Only type "333" gets a pre-check. The bind value is split on '|' into separate
                // bindings and checked against IIS together with the site name. A match stops the
                // update with CREATE_WEBSITE_BIND_EXISTS, while other types go straight to
                // IISHelper.
                case "333":
                    if (IISHelper.BindExists(Bind.Split('|'), SiteName))
                    {
                        Re.ReturnState = false;
                        Re.BackInfo = ErrorCode.CREATE_WEBSITE_BIND_EXISTS;
                        return Re;
                    }
                    break;
            }
            return Core.IIS.IISHelper.SetWebSiteValue(SWStrs[0], SWStrs[1], SWStrs[2], SWStrs[3]);
        }

        /// <summary>
        /// 控制网站运行
        /// </summary>
        /// <param name="siteName"></param>
        /// <param name="Method"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel ControlAPPBySiteName(string siteName, string Method)
        {
            ReturnModel Re = new ReturnModel();
            CommonLib.Enums.AppControlMethod method;
            try
            {
                // Enum.Parse is case-sensitive and also accepts a numeric string. Null, empty or
                // unknown names throw and are reported as CONTROL_APP_ERROR.
                method = (CommonLib.Enums.AppControlMethod)Enum.Parse(typeof(CommonLib.Enums.AppControlMethod), Method);
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CONTROL_APP_ERROR;
                return Re;
            }
            return Core.IIS.IISHelper.ControlAPPBySiteName(siteName, method);
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="patch"></param>
        /// <param name="SaveRARFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel RARsave(string patch, string SaveRARFilePath)
        {
            ReturnModel Re = new ReturnModel();
            // Both the source folder and the archive path must match the shared Windows path
            // pattern before the file system is touched.
            if (!new Regex(RegexString.RegEx_WindowsPath).IsMatch(patch) || !new Regex(RegexString.RegEx_WindowsPath).IsMatch(SaveRARFilePath))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.ERROR_FOLDER_PATCH;
                return Re;
            }
            if (!Directory.Exists(patch))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.TO_LESS_PATCH_NOT_EXISTS;
                return Re;
            }
            // Rebuilds the archive's parent folder by joining every segment but the last, each
            // followed by a backslash: "D:\backup\site.rar" gives "D:\backup\". A path with no
            // backslash yields an empty string, which Directory.Exists rejects, so the result is
            // RAR_NOT_EXIST.
            string[] s = SaveRARFilePath.Split('\\');
            string squ = "";
            for (int i = 0; i < s.Length - 1; i++)
            {
                squ += s[i] + "\\";
            }
            if (!Directory.Exists(squ))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.RAR_NOT_EXIST;
                return Re;
            }
            // The delegate calls RAR.Control.CompressRar synchronously, and its bool decides both
            // ReturnState and the success or failure code.
            RARsaveHandler save = new RARsaveHandler(RAR.Control.CompressRar);
            Re.ReturnState = save(patch, SaveRARFilePath);
            Re.BackInfo = Re.ReturnState ? ErrorCode.Rar压缩成功 : ErrorCode.Rar压缩失败;
            return Re;
        }

        /// <summary>
        /// Matches RAR.Control.CompressRar: the folder to pack comes first, then the archive path.
        /// </summary>
        public delegate bool RARsaveHandler(string patch, string SaveRARFilePath);

        /// <summary>
        /// Matches RAR.Control.UnCompressRar: the destination folder comes first, then the archive
        /// file. This is the reverse of unRAR's own parameter order.
        /// </summary>
        public delegate bool unRARHandler(string unRarPatch, string RARFilePath);
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="RARFilePath"></param>
        /// <param name="unRarPatch"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel unRAR(string RARFilePath, string unRarPatch)
        {
            ReturnModel Re = new ReturnModel();
            if (!new Regex(RegexString.RegEx_WindowsPath).IsMatch(unRarPatch) || !new Regex(RegexString.RegEx_WindowsPath).IsMatch(RARFilePath))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.ERROR_FOLDER_PATCH;
                return Re;
            }
            // The destination folder must already exist; nothing here creates it.
            if (!Directory.Exists(unRarPatch))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                return Re;
            }
            if (!File.Exists(RARFilePath))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FILE_NOTEXISTS;
                return Re;
            }
            // The arguments are passed in the delegate's order, destination first and archive
            // second.
            unRARHandler un = new unRARHandler(RAR.Control.UnCompressRar);
            Re.ReturnState = un(unRarPatch, RARFilePath);
            Re.BackInfo = Re.ReturnState ? ErrorCode.DECOMPRESS_SUCCESS : ErrorCode.解压缩失败;
            return Re;
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateFloder(string strPath)
        {
            ReturnModel Re = new ReturnModel();
            // An existing folder is reported as a failure with CREATE_FLODER_EXISTS, not as
            // success. Any exception from CreateDirectory becomes CREATE_FLODER_FIAL.
            if (!Directory.Exists(strPath))
            {

                try
                {
                    Directory.CreateDirectory(strPath);
                    Re.ReturnState = true;
                    Re.BackInfo = ErrorCode.CREATE_FLODER_SUCCESS;
                }
                catch
                {
                    Re.ReturnState = false;
                    Re.BackInfo = ErrorCode.CREATE_FLODER_FIAL;
                }
                return Re;
            }
            else
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_FLODER_EXISTS;
            }
            return Re;
        }

        /// <summary>
        /// 停止网站
        /// </summary>
        /// <param name="SiteName"></param>
        /// <param name="StopType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel StopWebSite(string SiteName, string StopType)
        {
            ReturnModel Re = new ReturnModel();
            // "stop" stops the site in IIS. Any other value leaves the site running but points its
            // root at a static page under the application's WebErrorInfo\html folder: "err404"
            // selects err404.html, and anything else selects stopWeb.html.
            if (StopType == "stop")
            {
                if (IISHelper.StopWebSite(SiteName))
                {
                    Re.ReturnState = true;
                    Re.BackInfo = ErrorCode.WEBSITE_STOP_SUCCESS;
                }
                else
                {
                    Re.ReturnState = false;
                    Re.BackInfo = ErrorCode.WEBSITE_STOP_FIAL;
                }
                return Re;
            }
            else
            {
                try
                {
                    // Any exception while loading or saving the site is reported as
                    // WEBSITE_STOP_FIAL.
                    WebSite site = IISHelper.GetWebSiteInfo(SiteName);
                    // For example, StopType "paused" sets the root to the application path plus
                    // "\WebErrorInfo\html\stopWeb.html".
                    site.WwwRoot = Common.GetAppPath() + "\\WebErrorInfo\\html\\" + (StopType == "err404" ? StopType : "stopWeb") + ".html";
                    IISHelper.UpdateWebSite(SiteName, site);
                    Re.ReturnState = true;
                    Re.BackInfo = ErrorCode.WEBSITE_STOP_SUCCESS;
                }
                catch
                {
                    Re.ReturnState = false;
                    Re.BackInfo = ErrorCode.WEBSITE_STOP_FIAL;
                }
            }
            return Re;
        }

        /// <summary>
        /// 开启网站
        /// </summary>
        /// <param name="SiteName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel StartWebSite(string SiteName)
        {
            ReturnModel Re = new ReturnModel();
            // IISHelper's bool maps straight to the start success or failure code.
            if (IISHelper.StartWebSite(SiteName))
            {
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.STARTWEBSITE_SUCCESS;
            }
            else
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.STARTWEBSITE_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// 创建NT用户
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="PassWord"></param>
        /// <param name="Group"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateNTUser(string UserName, string PassWord, string Group)
        {
            ReturnModel Re = new ReturnModel();
            // The group is checked first, so a missing group gets its own code instead of the
            // general creation failure.
            if (!NTUser.GroupExists(Group))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.USER_GOUREP_NOT_EXISTS;
                return Re;
            }
            if (NTUser.CreateNTUser(UserName, PassWord, Group))
            {
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.CREATE_NTUSER_SUCCESS;
            }
            else
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_NTUSER_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// security权限
        /// </summary>
        /// <param name="pathname"></param>
        /// <param name="username"></param>
        /// <param name="power"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel SetAcl(string pathname, string username, FileSystemRights power)
        {
            ReturnModel Re = new ReturnModel();
            // power is a FileSystemRights flag set, so one call can grant several rights combined
            // with bitwise OR.
            if (Core.NTControl.NTUser.SetACL(pathname, username, power))
            {
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.ACL_SUCCESS;
            }
            else
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.ACL_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// 设置默认的Ex
        /// </summary>
        /// <param name="UserWebPath"></param>
        /// <param name="ExFloderName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel SetupDefaultEx(string UserWebPath, string ExFloderName)
        {
            ReturnModel Re = new ReturnModel();
            // The target is always the wwwSite subfolder of UserWebPath, and it must already
            // exist.
            string ExFloder = UserWebPath + "\\wwwSite";
            if (!Directory.Exists(ExFloder))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                return Re;
            }
            // Existing content is deleted before the template name is checked, so a rejected or
            // missing template still leaves wwwSite cleared. Exceptions while deleting are
            // discarded, and the method carries on.
            try
            {
                Core.FileControl.DirectoryUtility.DeleteFiles(ExFloder, true);
            }
            catch
            {

            }
            string OrignFloder;
            try
            {
                // GetFullPath resolves ".." segments, so a name like "..\other" resolves outside
                // DefaultSite and fails the prefix check with APP_FOLDER_NOTEXISTS. The comparison
                // ignores case, and invalid path characters throw into the catch, which returns
                // the same code.
                string DefaultSiteRoot = Path.GetFullPath(CommonLib.Common.GetAppPath() + "\\DefaultSite\\");
                OrignFloder = Path.GetFullPath(DefaultSiteRoot + ExFloderName);
                if (!OrignFloder.StartsWith(DefaultSiteRoot, StringComparison.OrdinalIgnoreCase))
                {
                    Re.ReturnState = false;
                    Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                    return Re;
                }
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                return Re;
            }
            if (!Directory.Exists(OrignFloder))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                return Re;
            }
            // The copy result and its code come from CopyFiles below.
            return CopyFiles(OrignFloder, ExFloder);
        }

        /// <summary>
        /// 复制源到目标
        /// </summary>
        /// <param name="SourcePath"></param>
        /// <param name="TargetPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CopyFiles(string SourcePath, string TargetPath)
        {
            ReturnModel Re = new ReturnModel();
            try
            {
                // Both true flags are passed to DirectoryUtility unchanged. Any exception during
                // the copy becomes COPY_FOLDER_FIAL, and files copied before it are not removed
                // here.
                Core.FileControl.DirectoryUtility.CopyFiles(SourcePath, TargetPath, true, true);
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.COPY_FOLDER_SUCCESS;
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.COPY_FOLDER_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// 创建网站
        /// </summary>
        /// <param name="WebStrs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateWebSite(string[] WebStrs)
        {
            ReturnModel Re = new ReturnModel();
            WebSite site = new WebSite();

            try
            {
                // WebStrs layout: [0] server comment, [1] bandwidth, [2] bindings, [3] default
                // document, [4] and [5] guest user name and password, [6] IIS value, [7] script
                // maps, [8] web root, [9] app pool id, [10] 404 target. Eleven entries are read,
                // and a missing one throws into the catch, which returns
                // CREATE_WEB_SITE_PARA_NOT_EXISTS.
                site.ServerComment = WebStrs[0];
                int bandwidth = CommonLib.ToObj.GetInt32(WebStrs[1], 0);
                // A result of zero or less leaves BandWidth unassigned on the new WebSite; the
                // same rule applies to the IIS value below.
                if (bandwidth > 0)
                {
                    site.BandWidth = bandwidth;
                }
                // The regex "\|" splits on a literal pipe, so "a.com:80|b.com:80" becomes two
                // bindings.
                string[] bindings = new Regex("\\|").Split(WebStrs[2]);
                site.Bindings = bindings;
                site.defaultDOC = WebStrs[3];
                site.GuestUserName = WebStrs[4];
                site.GuestUserPass = WebStrs[5];
                int iis = CommonLib.ToObj.GetInt32(WebStrs[6], 0);
                if (iis > 0)
                {
                    site.IIS = iis;
                }
                // Markers of the form "#n#", where n is the underlying integer of a DotNetEdition
                // member (an enum's GetHashCode returns it), are replaced by the matching prebuilt
                // script map string. The whole string is then split on "|", so a substituted block
                // expands into one entry per template line next to any literal entries.
                string scripts = WebStrs[7].Replace("#" + CommonLib.Enums.DotNetEdition.Framwork1_1.GetHashCode() + "#", DotNet1_1).Replace("#" + CommonLib.Enums.DotNetEdition.Framwork2_2.GetHashCode() + "#", DotNet2_2).Replace("#" + CommonLib.Enums.DotNetEdition.Framwork4_0.GetHashCode() + "#", DotNet4_0);
                string[] Scriptmaps = new Regex("\\|").Split(scripts);
                site.Scriptmaps = Scriptmaps;
                site.WwwRoot = WebStrs[8];
                site.AppPoolId = WebStrs[9];
                // The stored value is "404|" followed by WebStrs[10].
                site.HttpErrors = "404|" + WebStrs[10];
            }
            catch
            {
                // The password is cleared before the partly filled site is logged as JSON, so it
                // does not appear in the log.
                site.GuestUserPass = null;
                CommonLib.Helper.WriteTxtLog(Newtonsoft.Json.JsonConvert.SerializeObject(site));
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_WEB_SITE_PARA_NOT_EXISTS;
                return Re;
            }

            // After parsing, the root folder must exist and none of the bindings may already be in
            // use by a site.
            if (!Directory.Exists(site.WwwRoot))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.APP_FOLDER_NOTEXISTS;
                return Re;
            }
            if (IISHelper.BindExists(site.Bindings))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_WEBSITE_BIND_EXISTS;
                return Re;
            }
            else
            {
                // CreateNewWebSite returns a pipe-separated string. A first field of "error" means
                // failure; otherwise the whole split array goes into BackInfo in place of an
                // ErrorCode.
                string way = Core.IIS.IISHelper.CreateNewWebSite(site);
                string[] wayA = way.Split('|');
                if (wayA[0] != "error")
                {
                    Re.ReturnState = true;
                    Re.BackInfo = wayA;
                }
                else
                {
                    Re.ReturnState = false;
                    Re.BackInfo = ErrorCode.CREATE_WEBSITE_FIAL;
                }
            }
            return Re;
        }

        /// <summary>
        /// 创建应用程序池
        /// </summary>
        /// <param name="AppStrs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateApp(string[] AppStrs)
        {
            ReturnModel Re = new ReturnModel();
            AppPool bean = new AppPool();
            try
            {
                // AppStrs holds nineteen positional entries, [0] to [18]. Numbers go through
                // int.Parse and flags through bool.Parse, so "True" or "false" are accepted but
                // "1" is not. Any bad or missing entry gives SET_APP_PARA_ERROR, and auto start is
                // always set on.
                bean.AppPoolAutoStart = true;
                bean.PoolName = AppStrs[0];
                bean.AppPoolQueueLength = int.Parse(AppStrs[1]);
                // Scaled by 1000 before storing, so "50" becomes 50000.
                bean.CPULimit = int.Parse(AppStrs[2]) * 1000;
                bean.CPUResetInterval = int.Parse(AppStrs[3]);
                bean.CPUAction = int.Parse(AppStrs[4]);
                // Both memory limits are scaled by 1024, so "200" becomes 204800.
                bean.PeriodicRestartMemory = int.Parse(AppStrs[5]) * 1024;
                bean.PeriodicRestartPrivateMemory = int.Parse(AppStrs[6]) * 1024;
                bean.PeriodicRestartRequests = int.Parse(AppStrs[7]);
                // The restart schedule is pipe-separated, so "a|b" yields two entries.
                string[] PeriodicRestartSchedule = new Regex("\\|").Split(AppStrs[8]);
                bean.PeriodicRestartSchedule = PeriodicRestartSchedule;
                bean.PingingEnabled = bool.Parse(AppStrs[9]);
                bean.PingInterval = int.Parse(AppStrs[10]);
                bean.RapidFailProtection = bool.Parse(AppStrs[11]);
                bean.RapidFailProtectionInterval = int.Parse(AppStrs[12]);
                bean.RapidFailProtectionMaxCrashes = int.Parse(AppStrs[13]);
                bean.ShutdownTimeLimit = int.Parse(AppStrs[14]);
                bean.StartupTimeLimit = int.Parse(AppStrs[15]);
                bean.SiteNum = int.Parse(AppStrs[16]);
                bean.ManagedRuntimeVersion = AppStrs[17];
                bean.Enable32BitAppOnWin64 = bool.Parse(AppStrs[18]);
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.SET_APP_PARA_ERROR;
                return Re;
            }
            // IISHelper's ReturnModel is returned as is.
            return Core.IIS.IISHelper.CreateAppPool(bean);
        }

        /// <summary>
        /// 创建FTP账户
        /// </summary>
        /// <param name="AppStrs"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CreateFtpUser(string[] AppStrs)
        {
            ReturnModel Re = new ReturnModel();
            Ftp FtpModel = new Ftp();
            try
            {

                // AppStrs holds seventeen entries, [0] to [16]; [5] is the home directory and [16]
                // the account name. Access is built as AppStrs[5] + "R|" + AppStrs[0], and the
                // empty literals add nothing.
                FtpModel.Access = AppStrs[5] + "" + "" + "R|" + AppStrs[0] + "";
                // Most values go through ToObj helpers with the second argument as fallback. A
                // missing entry still throws and is reported as CREATE_FTP_PARA_ERROR.
                FtpModel.ChangePass = CommonLib.ToObj.Getbool(AppStrs[1], true);
                FtpModel.Disable = CommonLib.ToObj.Getbool(AppStrs[2], false);
                FtpModel.Expiration = CommonLib.ToObj.GetDateTime(AppStrs[3], DateTime.Now.Date);
                // Multiplied by 60, so the fallback of 10 becomes 600.
                FtpModel.Free = CommonLib.ToObj.GetInt32(AppStrs[4], 10) * 60;
                FtpModel.HomeDir = AppStrs[5];
                FtpModel.HostId = CommonLib.ToObj.GetInt32(AppStrs[6], 0);
                FtpModel.LockHomeDir = CommonLib.ToObj.Getbool(AppStrs[7], true);
                // Both transfer limits are multiplied by 1024, so the fallback of 500 becomes
                // 512000.
                FtpModel.MaxDown = CommonLib.ToObj.GetInt32(AppStrs[8], 500) * 1024;
                FtpModel.MaxUp = CommonLib.ToObj.GetInt32(AppStrs[9], 500) * 1024;
                FtpModel.MaxUsers = CommonLib.ToObj.GetInt32(AppStrs[10], 10);
                FtpModel.Password = AppStrs[11];

                // The int is widened to long before the multiplication by 1024*1024, so 5000 gives
                // 5242880000 instead of overflowing int. The result is stored as a string.
                FtpModel.QuotaMax = ((long)(CommonLib.ToObj.GetInt32(AppStrs[13], 0))*1024*1024).ToString();
                // QuotaEnable is only assigned when the quota is positive. Otherwise it keeps
                // whatever value the new Ftp object started with.
                if (CommonLib.ToObj.GetInt32(AppStrs[13], 0) > 0)
                {
                    FtpModel.QuotaEnable = CommonLib.ToObj.Getbool(AppStrs[12], true);
                }
                FtpModel.Sameip = CommonLib.ToObj.GetInt32(AppStrs[14], 5);
                FtpModel.Timeout = CommonLib.ToObj.GetInt32(AppStrs[15], -1);
                FtpModel.User = AppStrs[16];
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_FTP_PARA_ERROR;
                return Re;
            }
            // An existing account name stops the method before Control.CreateUser is called.
            if (Core.ServU.Control.Exists(FtpModel.User))
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.CREATE_FTP_USER_EXISTS;
                return Re;
            }
            if (Core.ServU.Control.CreateUser(FtpModel))
            {
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.CREATE_FTP_USER_SUCCESS;
                return Re;
            }
            Re.ReturnState = false;
            Re.BackInfo = ErrorCode.CREATE_FTP_USER_FIAL;
            return Re;
        }

        /// <summary>
        ///	编辑磁盘配额
        /// </summary>
        /// <param name="User"></param>
        /// <param name="IsEnable"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel QuotaEnable(string User, bool IsEnable)
        {
            ReturnModel Re = new ReturnModel();
            // Success is reported once the call returns; its outcome is not inspected, and an
            // exception from it reaches the caller.
            Core.ServU.Control.QuotaEnable(User, IsEnable);
            Re.ReturnState = true;
            Re.BackInfo = ErrorCode.SUCCESS_EDIT_FTP;
            return Re;
        }

        /// <summary>
        /// 检查并更新服务器实际空间使用值和ServU中的域值
        /// </summary>
        /// <param name="User"></param>
        /// <param name="GetType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel CheckSpaceUsed(string User, string GetType)
        {
            // GetType is passed straight to the helper, which builds the ReturnModel itself.
            return Core.ServU.Control.CheckAndUpdateUsedSpace(User, GetType);
        }

        /// <summary>
        /// 更新配额
        /// </summary>
        /// <param name="User"></param>
        /// <param name="QuotaSize"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel UpdateUserQuotaMax(string User, int QuotaSize)
        {
            ReturnModel Re = new ReturnModel();
            // Success is reported whenever UpdateUserQuotaMax returns without throwing, in the
            // same pattern as QuotaEnable.
            Core.ServU.Control.UpdateUserQuotaMax(User, QuotaSize);//修改磁盘配额
            Re.ReturnState = true;
            Re.BackInfo = ErrorCode.SUCCESS_EDIT_FTP;
            return Re;
        }

        /// <summary>
        /// 更新密码
        /// </summary>
        /// <param name="User"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel UpdatePWD(string User, string PassWord)
        {
            ReturnModel Re = new ReturnModel();
            try
            {
                // Unlike the quota methods, an exception here is caught and reported as
                // RESTPWD_FIAL.
                Core.ServU.Control.UpdatePWD(User, PassWord);
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.RESTPWD_SUCCESS;
            }
            catch
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.RESTPWD_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// 删除ftp账户
        /// </summary>
        /// <param name="FtpUserName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DeleteFtp(string FtpUserName)
        {
            ReturnModel Re = new ReturnModel();
            // Success is returned unless DeleteUser throws, and such an exception reaches the
            // caller.
            Core.ServU.Control.DeleteUser(FtpUserName);//删除该FTP账户
            Re.ReturnState = true;
            Re.BackInfo = ErrorCode.DELETE_FTP_USER_SUCCESS;
            return Re;
        }

        /// <summary>
        /// 删除网站
        /// </summary>
        /// <param name="SiteName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DeleteWebSite(string SiteName)
        {
            ReturnModel Re = new ReturnModel();
            // Success is returned unless DeleteWebSiteByName throws, and such an exception is not
            // caught here.
            IISHelper.DeleteWebSiteByName(SiteName);
            Re.ReturnState = true;
            Re.BackInfo = ErrorCode.DELETE_WEBSITE_SUCCESS;
            return Re;
        }

        /// <summary>
        /// 删除应用程序池
        /// </summary>
        /// <param name="PoolName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DeleteAppPool(string PoolName)
        {
            // IISHelper builds the ReturnModel itself.
            return IISHelper.DelAppPool(PoolName);
        }

        /// <summary>
        /// 删除NT用户
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel DeleteNtUser(string UserName)
        {
            ReturnModel Re = new ReturnModel();
            // The helper's bool maps straight to the delete success or failure code.
            if (NTUser.DelNTUser(UserName))
            {
                Re.ReturnState = true;
                Re.BackInfo = ErrorCode.DELETE_USER_SUCCESS;
            }
            else
            {
                Re.ReturnState = false;
                Re.BackInfo = ErrorCode.DELETE_USER_FIAL;
            }
            return Re;
        }

        /// <summary>
        /// 移动文件夹
        /// </summary>
        /// <param name="OrginFloder"></param>
        /// <param name="NewFloder"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReturnModel FloderMove(string OrginFloder, string NewFloder)
        {
            ReturnModel Re = new ReturnModel();
            // The move's outcome is not checked; success is returned unless FloderMove throws.
            FileOperate.FloderMove(OrginFloder, NewFloder);
            Re.ReturnState = true;
            Re.BackInfo = ErrorCode.MOVE_FILE_SUCCESS;
            return Re;
        }

        /// <summary>
        /// 创建主机
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ErrorCode CreateHost(AppPool app)
        {
            ErrorCode code = ErrorCode.CREATE_HOST_FIAL;
            return code;
        }

    }
}
