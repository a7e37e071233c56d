/*
 * Provisions, removes, opens and renews a web hosting account as one kind of order control.
 * CreateOrder validates the request and loads the product, host template, application pool
 * template and server. It then sends a series of delimited commands through Lib.Fast.SendMsg to
 * build the account on the server: user, home folder, permissions, application pool, site and FTP
 * account. When a checked step fails, it calls ClearHost, plus ClearAppPool once the pool exists,
 * and returns that step's result. Only after every remote step succeeds does it save the HostUser
 * row, call TakeOffMoney, insert the order and raise the product's sales count. DelOrder reverses
 * a saved account from its HostUser row, GoToManager posts the saved credentials to the management
 * login page, and Renew calls the system API for the host and any linked MySQL, SQL and mail
 * records.
 */
using CommonLib;
using CommonLib.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Web;

namespace Web.OrderControl
{
    /// <summary>
    /// Inherits product, user, price and order state such as ProductId, UserId, IsFree, DiyPar,
    /// BuyTimeLength and OrderModel from Control; the five properties below are the host-specific
    /// inputs that must be set before CreateOrder.
    /// </summary>
    public class Host : Control
    {
        /// <summary>
        /// Shared HostUser business object: CreateOrder uses it to test FTP name uniqueness and
        /// save the new row, while DelOrder and GoToManager load the row by the order's ControlId.
        /// </summary>
        private BLL.HostUser bhu = new BLL.HostUser();
        private string _ftpUser;
        private string _ftpPass;
        private int _serverId;
        private string _bindIp;
        private string _freeDomain;

        /// <summary>
        /// Account name used for the server user, the FTP login, the home folder name, the prefixed
        /// name Ft$FtpUser and the site host name FtpUser.FreeDomain; it must match
        /// RegexString.Regex_EnUserName and must not already exist as a HostUser FtpUser.
        /// </summary>
        public string FtpUser
        {
            get
            {
                return this._ftpUser;
            }
            set
            {
                this._ftpUser = value;
            }
        }
        /// <summary>
        /// An empty password is rejected; the value is stored through Helper.EncryptDES and is also
        /// returned as plain text inside CreateOrder's BackInfo.
        /// </summary>
        public string FtpPass
        {
            get
            {
                return this._ftpPass;
            }
            set
            {
                this._ftpPass = value;
            }
        }
        /// <summary>
        /// Zero means no server was chosen and CreateOrder stops; every remote command in
        /// CreateOrder and its cleanup goes to this server.
        /// </summary>
        public int ServerId
        {
            get
            {
                return this._serverId;
            }
            set
            {

                this._serverId = value;
            }
        }
        /// <summary>
        /// Placed first in the site binding BindIp:Port:host, where Port comes from the host
        /// template.
        /// </summary>
        public string BindIp
        {
            get
            {
                return this._bindIp;
            }
            set
            {

                this._bindIp = value;
            }
        }
        /// <summary>
        /// Appended after a dot to FtpUser to form the site host name, e.g. FtpUser site1 with
        /// FreeDomain example.com gives site1.example.com.
        /// </summary>
        public string FreeDomain
        {
            get
            {
                return this._freeDomain;
            }
            set
            {
                this._freeDomain = value;
            }
        }

        /// <summary>
        /// Stops at the first failed check with ReturnState false and a message, in this order:
        /// trial already used, no trial days, bad FTP name, empty password, non-positive time
        /// length, duplicate FTP name, no server, then missing template, pool template or server,
        /// then insufficient funds. On success BackInfo is
        /// OrderSN:FtpUser:FtpPass:FreeDomain:ServerId.
        /// </summary>
        public override ReturnModel CreateOrder()
        {
            ReturnModel ret = new ReturnModel();
            // ModelProduct is reloaded here, so the later checks and the final SellNum update all
            // work on the current product row.
            ModelProduct = BLLProduct.GetModel(ProductId);
            if (ModelProduct.IsOneOf)
            {
                // For a one-per-user product, any earlier order whose P_ID is this user and whose
                // ProductId matches counts as a used trial.
                Model.Order model1 = new BLL.Order().GetModel("P_ID=" + UserId + "  AND ProductId=" + ProductId);
                if (model1 != null)
                {
                    ret.ReturnState = false;
                    ret.BackInfo = "您已经试用过，请购买正式版";
                    return ret;
                }
            }
            if (this.IsFree && this.ModelProduct.FreeDays <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = "试用天数小于0不能试用";
                return ret;
            }
            // Free trials repeat the same lookup, so the only orders that skip it are paid orders
            // for products that are not one-per-user.
            if (this.IsFree && new BLL.Order().GetModel("P_ID=" + UserId + "  AND ProductId=" + this.ProductId) != null)
            {
                ret.ReturnState = false;
                ret.BackInfo = "您已经试用过，请购买正式版";
                return ret;
            }
            if (!Helper.CheckRegex(this.FtpUser, RegexString.Regex_EnUserName))
            {
                ret.ReturnState = false;
                ret.BackInfo = "FTP用户名未通过验证";
                return ret;
            }
            if (this.FtpPass.Length <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = "FTP密码不能为空";
                return ret;
            }
            if (this.BuyTimeLength <= 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = "购买时间长度不合法";
                return ret;
            }
            // Uniqueness is checked only against saved HostUser rows; the name goes through
            // EscapeSql before it is placed in the filter.
            Model.HostUser model2 = this.bhu.GetModel("FtpUser='" + EscapeSql(this.FtpUser) + "' ");
            if (model2 != null)
            {
                ret.ReturnState = false;
                ret.BackInfo = "FTP用户名已经存在";
                return ret;
            }
            // This empty model is filled and saved only after all remote steps have succeeded.
            model2 = new Model.HostUser();

            if (this.ServerId == 0)
            {
                ret.ReturnState = false;
                ret.BackInfo = "请选择服务器";
                return ret;
            }
            Model.HostTemp model3 = new BLL.HostTemp().GetModel(this.ModelProduct.TempId);
            if (model3 == null)
            {
                ret.ReturnState = false;
                ret.BackInfo = "模板未知，无法取得";
                return ret;
            }
            Model.AppPoolTemp model4 = new BLL.AppPoolTemp().GetModel(model3.AppPoolTempId);
            if (model4 == null)
            {
                ret.ReturnState = false;
                ret.BackInfo = "应用程序池模板未知，无法取得";
                return ret;
            }
            Model.Servers model5 = new BLL.Servers().GetModel(this.ServerId);
            if (model5 == null)
            {
                ret.ReturnState = false;
                ret.BackInfo = "服务器未知，无法取得";
                return ret;
            }
            // Starts at .NET 4, and GetServerScriptMaps may change it through ref; the result
            // later picks the runtime string for the pool and is stored as the enum's integer
            // value.
            DotNetEdition version = DotNetEdition.Dotnet4;
            string ScriptMap = Lib.Fast.GetServerScriptMaps(this.ServerId, model3.ScriptMaps.ToLower(), ref version);
            // Paid orders only have their balance checked here; TakeOffMoney is called near the
            // end, after every remote step has succeeded.
            if (!this.IsFree)
            {
                string backinfo = "";
                if (!Lib.Fast.CheckBuyMoney(this.ProductId, this.UserId, this.BuyTimeLength, this.DiyPar, this.DateType, "", this.ServerId, ref backinfo))
                {
                    ret.ReturnState = false;
                    ret.BackInfo = backinfo;
                    return ret;
                }
            }
            #region 创建相关操作
            // DiyPar adds five extra amounts to the template in a fixed order: space, IIS,
            // bandwidth, virtual paths and flow. For example, template Space 100 with DiyPar[0] 50
            // gives myspace 150. Because index 4 is read, DiyPar needs at least five entries.
            int myspace = model3.Space + this.DiyPar[0];
            long myiis = model3.IIS + this.DiyPar[1];
            int mybandwidth = model3.BandWidth + this.DiyPar[2];
            int myvpath = model3.vPath + this.DiyPar[3];
            int myflow = model3.Flow + this.DiyPar[4];
            // For FtpUser site1 this gives ftpname Ft$site1 and hostname SITE1., in upper case
            // with a trailing dot. The userpath line collapses doubled backslashes, so a template
            // path D:\web\ still yields D:\web\site1.
            string ftpname = "Ft$" + this.FtpUser;
            string hostname = (this.FtpUser.ToUpper() + ".");
            string userpath = (model3.UserPath + "\\" + this.FtpUser).Replace("\\\\", "\\");
            ReturnModel result = null;

            // Values in every command are joined with ConfigKeys.ACTION_API_SplitStr; this first
            // command carries ftpname, hostname and Guests. ClearHost always receives the site
            // host name and userpath, even when the site or folder does not exist yet.
            result = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreateUser, ftpname + ConfigKeys.ACTION_API_SplitStr + hostname + ConfigKeys.ACTION_API_SplitStr + "Guests", this.ServerId);

            if (!result.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                return result;
            }
            result = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreatePath, userpath, this.ServerId);
            if (!result.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                return result;
            }

            // Full control over the home folder is granted first to FtpUser and then to ftpname,
            // and both grants must succeed before the order continues.
            result = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_SetUserOwn, userpath + ConfigKeys.ACTION_API_SplitStr + this.FtpUser + ConfigKeys.ACTION_API_SplitStr + FileSystemRights.FullControl.ToString(), this.ServerId);
            if (!result.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                return result;
            }
            result = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_SetUserOwn, (userpath + ConfigKeys.ACTION_API_SplitStr + ftpname + ConfigKeys.ACTION_API_SplitStr + FileSystemRights.FullControl.ToString()), this.ServerId);
            if (!result.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                return result;
            }
            // The results of these four calls are not checked, so a failure here neither stops the
            // order nor triggers cleanup; the last call limits ftpname to read access on
            // error.html.
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreatePath, userpath + "\\", this.ServerId);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreatePath, userpath + "\\help.htm", this.ServerId);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreatePath, (userpath + "\\Start.htm"), this.ServerId);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_SetAccessLimit, userpath + "\\error.html" + ConfigKeys.ACTION_API_SplitStr + ftpname + ConfigKeys.ACTION_API_SplitStr + FileSystemRights.Read, this.ServerId);
            StringBuilder appinfo = new StringBuilder();
            BLL.AppPoolUser blmtusr = new BLL.AppPoolUser();
            // apname starts as the pool template id padded to five digits, e.g. 7 becomes 00007.
            // An existing AppPoolUser row for this server and template supplies its AppName
            // instead. A template with IsaloneApp gets its own pool named after the site host
            // name.
            string apname = model3.AppPoolTempId.ToString().PadLeft(5, '0');
            List<Model.AppPoolUser> musellist = blmtusr.GetModelList(
                "", 1, "ServerId=" + this.ServerId + " AND AppPoolTempId=" + apname, "");
            if (musellist.Count > 0)
            {
                apname = musellist[0].AppName;
            }
            if (model3.IsaloneApp)
            {
                apname = this.FtpUser + "." + this.FreeDomain;
            }
            // The pool message holds nineteen values in a fixed order: name, queue length, three
            // CPU settings, four periodic restart settings, two ping settings, three rapid-fail
            // settings, shutdown and startup limits, ShareSiteNum, runtime version string and the
            // 32-bit flag.
            appinfo.Append(apname).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.AppPoolQueueLength.ToString()).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.CPULimit).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.CPUResetInterval).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.CPUAction).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PeriodicRestartMemory).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PeriodicRestartPrivateMemory).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PeriodicRestartRequests).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PeriodicRestartSchedule).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PingingEnabled).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.PingInterval).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.RapidFailProtection).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.RapidFailProtectionInterval).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.RapidFailProtectionMaxCrashes).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.ShutdownTimeLimit).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.StartupTimeLimit).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model3.ShareSiteNum).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(version == DotNetEdition.Dotnet2 ? Lib.DefineConfigRead.NetVersion2 : Lib.DefineConfigRead.NetVersion4).Append(ConfigKeys.ACTION_API_SplitStr);
            appinfo.Append(model4.enable32BitAppOnWin64);
            // The server replies in BackInfo with the pool name it actually used, and the site and
            // the local lookup both use that name; cleanup after a later failure passes apname
            // instead.
            ReturnModel apret = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreateApp, appinfo.ToString(), this.ServerId);
            if (!apret.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                this.ClearAppPool(apname);
                return apret;
            }
            // A local AppPoolUser row is created only when no row has that name, so a pool shared
            // by several sites keeps one row; apuser.id becomes the new HostUser's AppPoolId.
            Model.AppPoolUser apuser = blmtusr.GetModel("AppName='" + EscapeSql(apret.BackInfo) + "' ");
            if (apuser == null)
            {
                apuser = new Model.AppPoolUser();
                apuser.AppName = apret.BackInfo.ToString();
                apuser.AppPoolQueueLength = model4.AppPoolQueueLength;
                apuser.CPUAction = model4.CPUAction;
                apuser.CPULimit = model4.CPULimit;
                apuser.CPUResetInterval = model4.CPUResetInterval;
                apuser.PeriodicRestartMemory = model4.PeriodicRestartMemory;
                apuser.PeriodicRestartPrivateMemory = model4.PeriodicRestartPrivateMemory;
                apuser.PeriodicRestartRequests = model4.PeriodicRestartRequests;
                apuser.PeriodicRestartSchedule = model4.PeriodicRestartSchedule;
                apuser.PingingEnabled = model4.PingingEnabled;
                apuser.PingInterval = model4.PingInterval;
                apuser.RapidFailProtection = model4.RapidFailProtection;
                apuser.RapidFailProtectionInterval = model4.RapidFailProtectionInterval;
                apuser.RapidFailProtectionMaxCrashes = model4.RapidFailProtectionMaxCrashes;
                apuser.ServerId = this.ServerId;
                apuser.ShutdownTimeLimit = model4.ShutdownTimeLimit;
                apuser.StartupTimeLimit = model4.StartupTimeLimit;
                apuser.DotNetEdition = version.GetHashCode();
                apuser.id = blmtusr.Add(apuser);
            }


            // The site message holds eleven values: host name, bandwidth, binding, default
            // documents, ftpname, hostname, IIS value, script maps, home folder with a trailing
            // backslash, the pool name returned by the server and the template's HTTP errors.
            StringBuilder optvar = new StringBuilder();

            optvar.Append(this.FtpUser + "." + this.FreeDomain).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(mybandwidth).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(this.BindIp + ":" + model3.Port + ":" + this.FtpUser + "." + this.FreeDomain).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(model3.defaultDOC).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(ftpname).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(hostname).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(myiis).Append(ConfigKeys.ACTION_API_SplitStr);
            // The MyAppPath placeholder in the script maps is replaced with a fixed token before
            // the message is sent.
            optvar.Append(ScriptMap.Replace("MyAppPath", "MainfatOfCoreKsWingsRn")).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(userpath + "\\").Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(apret.BackInfo).Append(ConfigKeys.ACTION_API_SplitStr);
            optvar.Append(model3.HttpErrors);
            ReturnModel sitedata = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreateSite, optvar.ToString(), this.ServerId);
            int siteid = 0;
            if (!sitedata.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                this.ClearAppPool(apname);
                return sitedata;
            }
            // BackInfo must be a JSON string array. Element 0 is the new site id, parsed with 0 as
            // the fallback, and element 1 is later stored as IISVer. Text that does not parse ends
            // the order with cleanup.
            string[] sitesResults = { "", "" };
            try
            {
                sitesResults = JsonConvert.DeserializeObject<string[]>(sitedata.BackInfo.ToString());
            }
            catch
            {
                ret.ReturnState = false;
                ret.BackInfo = "数据类型错误" + sitedata.BackInfo;
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                this.ClearAppPool(apname);
                return ret;
            }
            siteid = ToObj.GetInt32(sitesResults[0], 0);
            // The FTP message holds seventeen values, and the empty strings keep every later value
            // at its position in the delimited text; for example, the site id is the seventh value
            // and FtpUser the last.
            StringBuilder ftpvar = new StringBuilder();
            ftpvar.Append(FtpName.Both).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append("").Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append("").Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append("").Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(model5.Server_FTPFree).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(userpath).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(siteid).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append("").Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(model5.Server_FTPMaxDown).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(model5.Server_FTPMaxUp).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(FtpName.User).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(this.FtpPass).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append("").Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(myspace).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(model5.Server_FTPSameip).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(FtpName.User).Append(ConfigKeys.ACTION_API_SplitStr);
            ftpvar.Append(FtpUser);
            ReturnModel ftpRet = Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_CreateFtpUser, ftpvar.ToString(), this.ServerId);

            if (!ftpRet.ReturnState)
            {
                this.ClearHost(this.FtpUser, this.FtpUser + "." + this.FreeDomain, userpath);
                this.ClearAppPool(apname);
                return ftpRet;
            }
            // Reached only when every remote step has succeeded; the row combines template values,
            // the DiyPar-adjusted totals and the server's replies, with the password encrypted.
            model2.AppPoolId = apuser.id;
            model2.BandWidth = mybandwidth;
            model2.BindIp = this.BindIp;
            model2.defaultDOC = model3.defaultDOC;
            model2.DefaultExIds = model3.DefaultExTempId;
            model2.Diy = model3.Diy;
            model2.Domains = this.FtpUser + "." + this.FreeDomain;
            model2.Scriptmaps = model3.ScriptMaps;
            model2.DotNetEdition = version.GetHashCode().ToString();
            model2.Flow = myflow;
            model2.FreeSQLType = model3.FreeSQLType;
            model2.HostName = this.FtpUser + "." + this.FreeDomain;
            model2.HttpErrors = model3.HttpErrors;
            model2.IIS = myiis;
            model2.MailId = model3.MailTempId;
            model2.MySQLId = model3.MySqlTempId;
            model2.Port = model3.Port;
            model2.Scriptmaps = model3.ScriptMaps;
            model2.ServerId = this.ServerId;
            model2.Space = myspace;
            model2.SQLId = model3.SqlTempId;
            model2.UserPath = userpath;
            model2.FtpUser = this.FtpUser;
            model2.FtpPass = Helper.EncryptDES(this.FtpPass);
            model2.vPath = myvpath;
            model2.IISVer = sitesResults[1];
            // Add returns the new row id, which is passed to InSertOrder together with the serial.
            int modelHostId = this.bhu.Add(model2);
            // The serial is the current local time written as yyyyMMddHHmmssffff, an 18-digit
            // number down to ten-thousandths of a second.
            DateTime BuyEndDate = DateTime.Now;
            String OrderSN = BuyEndDate.ToString("yyyyMMddHHmmssffff");
            // TakeOffMoney receives the serial and the IsFree flag; its price list is turned into
            // text by ListToString and kept in OrderPayPrice before the order row is inserted.
            this.OrderPayPrice = BLL.ProductPrice.ListToString(Lib.Fast.TakeOffMoney(
                this.ProductId, this.UserId, this.BuyTimeLength, this.DiyPar, this.DateType, OrderSN, this.ServerId, new List<Model.ProductPrice>(), this.IsFree));
            InSertOrder(modelHostId, OrderSN, this.DiyPar, this.ServerId, true);
            // The sale is counted on the product row that was reloaded at the start of the method.
            this.ModelProduct.SellNum += 1;
            this.BLLProduct.Update(this.ModelProduct);
            ret.ReturnState = true;
            ret.BackInfo = OrderSN + ":" + this.FtpUser + ":" + this.FtpPass + ":" + this.FreeDomain + ":" + this.ServerId;

            #endregion
            return ret;
        }

        /// <summary>
        /// Asks the server to clear the named pool, then deletes the local AppPoolUser row only
        /// when no HostUser refers to it, so a pool still shared by other sites keeps its row. The
        /// COUNT query returns a single row, and its cnum value is read as an int.
        /// </summary>
        protected void ClearAppPool(string AppName)
        {
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_ClearAppPool, AppName, this.ServerId);
            if (((int)BLL.Common.GetList("  select count(id) as cnum from HostUser where AppPoolId=(select Id from AppPoolUser where AppName='" + EscapeSql(AppName) + "') ").Tables[0].Rows[0]["cnum"]) <= 0)
            {
                BLL.Common.Execute("  delete from  AppPoolUser where AppName='" + EscapeSql(AppName) + "' ");
            }

        }

        /// <summary>
        /// Rollback helper for CreateOrder: the results of the server calls are ignored, and the
        /// home folder is finally sent under a new _del name through Host_fixPath.
        /// </summary>
        protected void ClearHost(string FtpName, string HostName, string UserPath)
        {


            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelSite, HostName, this.ServerId);//删除 站点
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelVir, HostName, this.ServerId);//删除虚拟目录
            // The application under the host name is recycled before its folder and user are
            // removed.
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_AppControl, HostName + ConfigKeys.ACTION_API_SplitStr + AppControlMethod.Recycle.ToString(), this.ServerId);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelPath, HostName, this.ServerId);//删除 主机目录
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_RemoveUser, HostName, this.ServerId);//删除 主机用户
            // The new path keeps the parent folders and prefixes the last folder with _del and the
            // current date as yyyyMMdd. For example, D:\web\site1 gives
            // D:\web\_del<yyyyMMdd>site1. The message sent is the old path, the split string and
            // then the new path.
            string[] tstr = UserPath.Split('\\');
            string delpath = "_del" + DateTime.Now.ToString("yyyyMMdd") + tstr[tstr.Length - 1];
            string patchnew = "";
            for (int i = 0; i < tstr.Length - 1; i++)
            {
                patchnew += tstr[i] + "\\";
            }
            patchnew = patchnew + delpath;
            UserPath = UserPath + ConfigKeys.ACTION_API_SplitStr;
            UserPath += patchnew;
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_fixPath, UserPath, this.ServerId);
            // When CreateOrder calls this, no HostUser row exists yet, and the pool row is left
            // for ClearAppPool to handle.
            BLL.Common.Execute("  delete from  FtpUser where FtpUser='" + EscapeSql(FtpName) + "' ");
        }

        /// <summary>
        /// Returns false only when the order's ControlId matches no HostUser row. Otherwise it
        /// sends every removal command without checking results and returns true after deleting
        /// that row. Virtual paths are removed first, then the main site, folder, pool and user.
        /// </summary>
        public override bool DelOrder()
        {
            Model.HostUser mmodel_host_local = this.bhu.GetModel(this.OrderModel.ControlId);
            if (mmodel_host_local == null)
            {
                return false;
            }
            Model.Servers mModelsvrLocal = new BLL.Servers().GetModel(mmodel_host_local.ServerId);
            StringBuilder optvarTem2 = new StringBuilder();
            
            //删除虚拟目录
            List<Model.VPath> mmodelVPathlist = new BLL.VPath().GetModelList("HostUserId=" + this.OrderModel.ControlId);
            // For each virtual path, the server removes it, stops and deletes its application and
            // removes its folder, and then its VPath row is deleted. These calls send the control
            // method as its integer value, while the main host calls below send its name.
            foreach (Model.VPath model in mmodelVPathlist)
            {
                optvarTem2 = new StringBuilder();
                optvarTem2.Append(model.PathName);
                Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelVir, optvarTem2.ToString(), mmodel_host_local.ServerId);
                Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_AppControl, model.PathName + ConfigKeys.ACTION_API_SplitStr + AppControlMethod.Stop.GetHashCode().ToString(), mmodel_host_local.ServerId);
                Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_AppControl, model.PathName + ConfigKeys.ACTION_API_SplitStr + AppControlMethod.Delete.GetHashCode().ToString(), mmodel_host_local.ServerId);
                optvarTem2 = new StringBuilder();
                optvarTem2.Append(model.PathName);
                Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelPath, optvarTem2.ToString(), mmodel_host_local.ServerId);
                new BLL.VPath().Delete(model.id);
            }


            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.HostName);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelVir, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.HostName);
            optvarTem2.Append(ConfigKeys.ACTION_API_SplitStr);
            optvarTem2.Append(AppControlMethod.Stop.ToString());
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_AppControl, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.HostName);
            optvarTem2.Append(ConfigKeys.ACTION_API_SplitStr);
            optvarTem2.Append(AppControlMethod.Delete.ToString());
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_AppControl, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.HostName);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelSite, optvarTem2.ToString(), mmodel_host_local.ServerId);//删除 站点
            // Unlike ClearHost, the date suffix is appended to the whole path, e.g. D:\web\site1
            // becomes D:\web\site1_del followed by the date as yyyyMMdd.
            string tmdelpath = mmodel_host_local.UserPath + "_del" + DateTime.Now.ToString("yyyyMMdd");
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.UserPath);
            optvarTem2.Append(ConfigKeys.ACTION_API_SplitStr);
            optvarTem2.Append(tmdelpath);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_fixPath, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.HostName);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_DelPath, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            BLL.AppPoolUser blmtusr = new BLL.AppPoolUser();
            // The pool is cleared on the server under the name stored in AppPoolUser; unlike
            // ClearAppPool, the local pool row is kept here.
            Model.AppPoolUser mmusr = blmtusr.GetModel(mmodel_host_local.AppPoolId);
            optvarTem2.Append(mmusr.AppName);

            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_ClearAppPool, optvarTem2.ToString(), mmodel_host_local.ServerId);
            optvarTem2 = new StringBuilder();
            optvarTem2.Append(mmodel_host_local.FtpUser);
            Lib.Fast.SendMsg(ActionClass.Create, ActionHost.Host_RemoveUser, optvarTem2.ToString(), mmodel_host_local.ServerId);//删除FTP用户
            // Only the HostUser row is deleted locally; the order row is not touched here.
            this.bhu.Delete(this.OrderModel.ControlId);
            return true;
        }

        /// <summary>
        /// Builds an auto-post login form for the host panel on the current request's host and
        /// port, filled with the stored FTP user and the password decrypted from HostUser, and
        /// writes it out through ShowMsg. Nothing is written when the order has no HostUser row.
        /// </summary>
        public override void GoToManager()
        {
            System.Collections.Specialized.NameValueCollection _dataser = new System.Collections.Specialized.NameValueCollection();
            Model.HostUser mymod_host_tol = this.bhu.GetModel(this.OrderModel.ControlId);
            if (mymod_host_tol == null)
            {
                return;
            }
            FormModel mymodfrmendr = new FormModel();
            mymodfrmendr.action = "http://" + HttpContext.Current.Request.Url.Host + ":" + HttpContext.Current.Request.Url.Port + "/manage/host/default.aspx";
            mymodfrmendr.FormId = "loginForm";
            mymodfrmendr.method = Method.POST;
            _dataser.Clear();
            _dataser.Add("username", mymod_host_tol.FtpUser);
            _dataser.Add("password", Helper.DecryptDES(mymod_host_tol.FtpPass));
            mymodfrmendr.Pars = _dataser;
            Lib.Fast.ShowMsg(Control.GetHTMLForm(mymodfrmendr));

        }
        /// <summary>
        /// Adds BuyTimeLength periods to EndDate according to DateType. Type 1 adds years for
        /// ClassType.VS orders and months otherwise, 2 adds quarters, 3 adds half-years and 4 adds
        /// years; any other DateType returns EndDate unchanged. For example, DateType 3 with
        /// BuyTimeLength 2 adds 12 months.
        /// </summary>
        private static DateTime GetBuyEndDate(DateTime EndDate, int OrderClassType, int BuyTimeLength, int DateType)
        {
            switch (DateType)
            {
                case 1://年付
                    if (ClassType.VS.GetHashCode() == OrderClassType)
                    {
                        EndDate = EndDate.AddYears(BuyTimeLength);
                    }
                    else
                    {
                        EndDate = EndDate.AddMonths(1 * BuyTimeLength);
                    }
                    break;

                case 2://季付
                    EndDate = EndDate.AddMonths(3 * BuyTimeLength);
                    break;

                case 3:
                    EndDate = EndDate.AddMonths(6 * BuyTimeLength);
                    break;

                case 4:
                    EndDate = EndDate.AddYears(1 * BuyTimeLength);
                    break;
            }
            return EndDate;
        }
        #region 续费
        /// <summary>
        /// Asks the system API to renew the host itself and returns that reply. The extra calls for
        /// linked MySQL, SQL and mail records are sent only when such a record exists, and their
        /// replies are ignored.
        /// </summary>
        public override ReturnModel Renew()
        {

            NameValueCollection mSystemapiApi = new NameValueCollection();
            mSystemapiApi.Add("Id", this.OrderModel.ControlId.ToString());
            mSystemapiApi.Add("Action", "Host_DoRenew");

            // Sign is computed from the parameters already in the collection, so it must be added
            // last, after Id and Action.
            mSystemapiApi.Add("Sign", Web.Lib.Fast.GetSign(mSystemapiApi));
            string jsondata = Helper.GetHTML(SystemAPIUrl + "/SystemAPI/Controls.ashx", mSystemapiApi, Method.GET, Encoding.UTF8);

            ReturnModel mret = new ReturnModel();
            // A reply that is not a ReturnModel JSON object ends the renewal and logs the raw text
            // before any linked record is renewed.
            try
            {
                mret = JsonConvert.DeserializeObject<ReturnModel>(jsondata);
            }
            catch
            {
                mret.ReturnState = false;
                mret.BackInfo = "解析数据出现错误";
                Helper.WriteTxtLog(jsondata);
                return mret;
            }

            BLL.MySQLUser bmyusr = new BLL.MySQLUser();
            // Linked records are found by FreeClassType equal to ClassType.VM's integer value and
            // FreeControlId equal to this order's control id.
            Model.MySQLUser mmymdel = bmyusr.GetModel("FreeClassType=" + ClassType.VM.GetHashCode() + " AND FreeControlId=" + this.OrderModel.ControlId);
            if (mmymdel != null)
            {

                mSystemapiApi = new NameValueCollection();
                mSystemapiApi.Add("Id", this.OrderModel.ControlId.ToString());
                mSystemapiApi.Add("Action", "VPath_DoRenew");
                mSystemapiApi.Add("Sign", Web.Lib.Fast.GetSign(mSystemapiApi));
                Helper.GetHTML(SystemAPIUrl + "/SystemAPI/Controls.ashx", mSystemapiApi, Method.GET, Encoding.UTF8);
            }
            BLL.SQLUser bsqusr = new BLL.SQLUser();
            Model.SQLUser msqlmod = bsqusr.GetModel("FreeClassType=" + ClassType.VM.GetHashCode() + " AND FreeControlId=" + this.OrderModel.ControlId);
            if (msqlmod != null)
            {

                mSystemapiApi = new NameValueCollection();
                mSystemapiApi.Add("Id", this.OrderModel.ControlId.ToString());
                mSystemapiApi.Add("Action", "VPath_DoRenew");
                mSystemapiApi.Add("Sign", Web.Lib.Fast.GetSign(mSystemapiApi));
                Helper.GetHTML(SystemAPIUrl + "/SystemAPI/Controls.ashx", mSystemapiApi, Method.GET, Encoding.UTF8);
            }
            BLL.MailUser bml = new BLL.MailUser();
            Model.MailUser mmail_mod = bml.GetModel("FreeClassType=" + ClassType.VM.GetHashCode() + " AND FreeControlId=" + this.OrderModel.ControlId);
            if (mmail_mod != null)
            {
                // The new end date is built from the renewal record whose SN equals ReNewSN: its
                // BuyTime and DateType are applied to the order's current EndDate through
                // GetBuyEndDate, and the result is sent as yyyy/MM/dd.
                BLL.OrderRenew mblrenew = new BLL.OrderRenew();
                Model.OrderRenew mmrnew = mblrenew.GetModel("SN='" + EscapeSql(this.ReNewSN) + "' ");
                DateTime newbuyend = GetBuyEndDate(this.OrderModel.EndDate, this.OrderModel.ClassType, mmrnew.BuyTime, mmrnew.DateType);
                mSystemapiApi = new NameValueCollection();
                mSystemapiApi.Add("Id", this.OrderModel.ControlId.ToString());
                mSystemapiApi.Add("Action", "Route_DoRenew");
                mSystemapiApi.Add("BuyEndDate", newbuyend.ToString("yyyy/MM/dd"));
                mSystemapiApi.Add("Sign", Web.Lib.Fast.GetSign(mSystemapiApi));
                Helper.GetHTML(SystemAPIUrl + "/SystemAPI/Controls.ashx", mSystemapiApi, Method.GET, Encoding.UTF8);
            }
            return mret;

        }

        #endregion

        /// <summary>
        /// Converts any value to text and doubles each single quote for use inside the quoted
        /// literals of the filters above, e.g. ab'c becomes ab''c; a null value becomes an empty
        /// string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
