/*
 * Rebuilds the IIS setup of one chosen server from the database, one record per request. Page_Load
 * checks the login cookies and then dispatches on the "action" query value: Login, a server picker
 * (the default), CreateApp for application pools, or CreateSite for sites and their virtual
 * directories. CreateApp and CreateSite each use an id cursor. They fetch the first record whose
 * id is above the cursor and send it to the server through Fast.SendMsg. They then set MetaHTML to
 * a 3-second refresh that carries that record's id as the next cursor. When no record is left,
 * they show the matching "OK" panel instead.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Web.Lib;

namespace Web.Tools
{
    /// <summary>
    /// 重建IIS页面
    /// </summary>
    public partial class ReCreateIIS : System.Web.UI.Page
    {
        #region 变量定义
        /// <summary>
        /// Set to true by Page_Load only when CheckLoginCookies accepts the stored cookies.
        /// </summary>
        protected bool IsLogin = false;
        /// <summary>
        /// Built up by DefaultAction as one option element per server row, with the server id as
        /// the option value.
        /// </summary>
        protected string ServersListStr = "";
        /// <summary>
        /// The pool record handled by this request. CreateApp replaces it, and it becomes null once
        /// no pool is left above the cursor.
        /// </summary>
        protected Model.AppPoolUser mapu = new Model.AppPoolUser();
        /// <summary>
        /// 网站基本变量
        /// </summary>
        protected Model.HostUser mhu = new Model.HostUser();
        /// <summary>
        /// 重建应用程序池完成度
        /// </summary>
        protected int perAppPool = 0;
        /// <summary>
        /// 重建站点完成度
        /// </summary>
        protected int perSite = 0;
        /// <summary>
        /// 重建虚拟目录完成度
        /// </summary>
        protected int perVPath = 0;
        /// <summary>
        /// 进度条HTML
        /// </summary>
        protected string MetaHTML = "";
        #endregion

        #region 页面事件处理函数
        /// <summary>
        /// Shows the login panel. On postback it checks the captcha, the username format and the
        /// password, and then sets the admin cookies that CheckLoginCookies reads on later
        /// requests.
        /// </summary>
        private void LoginUser()
        {
            UI_Login.Visible = true;
            if (IsPostBack)
            {
                string txt_checkCode = CommonLib.GetRequest.GetString("CheckCode", CommonLib.Method.POST, "");
                if (string.IsNullOrEmpty(txt_checkCode)) Lib.Fast.ShowMsg("操作失败", "请输入验证码！", "");
                string sessionCheckCode = Convert.ToString(Session["CheckCode"]);
                // The session code is removed before the comparison, so each code can be checked
                // only once, whether the attempt succeeds or fails.
                Session.Remove("CheckCode");
                if (txt_checkCode != sessionCheckCode) Lib.Fast.ShowMsg("操作失败", "验证码错误，请重新输入！", "");

                string txt_username = CommonLib.GetRequest.GetString("username", CommonLib.Method.POST, "");
                if (!CommonLib.Helper.CheckRegex(txt_username, CommonLib.RegexString.Regex_UserName))
                {
                    Lib.Fast.ShowMsg("操作失败", WebErr.用户名错误.ToString(), Request.Path);
                }
                string txt_userpwd = CommonLib.GetRequest.GetString("userpwd", CommonLib.Method.POST, "");

                BLL.Member bll = new BLL.Member();
                // Single quotes are doubled so the username stays inside the SQL string literal.
                Model.Member model = bll.GetModel(" Username = '" + txt_username.Replace("'", "''") + "'");
                if (model == null) Lib.Fast.ShowMsg("操作失败", "登陆失败", "");
                // The password is compared as its 32-character md5 string against the stored
                // PassWord.
                if (CommonLib.Helper.md5(txt_userpwd, 32) != model.PassWord) Lib.Fast.ShowMsg("操作失败", "登陆失败", "");

                CookiesHelper.SetCookies(CookiesType.Admin_UserId.ToString(), model.id.ToString(), null, Request.Url.Host);
                CookiesHelper.SetCookies(CookiesType.Admin_User.ToString(), model.UserName, null, Request.Url.Host);
                // Only the remembered login name gets an expiry, 365 days from today's date. The
                // other cookies are passed a null expiry.
                CookiesHelper.SetCookies(CookiesType.Admin_LoginFormUser.ToString(), txt_username, DateTime.Now.Date.AddDays(365), Request.Url.Host);
                // This cookie holds the same hash as Member.PassWord, which is what
                // CheckLoginCookies compares against.
                CookiesHelper.SetCookies(CookiesType.Admin_Pass.ToString(), CommonLib.Helper.md5(txt_userpwd, 32), null, Request.Url.Host);
                // The redirect ends this response and reloads the page with no action, which leads
                // to the server picker.
                Response.Redirect("ReCreateIIS.aspx", true);
            }
        }

        /// <summary>
        /// On a first load it fills ServersListStr. On postback it starts the pool rebuild for the
        /// server the user picked.
        /// </summary>
        private void DefaultAction()
        {
            UI_ReCreate.Visible = true;
            if (IsPostBack)
            {
                int post_ServerId = CommonLib.GetRequest.GetInt32("serverid", CommonLib.Method.POST, 0);
                // No maxAppPool is passed, so CreateApp reads the default of 0 and starts from the
                // lowest pool id.
                Response.Redirect("ReCreateIIS.aspx?action=CreateApp&ServerId=" + post_ServerId.ToString() + "", true);
            }
            else
            {
                BLL.Servers bll2 = new BLL.Servers();
                foreach (System.Data.DataRow dr in bll2.GetList("").Tables[0].Rows)
                {
                    ServersListStr += "<option value=\"" + dr["id"] + "\">" + dr["ServerName"] + "</option>";
                }
            }
        }

        /// <summary>
        /// 创建应用程序池
        /// </summary>
        private void CreateApp()
        {
            // Handles one application pool per request and moves the cursor forward through the
            // meta refresh.
            UI_ReCreateAppPool.Visible = true;

            int ServerId = CommonLib.GetRequest.GetInt32("serverid", CommonLib.Method.GET, 0);
            int maxAppPool = CommonLib.GetRequest.GetInt32("maxAppPool", CommonLib.Method.GET, 0);
            BLL.AppPoolUser bllapu = new BLL.AppPoolUser();
            // The cursor query takes the lowest id above maxAppPool. For example, with pool ids 5,
            // 9 and 12 and a cursor of 0, it returns 5. The refresh then passes 5, 9 and 12 in
            // turn, and after 12 it returns null.
            mapu = bllapu.GetModel("", "serverid = " + ServerId + " and id > " + maxAppPool + " Order By id");
            // A null result means every pool of this server has been sent, so the progress panel
            // is replaced by the summary.
            if (mapu == null)//如果没有主机了则，应该跳到下一页
            {
                UI_ReCreateAppPool.Visible = false;
                UI_ReCreateAppPoolOK.Visible = true;
                UI_ReCreateAppPoolOK.InnerHtml = "指定服务器：" + ServerId + " <br />应用程序池重建完毕<br />应用程序池管理用户重建完毕<br />站点请重建完毕<br />目录权限请重建完毕";
            }
            else
            {
                // Counts only the records above the cursor that also have HostUserAppId other than
                // -1 and PoolUserId other than 0.
                int IsCreateAppNum = bllapu.GetRecordCount("serverid= " + ServerId + " and HostUserAppId <> -1  and PoolUserId <> 0  and id > " + maxAppPool); //返回筛选出来的条数,所有已经建立的应用程序池则0判断则依此结束
                UI_IsCreateAppNum.InnerHtml = IsCreateAppNum.ToString();
                // This is at least 1 here, because mapu was found for this server, so the division
                // on the progress line cannot divide by zero.
                int AllAppNum = bllapu.GetRecordCount("serverid = " + ServerId);  //区筛选条件的话则是返回所有记录数
                UI_AllAppNum.InnerHtml = AllAppNum.ToString();

                // The refresh repeats CreateApp with the current id as the new cursor, so the next
                // request handles the following pool.
                MetaHTML = "<META HTTP-EQUIV=\"REFRESH\" CONTENT=\"3; URL=ReCreateIIS.aspx?action=CreateApp&ServerId=" + ServerId + "&maxAppPool=" + mapu.id + "\">";

                // The ratio is rounded to two places and scaled to a percentage. For example, 1 of
                // 4 gives 0.25, which becomes 25.
                perAppPool = (int)(Math.Round((float)IsCreateAppNum / (float)AllAppNum, 2) * 100); //比例进度条

                //重建应用程序池
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                // Each field is followed by ACTION_API_SplitStr, except the last one, so the
                // fields are positional. Their order must match what the HostAppPool action
                // expects.
                strBuilder.Append(mapu.AppName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			            //AppPoolName
                strBuilder.Append(mapu.AppPoolQueueLength.ToString()).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);	//AppPoolQueueLength
                strBuilder.Append(mapu.CPULimit).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);				        //AppPoolCPULimit
                strBuilder.Append(mapu.CPUResetInterval).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr); 			    //AppPoolCPUResetInterval
                strBuilder.Append(mapu.CPUAction).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);				        //AppPoolCPUAction
                strBuilder.Append(mapu.PeriodicRestartMemory).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			//AppPoolPeriodicRestartMemory
                strBuilder.Append(mapu.PeriodicRestartPrivateMemory).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);		//AppPoolPeriodicRestartPrivateMemory
                strBuilder.Append(mapu.PeriodicRestartRequests).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			//AppPoolPeriodicRestartRequests
                strBuilder.Append(mapu.PeriodicRestartSchedule).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			//AppPoolPeriodicRestartSchedule
                strBuilder.Append(mapu.PingingEnabled).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			        //AppPoolPingingEnabled
                strBuilder.Append(mapu.PingInterval).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			        //AppPoolPingInterval
                strBuilder.Append(mapu.RapidFailProtection).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);		        //AppPoolRapidFailProtection
                strBuilder.Append(mapu.RapidFailProtectionInterval).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);		//AppPoolRapidFailProtectionInterval
                strBuilder.Append(mapu.RapidFailProtectionMaxCrashes).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);		//AppPoolRapidFailProtectionMaxCrashes
                strBuilder.Append(mapu.ShutdownTimeLimit).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);			    //AppPoolShutdownTimeLimit
                strBuilder.Append(mapu.StartupTimeLimit).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);            	    //AppPoolStartupTimeLimit
                strBuilder.Append(10000).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);						            //10000
                // The stored value is turned back into the enum through its string form. Only V20
                // is sent as "Microsoft.NET 2.0"; every other edition is sent as "No Managed
                // Code".
                CommonLib.Enums.DotNetEdition tmpDotNET = (CommonLib.Enums.DotNetEdition)System.Enum.Parse(typeof(CommonLib.Enums.DotNetEdition), mapu.DotNetEdition.ToString());
                strBuilder.Append(tmpDotNET == CommonLib.Enums.DotNetEdition.V20 ? "Microsoft.NET 2.0" : "No Managed Code").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr); //AppPoolDotNetEdition
                strBuilder.Append(mapu.enable32BitAppOnWin64);				        //AppPoolenable32BitAppOnWin64
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.HostAppPool, strBuilder.ToString(), ServerId);
            }
        }

        /// <summary>
        /// 创建站点
        /// </summary>
        private void CreateSite()
        {
            // Handles one host user per request, using the same id cursor and refresh pattern as
            // CreateApp, but over HostUser rows.
            UI_ReCreateSite.Visible = true;

            //根据服务器的id获取服务器的（状态）
            int ServerId = CommonLib.GetRequest.GetInt32("serverid", CommonLib.Method.GET, 0);
            BLL.Servers bllserver = new BLL.Servers();
            // The server record provides the FTP limits that go into the FTPAPI message further
            // down.
            Model.Servers serverModel = bllserver.GetModel(ServerId);

            //创建站点
            int maxHostUser = CommonLib.GetRequest.GetInt32("maxHostUser", CommonLib.Method.GET, 0);
            BLL.HostUser bllhostuser = new BLL.HostUser();
            // Lowest HostUser id above maxHostUser for this server. A null result means the cursor
            // has passed the last site.
            mhu = bllhostuser.GetModel("", "serverid = " + ServerId + " and id > " + maxHostUser + " Order By id");
            if (mhu == null)//如果没有主机了则，应该跳到下一页
            {
                UI_ReCreateSite.Visible = false;
                UI_ReCreateSiteOK.Visible = true;

                string outapd = "";
                System.Data.DataRowCollection drc = bllhostuser.GetList("serverid = " + ServerId).Tables[0].Rows;
                foreach (System.Data.DataRow dr in drc)
                {
                    outapd += "netsh http add urlacl url=http://+:" + dr["Port"] + "/ user=\"" + dr["FtpUser"] + "\" " + (dr["IIS"].ToString() == "0" ? "" : "listen=yes") + System.Environment.NewLine;
                }
                string datetime = System.DateTime.Now.ToString("yyyy年MM月dd日hh时mm分ss秒")+"=资源分配不足.bat";
                // The file goes into the site's /cache/ folder, named from the current time with a
                // 12-hour hh and no AM/PM marker.
                string filePath = Server.MapPath("/cache/");System.IO.File.WriteAllText(filePath + @"\" + datetime, outapd);
                UI_ReCreateSiteOK.InnerHtml = "<em style=\"color:red;\">!</em> 出现错误“资源分配不足”请执行 <a href=\"/cache/"+datetime+"\" target=\"_blank\">资源分配不足.bat</a> 文件来修复。<br />指定服务器：1 <br />共计0个网站重建完毕<br />";
            }
            else
            {
                int IsCreateAppNum = bllhostuser.GetRecordCount("serverid= " + ServerId + " and HostAppId <> -1  and HostUserAppId <> 0 and id > " + maxHostUser); //返回筛选出来的条数,所有已经建立的则0判断则依此结束
                
                UI_IsCreateAppNum.InnerHtml = IsCreateAppNum.ToString();
                // At least 1, since mhu exists for this server, so the percentage below never
                // divides by zero.
                int AllSiteNum = bllhostuser.GetRecordCount("serverid = " + ServerId);  //区筛选条件的话则是返回所有记录数
                UI_AllSiteNum.InnerHtml = AllSiteNum.ToString();

                MetaHTML = "<META HTTP-EQUIV=\"REFRESH\" CONTENT=\"3; URL=ReCreateIIS.aspx?action=CreateSite&ServerId=" + ServerId + "&maxHostUser=" + mhu.id + "\">";
                // Same rounding as perAppPool. For example, 3 of 10 gives 30.
                perSite = (int)(Math.Round((float)IsCreateAppNum / (float)AllSiteNum, 2) * 100); //比例进度条

                
                //创建站点 ---- 一个用户的初始化，一个用户只有一个站点和一个目录
                //添加用户 net user MyTestUser MyPassw0rd /add
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.User, "" + mhu.FtpUser + CommonLib.ConfigKeys.ACTION_API_SplitStr + mhu.FtpUser.ToUpper() + CommonLib.ConfigKeys.ACTION_API_SplitStr + "/delete", ServerId);
                // The user folder is created before the rights are granted on it and before its
                // log, wwwroot and session subfolders are made. The whole sequence is sent before
                // the Sites message.
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Folder, "" + mhu.UserPath + "", ServerId);
                // FullControl on the user path is sent twice: once for Everyone and once for the
                // site's FTP user.
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.FolderRight, "" + mhu.UserPath + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + "Everyone" + CommonLib.ConfigKeys.ACTION_API_SplitStr + System.Security.AccessControl.FileSystemRights.FullControl.ToString() + "", ServerId);     //赋权给匿名用户
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.FolderRight, "" + mhu.UserPath + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + mhu.FtpUser + CommonLib.ConfigKeys.ACTION_API_SplitStr + System.Security.AccessControl.FileSystemRights.FullControl.ToString() + "", ServerId);
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Folder, "" + mhu.UserPath + "" + "\\log", ServerId);
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Folder, "" + mhu.UserPath + "" + "\\wwwroot", ServerId);
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Folder, "" + mhu.UserPath + "" + "\\session", ServerId);
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                //网站名称+绑定信息+启动状态+主目录+应用程序池名称+FTP信息(用户名密码空间大小)+配置信息
                strBuilder.Append(mhu.HostName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append(mhu.BandWidth).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append(mhu.BindIp + ":" + mhu.Port + ":" + mhu.HostName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append(mhu.defaultDOC).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append("" + mhu.FtpUser).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append("" + mhu.FtpUser.ToUpper() + "").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append(mhu.IIS.ToString()).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr); //是否虚拟目录
                CommonLib.Enums.DotNetEdition v = CommonLib.Enums.DotNetEdition.V11;  //.net 版本 DefaultValue="FFFFFFFFFF"
                // v starts at V11 and is passed by reference. In the returned maps, every
                // "FFFFFFFFFF" is replaced with "@EDITION@" before sending.
                strBuilder.Append(Fast.GetServerScriptMaps(ServerId, mhu.Scriptmaps, ref v).Replace("FFFFFFFFFF", "@EDITION@")).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);  //asp .net 脚本映射
                strBuilder.Append(mhu.UserPath + "").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                BLL.AppPoolUser bllapu2 = new BLL.AppPoolUser();
                Model.AppPoolUser modelapu2 = bllapu2.GetModel(mhu.AppPoolId);
                // Used when the AppPoolId does not match a pool record, so the site still gets a
                // pool name.
                string AppPoolName = "DefaultAppPool";   //错误会显示DefaultAppPool;
                if (modelapu2 != null) //如果应用程序池配置不正确，则选用默认的
                {
                    AppPoolName = modelapu2.AppName;
                }
                strBuilder.Append(AppPoolName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                strBuilder.Append(mhu.HttpErrors);//HttpErrors-----1.及参数示例 【0<1-100M_文件空间配额>|2<1-10240M_每天总流量>|3<0-1000M_每日限制流量>|4<0-1024M_并发带宽>|5<0-3_连接超时>】
                // The reply is expected to carry a JSON array of two strings: the new host id and
                // the IIS version.
                CommonLib.ReturnModel rm = Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Sites, strBuilder.ToString(), ServerId);

                string[] ConValue = new string[2] { "", "" };
                try
                {
                    // If parsing fails, ConValue stays ["", ""]. GetInt32 then gives hostId 0 and
                    // iisVer 6.
                    ConValue = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(rm.BackInfo.ToString());
                }
                catch { }
                int hostId = CommonLib.ToObj.GetInt32(ConValue[0], 0);
                int iisVer = CommonLib.ToObj.GetInt32(ConValue[1], 6);
                mhu.IISVer = iisVer.ToString();
                // Saves the reported IIS version back to this HostUser record.
                new BLL.HostUser().Update(mhu);

                //如果这个网站绑定多个域名,要绑定绑定更多个域名
                strBuilder = new System.Text.StringBuilder();

                // This empty array is used only for its type name, System.String[], which goes in
                // the fourth field of the Bindings message.
                string[] abc = new string[0];
                string DomailName = mhu.Domains;
                // Each comma-separated domain becomes BindIp:Port:domain, and the list is then
                // joined with "|". For example, domains "d1,d2" on port 80 give "X:80:d1|X:80:d2",
                // where X is the BindIp value.
                string[] bindingDomailName = DomailName.Split(',');
                string newbindingDomailName = "";
                foreach (string thisbindingDomailName in bindingDomailName)
                {
                    newbindingDomailName += mhu.BindIp + ":" + mhu.Port + ":" + thisbindingDomailName + ",";
                }
                newbindingDomailName = newbindingDomailName.Trim(',');

                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.BindingDomain, "" + mhu.HostName + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + "Bindings" + CommonLib.ConfigKeys.ACTION_API_SplitStr + newbindingDomailName.Replace(",", "|") + CommonLib.ConfigKeys.ACTION_API_SplitStr + abc.GetType().ToString(), ServerId);
                //网站MIME信息
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.BindingDomain, "" + mhu.HostName + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + "MimeMap" + CommonLib.ConfigKeys.ACTION_API_SplitStr + mhu.MIME + CommonLib.ConfigKeys.ACTION_API_SplitStr + typeof(List<System.Collections.Specialized.NameValueCollection>).ToString(), ServerId);
                //ISAPI_CGI回收信息
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.BindingDomain, "" + mhu.HostName + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + "IIsFilters" + CommonLib.ConfigKeys.ACTION_API_SplitStr + mhu.ISAPI + CommonLib.ConfigKeys.ACTION_API_SplitStr + "".GetType().ToString() + "", ServerId);
                //添加一个FtpApi系统用来修改FTP信息
                System.Text.StringBuilder FtpSpace = new System.Text.StringBuilder();
                // The FTPAPI payload is positional. Fixed labels and "Pass" markers are
                // interleaved with the server's FTP limits, the user path, hostId, the decrypted
                // FTP password, the space quota and the FTP user.
                FtpSpace.Append("DOMAND|网站域名").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("Pass").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("TAG|资源标识1").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("VALUE|资源配额").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(serverModel.Server_FTPFree).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(mhu.UserPath).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                // hostId is 0 when the Sites reply could not be parsed.
                FtpSpace.Append(hostId).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("Pass").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(serverModel.Server_FTPMaxDown).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(serverModel.Server_FTPMaxUp).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("站点路径").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(CommonLib.Helper.DecryptDES(mhu.FtpPass)).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("Pass").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(mhu.Space).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(serverModel.Server_FTPSameip).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append("站点路径").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                FtpSpace.Append(mhu.FtpUser);
                Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.FTPAPI, FtpSpace.ToString(), ServerId);

                //如果网站里面会存在虚拟目录,就建立虚拟目录
                BLL.VPath bllvpath = new BLL.VPath();
                // Each virtual directory of this host user is sent as its own Sites message, named
                // by PathName and reusing the parent site's settings.
                List<Model.VPath> modelvpath = bllvpath.GetModelList("HostUserId = " + mhu.id);
                foreach (Model.VPath vpath in modelvpath)
                {
                    strBuilder = new System.Text.StringBuilder();
                    strBuilder.Append(vpath.PathName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    strBuilder.Append(mhu.BandWidth).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    strBuilder.Append(mhu.BindIp + ":" + mhu.Port + ":" + vpath.PathName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    strBuilder.Append(mhu.defaultDOC).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    strBuilder.Append("" + mhu.FtpUser + "").Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);   //这个用户和密码要貌似是网站创建的那里，才命名比较合理 
                    // In this slot the virtual directory sends the decrypted FTP password, while
                    // the main site sends FtpUser in upper case.
                    strBuilder.Append(CommonLib.Helper.DecryptDES(mhu.FtpPass)).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);    //同上
                    strBuilder.Append(mhu.IIS.ToString()).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    CommonLib.Enums.DotNetEdition u = CommonLib.Enums.DotNetEdition.V11;  //.net 版本  DefaultValue="FFFFFFFFFF"
                    strBuilder.Append(Fast.GetServerScriptMaps(ServerId, mhu.Scriptmaps, ref u).Replace("FFFFFFFFFF", "@EDITION@")).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);  //asp .net 脚本映射
                    strBuilder.Append((mhu.UserPath + "" + vpath.BindPath.Replace("\\", "\\")).Replace("\\\\", "\\").Trim('\\')).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);  //虚拟目录和网站根目录是在同一个地方
                    // The virtual directory runs in the same pool name that was chosen for its
                    // parent site.
                    strBuilder.Append(AppPoolName).Append(CommonLib.ConfigKeys.ACTION_API_SplitStr);
                    strBuilder.Append(mhu.HttpErrors);
                    Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.Sites, strBuilder.ToString(), ServerId);

                    //如果每个虚拟目录绑定多个域名,要绑定绑定更多个域名
                    string[] bindingDomailName2 = vpath.BindDomain.Split(',');
                    string newbindingDomailName2 = "";
                    foreach (string thisbindingDomailName in bindingDomailName2)
                    {
                        newbindingDomailName2 += mhu.BindIp + ":" + mhu.Port + ":" + thisbindingDomailName + ",";
                    }
                    newbindingDomailName2 = newbindingDomailName2.Trim(',');
                    Fast.SendMsg(CommonLib.Enums.ActionClass.Create, CommonLib.Enums.ActionHost.BindingDomain, "" + vpath.PathName + "" + CommonLib.ConfigKeys.ACTION_API_SplitStr + "Bindings" + CommonLib.ConfigKeys.ACTION_API_SplitStr + newbindingDomailName2.Replace(",", "|") + CommonLib.ConfigKeys.ACTION_API_SplitStr + abc.GetType().ToString(), ServerId);
                }
            }
        }

        /// <summary>
        /// 校验登录Cookie中的用户名和密码(md5)
        /// </summary>
        private bool CheckLoginCookies()
        {
            // Returns true only when the user cookie is non-empty, the pass cookie exists, a
            // member with that name is found, and the pass cookie exactly equals the stored hash.
            string cookieUser = CookiesHelper.GetCookiesValue(CookiesType.Admin_User.ToString());
            string cookiePass = CookiesHelper.GetCookiesValue(CookiesType.Admin_Pass.ToString());
            if (string.IsNullOrEmpty(cookieUser) || cookiePass == null) return false;
            Model.Member model = new BLL.Member().GetModel(" Username = '" + cookieUser.Replace("'", "''") + "'");
            return model != null && cookiePass == model.PassWord;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The action is read from the query string only, so it stays the same across postbacks
            // to the same URL.
            string action = CommonLib.GetRequest.GetString("action", CommonLib.Method.GET, "");
            if (CheckLoginCookies())
            {
                IsLogin = true;
            }
            // Response.Redirect with only a URL also ends the response, so the switch below is not
            // reached on this path.
            if (!IsLogin && action != "Login")
            {
                Response.Redirect("ReCreateIIS.aspx?action=Login");
            }
            switch (action)
            {
                case "Login":
                    LoginUser();
                    break;
                case "CreateApp":
                    CreateApp();
                    break;
                case "CreateSite":
                    CreateSite();
                    break;
                // An empty or unknown action shows the server picker.
                default:
                    DefaultAction();
                    break;
            }
        }
        #endregion
    }
}
