/*
 * Copies data from the Access file 5.7.mdb, which sits beside the page, into the current tables
 * through the BLL and Model classes when the page receives a POST request. Page_Load opens the
 * shared OleDb helper and imports data in this order: agent classes, members, money records, then
 * servers, domains and server homes. Each Import method reads old rows, maps their columns onto a
 * new Model, calls Add, and passes the returned id on to the imports that depend on it. Nested
 * imports take two ids: the new parent id goes into the records they write, and the old one goes
 * into their query. ImportOrder finds the owner of each service by user name, so members have to
 * exist before any service is imported.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Tools
{
    /// <summary>
    /// A page whose whole job runs in Page_Load. It writes a message to the response and has no
    /// postback handling.
    /// </summary>
    public class _5__7to5__8 : System.Web.UI.Page
    {
        /// <summary>
        /// The OleDb helper for the old database. Page_Load assigns it before any Import method
        /// runs, and every method that queries the old data relies on it being set.
        /// </summary>
        protected DBUtility.DbHelperOleDb ddho;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Copies the application pools of one old server and stores them under the new server id.
        /// ImportHostUser later finds these pools by AppName and the new ServerId, so this must run
        /// first for each server.
        /// </summary>
        protected void ImportAppPoolUser(int ServerId, int OldServerId)
        {
            BLL.AppPoolUser NewApp = new BLL.AppPoolUser();

            // OldServerId is an int, so concatenating it into the query always produces a plain
            // numeric literal.
            DataRowCollection dr = ddho.Query("select * from [AppPoolUser] where [ServerId] = " + OldServerId).Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                Model.AppPoolUser NewModel = new Model.AppPoolUser();
                NewModel.AppName = row["AppName"].ToString();
                // The direct casts unbox the cell values, so each column must hold exactly that
                // type; a null cell or a different numeric type throws InvalidCastException.
                NewModel.AppPoolQueueLength = (int)row["AppPoolQueueLength"];
                NewModel.CPUAction = (int)row["CPUAction"];
                NewModel.CPULimit = (int)row["CPULimit"];
                NewModel.CPUResetInterval = (int)row["CPUResetInterval"];
                // enable32BitAppOnWin64 and DotNetEdition are not read from the old row; every
                // imported pool gets these fixed values.
                NewModel.enable32BitAppOnWin64 = true;
                NewModel.PeriodicRestartMemory = (int)row["PeriodicRestartMemory"];
                NewModel.PeriodicRestartPrivateMemory = (int)row["PeriodicRestartPrivateMemory"];
                NewModel.PeriodicRestartRequests = (int)row["PeriodicRestartRequests"];
                // Removes the whitespace character given in the literal from the stored schedule
                // text.
                NewModel.PeriodicRestartSchedule = row["PeriodicRestartSchedule"].ToString().Replace("	", "");
                NewModel.PingingEnabled = (bool)row["PingingEnabled"];
                NewModel.PingInterval = (int)row["PingInterval"];
                NewModel.RapidFailProtection = (bool)row["RapidFailProtection"];
                NewModel.RapidFailProtectionInterval = (int)row["RapidFailProtectionInterval"];
                NewModel.RapidFailProtectionMaxCrashes = (int)row["RapidFailProtectionMaxCrashes"];
                NewModel.ServerId = ServerId;
                NewModel.ShutdownTimeLimit = (int)row["ShutdownTimeLimit"];
                NewModel.StartupTimeLimit = (int)row["StartupTimeLimit"];
                NewModel.DotNetEdition = 2;
                NewApp.Add(NewModel);

            }
        }

        /// <summary>
        /// Copies the virtual paths of one old host and attaches them to the newly created host.
        /// ImportHostUser calls it with the id returned by Host.Add and the old row id.
        /// </summary>
        protected void ImportVPath(int NewHostId, int OldHostId)
        {
            BLL.VPath vp = new BLL.VPath();
            DataRowCollection dr = ddho.Query("SELECT * FROM [VPath] WHERE [HostUserId] = " + OldHostId).Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                Model.VPath Vp = new Model.VPath();
                // Removes the whitespace character given in the literal from the bound domain
                // text.
                Vp.BindDomain = row["BindDomain"].ToString().Replace("	", "");
                Vp.BindPath = row["BindPath"].ToString();
                Vp.HostUserId = NewHostId;
                // IISVer is not taken from the old data; it is always written as "0.0".
                Vp.IISVer = "0.0";
                Vp.PathName = row["PathName"].ToString();
                vp.Add(Vp);
            }
        }

        /// <summary>
        /// Creates one order record for an imported service. ControlId is the new id of that
        /// service record, ServerId is stored as PlaceId, and ct records which kind of service it
        /// is. Every Import method that creates a sellable record calls this once per row, right
        /// after its Add.
        /// </summary>
        protected void ImportOrder(int ControlId, string UserName,DateTime BuyDate, DateTime EndDate, string OrderName, int ServerId, string SN, CommonLib.Enums.ClassType ct)
        {
            BLL.Order Order = new BLL.Order();
            Model.Order NewOrder = new Model.Order();

            BLL.Member Member = new BLL.Member();
            // Finds the owner by user name among members already imported by Page_Load. Quotes are
            // doubled so names containing an apostrophe still form a valid SQL literal. A null
            // UserName is searched as an empty name.
            Model.Member User = Member.GetModel("[UserName] = '" + (UserName ?? "").Replace("'", "''") + "'");
            if (User == null)
            {
                // If no member has that name, the order is still created, with both user ids set
                // to 0.
                NewOrder.UserId = 0;
                NewOrder.AgentUserId = 0;
            }
            else
            {
                NewOrder.UserId = User.id;
                NewOrder.AgentUserId = User.AgentUserId;
            }
            NewOrder.BuyDate = BuyDate;
            NewOrder.CanUpdate = false;
            // On an enum, GetHashCode returns the underlying integer value, so ClassType stores
            // the numeric enum value. The other GetHashCode calls in this file work the same way.
            NewOrder.ClassType = ct.GetHashCode();
            NewOrder.ControlId = ControlId;
            NewOrder.DiyPar = "";
            NewOrder.EndDate = EndDate;
            NewOrder.IsDate = true;
            NewOrder.OrderName = OrderName;
            NewOrder.PlaceId = ServerId;
            // The order is not linked to any product (ProductId 0) and cannot be updated
            // (CanUpdate false).
            NewOrder.ProductId = 0;
            NewOrder.SN = SN;
            Order.Add(NewOrder);

        }

        /// <summary>
        /// Copies the hosting accounts of one old server. For each account it adds the host, then
        /// its virtual paths, then its order. It needs the pools from ImportAppPoolUser and the
        /// members from Page_Load to resolve its links.
        /// </summary>
        protected void ImportHostUser(int ServerId, int OldServerId)
        {
            BLL.HostUser Host = new BLL.HostUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM HostUser WHERE ServerId = " + OldServerId).Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                // Keeps the old row id so ImportVPath can query that host's virtual paths after
                // the new id is known.
                int oid = (int)row["id"];
                Model.HostUser NewHost = new Model.HostUser();

                BLL.AppPoolUser app = new BLL.AppPoolUser();
                // Links the host to the pool that was just imported under the same name on the new
                // server. If no pool matches, AppPoolId is set to 0.
                Model.AppPoolUser nhost = app.GetModel("[AppName] = '" + row["AppPool"].ToString().Replace("'", "''") + "' AND [ServerId] = " + ServerId);
                if (nhost == null)
                {
                    NewHost.AppPoolId = 0;
                }
                else
                {
                    NewHost.AppPoolId = nhost.id;
                }

                NewHost.BandWidth = (int)row["BandWidth"];           

                string[] strarr = row["BindDomain"].ToString().Split('|');
                string bindip = "";

                string bindurl = "";
                int nport = 0;

                foreach (string str in strarr)
                {
                    string[] iparr = str.Split(':');
                    if (iparr.Length < 3)
                    {
                        continue;
                    }
                    bindip = iparr[0];
                    // A port that GetInt32 cannot convert falls back to the supplied 0.
                    nport = CommonLib.ToObj.GetInt32(iparr[1], 0);
                    

                    bindurl += iparr[2] + ",";
                }

                // Removes the comma left after the last appended domain.
                bindurl = bindurl.Trim(',');
                NewHost.BindIp = bindip;
                NewHost.Domains = bindurl;
                NewHost.Port = nport;

                NewHost.defaultDOC = "";
                NewHost.DefaultExIds = "";
                NewHost.Diy = false;
                NewHost.Domains = bindurl;
                NewHost.DotNetEdition = "4.0";
                NewHost.Flow = CommonLib.ToObj.GetInt32(row["Flow"].ToString(), 0);
                NewHost.FreeSQLType = true;
                // FTP passwords are not carried over. Each host gets the same fixed default
                // password, encrypted with EncryptDES.
                NewHost.FtpPass = CommonLib.Helper.EncryptDES("123456");
                NewHost.FtpUser = row["FtpUser"].ToString();
                NewHost.HostName = row["HostName"].ToString();
                NewHost.HttpErrors = row["HttpErrors"].ToString();
                NewHost.IIS = (int)row["IIS"];
                NewHost.IISVer = "0.0";
                // Removes the literal's whitespace character, then replaces each carriage return
                // with '|' so the ISAPI entries are stored on one line.
                NewHost.ISAPI = row["ISAPI"].ToString().Replace("	", "").Replace("\r", "|");
                NewHost.MailId = 0;
                // Carriage returns in the MIME text become "\r\n" line breaks.
                NewHost.MIME = row["MIME"].ToString().Replace("	", "").Replace("\r","\r\n");
                NewHost.MySQLId = 0;

                // Strips the opening tag, including its leading whitespace, and the closing
                // scriptmaps tag, so only the inner content is stored.
                NewHost.Scriptmaps = row["Scriptmaps"].ToString().Replace("		<scriptmaps>", "").Replace("</scriptmaps>", "");
                NewHost.ServerId = ServerId;
                NewHost.Space = (int)row["Space"];
                NewHost.SQLId = 0;
                NewHost.UserPath = row["UserPath"].ToString();
                NewHost.vPath = (int)row["vPath"];
                // Add returns the new host id. The virtual paths and the order are then keyed to
                // this id, so those calls must come after the Add.
                int nhid = Host.Add(NewHost);
                ImportVPath(nhid, oid);
                ImportOrder(nhid, row["UserName"].ToString(), (DateTime)row["BuyDate"], (DateTime)row["EndDate"], row["OrderName"].ToString(), ServerId, row["SN"].ToString(), CommonLib.Enums.ClassType.Host);
            }

        }

        /// <summary>
        /// Copies the MySQL databases of one old server and creates an order for each. It must run
        /// after ImportHostUser because it looks up hosts that were already imported.
        /// </summary>
        protected void ImportMySQL(int ServerId, int OldServerId)
        {
            BLL.MySQLUser mysql = new BLL.MySQLUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM [MySQL] WHERE [ServerId] = " + OldServerId).Tables[0].Rows;

            foreach(DataRow row in dr)
            {
                // A DBName with more than two '|' parts is treated as tied to a host, and its
                // second part is the old host name. For example, "x|site1|y" looks up the old host
                // "site1".
                string[] strarr = row["DBName"].ToString().Split('|');
                Model.MySQLUser NewModel = new Model.MySQLUser();

                if (strarr.Length > 2)
                {
                    string UserName = strarr[1];
                    // Reads the old HostUser row first, because the link to the new host goes
                    // through that row's FtpUser value.
                    DataRowCollection drc = ddho.Query("select * from [HostUser] where [HostName] = '" + UserName.Replace("'", "''") + "'").Tables[0].Rows;
                    if (drc.Count > 0)
                    {
                        BLL.HostUser Host = new BLL.HostUser();
                        // Looks up the imported host whose HostName equals the old FtpUser. When
                        // one is found, FreeClassType and FreeControlId record the link to it.
                        // When none is found, both fields keep their defaults.
                        Model.HostUser HostModel = Host.GetModel(" [HostName] = '" + drc[0]["FtpUser"].ToString().Replace("'", "''") + "'");
                        if (HostModel != null) {
                            NewModel.FreeClassType = CommonLib.Enums.ClassType.MySQL.GetHashCode();
                            NewModel.FreeControlId = HostModel.id;
                        }
                    }
                }

                NewModel.db_MaxSize = (int)row["db_MaxSize"];
                NewModel.DBName = row["DBName"].ToString();
                NewModel.LoginName = row["LoginName"].ToString();
                // The database password is reset to the same fixed default, encrypted with
                // EncryptDES.
                NewModel.LoginPass = CommonLib.Helper.EncryptDES("123456");
                NewModel.ServerId = ServerId;

                int oid = mysql.Add(NewModel);
                // The order takes its name from the old "item" column and its dates from BuyDate
                // and EndDate, which must be non-null DateTime cells.
                ImportOrder(oid, row["UserName"].ToString(), (DateTime)row["BuyDate"], (DateTime)row["EndDate"], row["item"].ToString(), ServerId, row["SN"].ToString(), CommonLib.Enums.ClassType.MySQL);
            }
        }

        /// <summary>
        /// Copies the SQL Server databases of one old server. The host-linking rule is the same as
        /// in ImportMySQL, and this must also run after ImportHostUser.
        /// </summary>
        protected void ImportSQL(int ServerId, int OldServerId)
        {
            BLL.SQLUser sql = new BLL.SQLUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM [SQL] WHERE [ServerId] = " + OldServerId).Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                string[] strarr = row["DBName"].ToString().Split('|');
                Model.SQLUser NewModel = new Model.SQLUser();

                if (strarr.Length > 2)
                {
                    string UserName = strarr[1];
                    DataRowCollection drc = ddho.Query("select * from [HostUser] where [HostName] = '" + UserName.Replace("'", "''") + "'").Tables[0].Rows;
                    if (drc.Count > 0)
                    {
                        BLL.HostUser Host = new BLL.HostUser();
                        Model.HostUser HostModel = Host.GetModel(" [HostName] = '" + drc[0]["FtpUser"].ToString().Replace("'", "''") + "'");
                        if (HostModel != null)
                        {
                            NewModel.FreeClassType = CommonLib.Enums.ClassType.SQL.GetHashCode();
                            NewModel.FreeControlId = HostModel.id;
                        }
                    }
                }

                // The size columns are converted from their text form with 0 as the fallback, so
                // empty or non-numeric sizes become 0 instead of throwing.
                NewModel.lg_MaxSize = CommonLib.ToObj.GetInt32(row["lg_MaxSize"].ToString(), 0);
                NewModel.db_MaxSize = CommonLib.ToObj.GetInt32(row["db_MaxSize"].ToString(), 0);
                NewModel.DBName = row["DBName"].ToString();
                NewModel.LoginName = row["LoginName"].ToString();
                NewModel.LoginPass = CommonLib.Helper.EncryptDES("123456");
                NewModel.ServerId = ServerId;

                int oid = sql.Add(NewModel);
                ImportOrder(oid, row["UserName"].ToString(), (DateTime)row["BuyDate"], (DateTime)row["EndDate"], row["item"].ToString(), ServerId, row["SN"].ToString(), CommonLib.Enums.ClassType.SQL);
            }
        }

        /// <summary>
        /// Copies the mail domains of one old server and gives each the fixed default password and
        /// an order.
        /// </summary>
        protected void ImportMail(int ServerId, int OldServerId)
        {
            BLL.MailUser ml = new BLL.MailUser();

            DataRowCollection dr = ddho.Query("SELECT * FROM [Mail] WHERE [ServerId] = " + OldServerId).Tables[0].Rows;

            foreach(DataRow row in dr)
            {
                Model.MailUser NewModel = new Model.MailUser();
                NewModel.Domain = row["Domain"].ToString();
                NewModel.Num = CommonLib.ToObj.GetInt32(row["Num"].ToString(), 0);
                NewModel.PassWord = CommonLib.Helper.EncryptDES("123456");
                NewModel.ServerId = ServerId;
                NewModel.Size = CommonLib.ToObj.GetInt32(row["Size"].ToString(), 0);

                int oid = ml.Add(NewModel);
                // The order's purchase date comes from RegTime, with the current time as the
                // fallback if it can't be parsed. EndDate is unboxed directly and must be a
                // DateTime.
                ImportOrder(oid, row["UserName"].ToString(), CommonLib.ToObj.GetDateTime(row["RegTime"].ToString(), DateTime.Now), (DateTime)row["EndDate"], row["Item"].ToString(), ServerId, row["SN"].ToString(), CommonLib.Enums.ClassType.Mail);
            }
        }

        /// <summary>
        /// Copies every old server and then, for each one, its pools, hosts, MySQL databases, SQL
        /// databases and mail domains. Pools must come before hosts, and hosts before the
        /// databases, because later steps look up records created by earlier ones.
        /// </summary>
        protected void ImportServers()
        {

            BLL.Servers plase = new BLL.Servers();

            DataRowCollection dr = ddho.Query("SELECT * FROM [Servers]").Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                Model.Servers NewServer = new Model.Servers();
                NewServer.BindIp = row["BindIp"].ToString();
                NewServer.DomainBindCheckBeian = true;
                NewServer.ServerIp = row["ServerIP"].ToString();
                NewServer.ServerName = row["ServerName"].ToString();
                NewServer.ServerPass = row["ServerPass"].ToString();
                NewServer.ServerPort = (int)row["ServerPort"];
                NewServer.ServerState = (bool)row["ServerState"];
                // oid is the new server id passed to the child imports as the target. soid is the
                // old id used to query the children.
                int oid =  plase.Add(NewServer);
                int soid = (int)row["id"];
                ImportAppPoolUser(oid, soid);
                ImportHostUser(oid, soid);
                ImportMySQL(oid, soid);
                ImportSQL(oid, soid);
                ImportMail(oid, soid);
            }
        }

        /// <summary>
        /// Copies all domain registrations along with their contact fields, registrar type, state
        /// and password, and adds an order for each.
        /// </summary>
        protected void ImportDomain()
        {
            BLL.DomainUser Domain = new BLL.DomainUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM [Domain]").Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                Model.DomainUser Model = new Model.DomainUser();
                Model.AddDate = (DateTime)row["AddDate"];
                Model.aemail = row["aemail"].ToString();
                Model.afaxa = row["afaxa"].ToString();
                Model.afaxc = row["afaxc"].ToString();
                Model.afaxe = row["afaxe"].ToString();
                Model.afaxn = row["afaxn"].ToString();
                Model.aname1 = row["aname1"].ToString();
                Model.aname2 = row["aname2"].ToString();
                Model.APIBackStr = row["APIBackStr"].ToString();


                // Maps the text in the old APIReslut column to a Pro_APIType member. Any value not
                // listed leaves Pro_APIType.none.
                CommonLib.API.Pro_APIType apit = CommonLib.API.Pro_APIType.none;
                string strT = row["APIReslut"].ToString();
                switch(strT)
                {
                    case "office":
                        apit = CommonLib.API.Pro_APIType.Com;
                        break;
                    case "green":
                        apit = CommonLib.API.Pro_APIType.Cn;
                        break;
                    case "godaddy":
                        apit = CommonLib.API.Pro_APIType.GoDaddy;
                        break;
                    case "aliyun":
                        apit = CommonLib.API.Pro_APIType.Aliyun;
                        break;
                    case "dnspod":
                        apit = CommonLib.API.Pro_APIType.DnsPod;
                        break;
                    case "moeyo":
                        apit = CommonLib.API.Pro_APIType.Moe;
                        break;
                    case "cnnic":
                        apit = CommonLib.API.Pro_APIType.CnnicCn;
                        break;
                    case "dnsla":
                        apit = CommonLib.API.Pro_APIType.DnsLa;
                        break;
                    case "cndns":
                        apit = CommonLib.API.Pro_APIType.EDNS;
                        break;
                    case "dnspai":
                        apit = CommonLib.API.Pro_APIType.Dnspai;
                        break;
                    case "huiming":
                        apit = CommonLib.API.Pro_APIType.LtdNameApi;
                        break;
                }
                Model.APIType = apit.GetHashCode();
                Model.atela = row["atela"].ToString();
                Model.atelc = row["atelc"].ToString();
                Model.atele = row["atele"].ToString();
                Model.ateln = row["ateln"].ToString();
                // BuyTime is not read from the old data; it is always set to 1.
                Model.BuyTime = 1;
                Model.certcode = row["certcode"].ToString();
                Model.certtype = row["certtype"].ToString();
                // A CTCode that is 0 or can't be converted becomes "CN"; any other number is
                // stored as its digits. For example, 0 gives "CN" and 86 gives "86".
                int CTCode = CommonLib.ToObj.GetInt32(row["CTCode"].ToString(), 0);
                Model.CTCode = (CTCode == 0) ? "CN" : CTCode.ToString();
                Model.dns1 = row["dns1"].ToString();
                Model.dns2 = row["dns2"].ToString();
                // The old domain text is split by GetDomainAndRoot. Element 0 is stored as Domain
                // and element 1 as DomainRoot.
                string[] doro = Web.API.Domain.DomainHelper.GetDomainAndRoot(row["Domain"].ToString());
                Model.Domain = doro[0];
                Model.DomainENC = row["DomainENC"].ToString();
                // An encoding of exactly "UTF-8" gives DomainType 1; any other value, including
                // empty, gives 2.
                Model.DomainType = (Model.DomainENC == "UTF-8") ? 1 : 2;
                Model.DomainRoot = doro[1];

                Model.entitytype = row["entitytype"].ToString();
                Model.location = row["location"].ToString();
                Model.ManageUrl = row["ManageUrl"].ToString();
                // Unlike the service imports, domains keep their old password, which is encrypted
                // here.
                Model.PassWord = CommonLib.Helper.EncryptDES(row["ppaassss"].ToString());
                Model.RegDate = CommonLib.ToObj.GetDateTime(row["RegDate"].ToString(), DateTime.Now);
                Model.rname1 = row["rname1"].ToString();
                Model.rname2 = row["rname2"].ToString();


                // State defaults to paid. For the "正常订单" value, a Remittance of "2" gives outtime
                // and any other Remittance keeps paid. "续费申请" gives applyUpdate. Every other
                // OKState value stays paid.
                CommonLib.Enums.OrderState os = CommonLib.Enums.OrderState.paid;
                string sta = row["OKState"].ToString();
                switch(sta)
                {
                    case "正常订单":
                        if(row["Remittance"].ToString() == "1")
                        {
                            os = CommonLib.Enums.OrderState.paid;
                        }
                        else if (row["Remittance"].ToString() == "2")
                        {
                            os = CommonLib.Enums.OrderState.outtime;
                        }
                        break;
                    case "续费申请":
                        os = CommonLib.Enums.OrderState.applyUpdate;
                        break;
                }
                Model.State = os.GetHashCode();
                Model.trade = row["trade"].ToString();
                Model.uaddr1 = row["uaddr1"].ToString();
                Model.uaddr2 = row["uaddr2"].ToString();
                Model.uemail = row["uemail"].ToString();
                Model.ufaxa = row["ufaxa"].ToString();
                Model.ufaxc = row["ufaxc"].ToString();
                Model.ufaxe = row["ufaxe"].ToString();
                Model.ufaxn = row["ufaxn"].ToString();
                Model.uincode = row["uincode"].ToString();
                Model.uname1 = row["uname1"].ToString();
                Model.uname2 = row["uname2"].ToString();
                Model.uname3 = row["uname3"].ToString();
                Model.uname4 = row["uname4"].ToString();
                Model.ust = row["ust"].ToString();
                Model.utela = row["utela"].ToString();
                Model.utelc = row["utelc"].ToString();
                Model.utele = row["utele"].ToString();
                Model.uteln = row["uteln"].ToString();
                // The zip code is cut to its first 6 characters.
                Model.uzip = GetLengthStr(row["uzip"].ToString(), 6);

                int oid = Domain.Add(Model);
                // The order uses AddDate as its purchase date and the undivided old domain text as
                // its name. PlaceId is 0 because domains don't belong to a server.
                ImportOrder(oid, row["UserName"].ToString(), Model.AddDate, CommonLib.ToObj.GetDateTime(row["EndDate"].ToString(), DateTime.Now), row["Domain"].ToString(), 0, row["SN"].ToString(), CommonLib.Enums.ClassType.Domain);
            }
        }

        /// <summary>
        /// Copies the old IDCUser rows of type 'rent' for one server home. Each becomes a
        /// rented-server record with an order under the new home id.
        /// </summary>
        protected void ImportRentUser(int HomeId, int OldHomeId)
        {
            BLL.IDC_RentUser Rent = new BLL.IDC_RentUser();
            // IDCUser holds all three kinds of IDC service, and the idctype filter picks one kind.
            // ImportTTSUser and ImportVPSUser query the same table with their own type values.
            DataRowCollection dr = ddho.Query("SELECT * FROM [IDCUser] WHERE [idctype] = 'rent' AND [serverid] = " + OldHomeId).Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                Model.IDC_RentUser Model = new Model.IDC_RentUser();
                Model.Box = row["Box"].ToString();
                Model.BW = CommonLib.ToObj.GetInt32(row["BW"].ToString(), 0);
                Model.CPT = row["CPT"].ToString();
                Model.CPU = row["CPU"].ToString();
                Model.DDR = row["DDR"].ToString();
                Model.Flow = 0;
                Model.Ips = row["Ips"].ToString();
                Model.Memo = row["Memo"].ToString();
                Model.OKDate = (DateTime)row["OKDate"];
                Model.PTR = row["PTR"].ToString();
                Model.SATA = row["SATA"].ToString();
                Model.ServerHome = HomeId;
                // Maps the three OKState values to RentSate members. Any other value leaves State
                // at the model's default.
                switch (row["OKState"].ToString())
                {
                    case "正常订单":
                        Model.State = CommonLib.Enums.RentSate.默认.GetHashCode();
                        break;
                    case "续费申请":
                        Model.State = CommonLib.Enums.RentSate.续费.GetHashCode();
                        break;
                    case "升级申请":
                        Model.State = CommonLib.Enums.RentSate.升级.GetHashCode();
                        break;
                }

                int oid = Rent.Add(Model);
                ImportOrder(oid, row["UserName"].ToString(), CommonLib.ToObj.GetDateTime(row["AddDate"].ToString(), DateTime.Now), (DateTime)row["EndDate"], row["Item"].ToString(), HomeId, row["SN"].ToString(), CommonLib.Enums.ClassType.Rent);
            }
        }

        /// <summary>
        /// Copies the IDCUser rows of type 'tts' for one server home. It follows the same steps and
        /// state mapping as ImportRentUser but sets fewer hardware fields.
        /// </summary>
        protected void ImportTTSUser(int HomeId, int OldHomeId) {
            BLL.IDC_TTSUser TTS = new BLL.IDC_TTSUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM [IDCUser] WHERE [idctype] = 'tts' AND [serverid] = " + OldHomeId).Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                Model.IDC_TTSUser Model = new Model.IDC_TTSUser();
                Model.Box = row["Box"].ToString();
                Model.BW = CommonLib.ToObj.GetInt32(row["BW"].ToString(), 0);
                Model.Flow = 0;
                Model.Ips = row["Ips"].ToString();
                Model.Memo = row["Memo"].ToString();
                Model.OKDate = (DateTime)row["OKDate"];
                Model.ServerHome = HomeId;
                switch (row["OKState"].ToString())
                {
                    case "正常订单":
                        Model.State = CommonLib.Enums.RentSate.默认.GetHashCode();
                        break;
                    case "续费申请":
                        Model.State = CommonLib.Enums.RentSate.续费.GetHashCode();
                        break;
                    case "升级申请":
                        Model.State = CommonLib.Enums.RentSate.升级.GetHashCode();
                        break;
                }

                int oid = TTS.Add(Model);
                ImportOrder(oid, row["UserName"].ToString(), CommonLib.ToObj.GetDateTime(row["AddDate"].ToString(), DateTime.Now), (DateTime)row["EndDate"], row["Item"].ToString(), HomeId, row["SN"].ToString(), CommonLib.Enums.ClassType.TTS);
            }
        }

        /// <summary>
        /// Copies the IDCUser rows of type 'vpsuser' for one server home. CPU, DDR and SATA are
        /// stored as numbers here, each converted with 0 as the fallback.
        /// </summary>
        protected void ImportVPSUser(int HomeId, int OldHomeId)
        {
            BLL.IDC_VPSUser VPS = new BLL.IDC_VPSUser();
            DataRowCollection dr = ddho.Query("SELECT * FROM [IDCUser] WHERE [idctype] = 'vpsuser' AND [serverid] = " + OldHomeId).Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                Model.IDC_VPSUser Model = new Model.IDC_VPSUser();
                Model.BW = CommonLib.ToObj.GetInt32(row["BW"].ToString(), 0);
                Model.CPUNum = CommonLib.ToObj.GetInt32(row["CPU"].ToString(), 0);
                Model.DDR = CommonLib.ToObj.GetInt32(row["DDR"].ToString(), 0);


                Model.Flow = 0;
                Model.Ips = row["Ips"].ToString();
                Model.Memo = row["Memo"].ToString();
                Model.OKDate = (DateTime)row["OKDate"];
                Model.SATA = CommonLib.ToObj.GetInt32(row["SATA"].ToString(), 0);
                Model.ServerHome = HomeId;
                switch (row["OKState"].ToString())
                {
                    case "正常订单":
                        Model.State = CommonLib.Enums.RentSate.默认.GetHashCode();
                        break;
                    case "续费申请":
                        Model.State = CommonLib.Enums.RentSate.续费.GetHashCode();
                        break;
                    case "升级申请":
                        Model.State = CommonLib.Enums.RentSate.升级.GetHashCode();
                        break;
                }
                Model.system = row["system"].ToString();

                int oid = VPS.Add(Model);
                ImportOrder(oid, row["UserName"].ToString(), CommonLib.ToObj.GetDateTime(row["AddDate"].ToString(), DateTime.Now), (DateTime)row["EndDate"], row["Item"].ToString(), HomeId, row["SN"].ToString(), CommonLib.Enums.ClassType.VPS);
            }
        }

        /// <summary>
        /// Copies every old server home and then the rented, TTS and VPS services that belong to
        /// it, using the new home id for the records written.
        /// </summary>
        protected void ImportServerHome()
        {
            BLL.IDC_ServerHome Home = new BLL.IDC_ServerHome();

            DataRowCollection dr = ddho.Query("SELECT * FROM [IDCServer]").Tables[0].Rows ;

            foreach(DataRow row in dr)
            {
                Model.IDC_ServerHome Model = new Model.IDC_ServerHome();
                Model.Memo = row["Memo"].ToString();
                Model.HomeInfo = row["HomeInfo"].ToString();
                Model.HomeName = row["HomeName"].ToString();
                Model.NetType = row["NetType"].ToString();
                Model.Orders = 0;

                // Stores the new id on the model so the three child imports can use it.
                Model.id = Home.Add(Model);
                ImportRentUser(Model.id, (int)row["id"]);
                ImportTTSUser(Model.id, (int)row["id"]);
                // The VPS query is keyed by the row's OldId column, while the rent and TTS queries
                // use id.
                ImportVPSUser(Model.id, (int)row["OldId"]);
            }
        }

        /// <summary>
        /// Returns str cut to at most chklen characters. For example, "abcdefgh" with 6 gives
        /// "abcdef", and a string of 6 or fewer characters comes back unchanged. str must not be
        /// null.
        /// </summary>
        protected string GetLengthStr(string str, int chklen)
        {
            if(str.Length <= chklen) {
                return str;
            }else{
                return str.Substring(0, chklen);
            }
        }

        /// <summary>
        /// Runs the whole migration in one request. Each step's lookups depend on the rows added by
        /// earlier steps, so the order of steps matters.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // For anything other than a POST, this writes a notice and ends the response.
            // Response.End stops the request, so none of the imports below run.
            if (Request.HttpMethod.ToLower() != "post")
            {
                Response.Write("操作行为不合法");
                Response.Write("<br/><br/><br/><br/><br/><br/>");
                Response.Write("<div align=\"center\">本程序适用于：“XX5.7” 专用升级5.9程序，此界面用于将‘XX5.7’数据导入到‘XX5.9’数据库中</div>");
                Response.End();
            }



            BLL.Member Mber = new BLL.Member();



            // Opens the Access file stored next to the page, passing the Jet database password in
            // the connection string.
            ddho = new DBUtility.DbHelperOleDb(Server.MapPath("5.7.mdb") + ";Jet OLEDB:Database Password=" + "YOUR_DB_PASSWORD");

            // First-level agent rows from the old User table become top-level agent classes: Depth
            // 0, ParentId 0 and ParentStr "0".
            DataRowCollection dr = ddho.Query("SELECT * FROM [User] WHERE [class] = '一级代理'").Tables[0].Rows;

            BLL.AllClass Cla = new BLL.AllClass();
            Model.AllClass Class;
            foreach (DataRow row in dr)
            {
                Class = new Model.AllClass();
                Class.AgentUserId = 1;
                Class.Child = 0;
                Class.ClassName = row["job"].ToString();
                Class.ClassType = CommonLib.Enums.ClassType.Agent.GetHashCode();
                Class.Depth = 0;
                Class.Info = "";
                Class.LinkUrl = "";
                Class.ParentId = 0;
                Class.ParentStr = "0";
                Class.Target = 0;
                // The new id is only known after Add, so a second Update points RootId, Orders and
                // ChildStr at the class itself. For example, id 7 gives RootId 7, Orders 7 and
                // ChildStr "7".
                int Id = Cla.Add(Class);
                Class.RootId = Id;
                Class.Orders = Id;
                Class.ChildStr = Id.ToString();
                Class.id = Id;
                Cla.Update(Class);

            }

            // Imports every user except ordinary members, the admin class and first-level agents,
            // sorted by [order]. These members must exist before ordinary members so that ordinary
            // members can find their agent by user name.
            dr = ddho.Query("SELECT * FROM [User] WHERE [class] <> '我是会员' AND [class] <> '我是网管'AND [class] <> '一级代理' ORDER BY [order]").Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                Model.Member Member = new Model.Member();
                Member.PassWord = row["ppaassss"].ToString();
                Member.Activation = (bool)row["WorkState"];
                Member.Address = row["uaddr2"].ToString();
                Member.AddTime = (DateTime)row["RegDate"];
                // Member id 1 is used as the default agent for these members and for money
                // records.
                Member.AgentUserId = 1;
                Member.CTCode = "CN";
                Member.Email = row["uemail"].ToString();
                Member.Enabled = row["OKState"].ToString() == "正常" ? true : false;
                Member.IsCompany = string.IsNullOrEmpty(row["Products"].ToString()) ? false : true;
                // Mobile, Tel and RegIp are cut to 15, 20 and 15 characters. The zip code is cut
                // to 6.
                Member.Mobile = GetLengthStr(row["uteln"].ToString(), 15);  
                Member.Tel = GetLengthStr(row["utele"].ToString(), 20);  
                Member.RegIp = GetLengthStr(row["RegIp"].ToString(), 15); 
                Member.UserGrade = 0;
                string cla = row["class"].ToString();
                // Resolves the member's grade in three steps: the class value finds an AgentLevel
                // row, that row's job names an agent class, and the id of the imported class with
                // that name becomes UserGrade, with IsAgent set to true. If any step finds
                // nothing, UserGrade stays 0.
                if (cla != "0") {
                    DataRowCollection drc = ddho.Query("select * from [AgentLevel] where [agentName] = '" + (string.IsNullOrEmpty(cla) ? "0" : cla.Replace("'", "''")) + "'").Tables[0].Rows;
                    if (drc.Count > 0) {
                        string claname = drc[0]["job"].ToString();
                        if (!string.IsNullOrEmpty(claname))
                        {
                            Model.AllClass cli = Cla.GetModel("[ClassName] = '" + claname.Replace("'", "''") + "' AND [ClassType] = " + CommonLib.Enums.ClassType.Agent.GetHashCode());
                            if (cli != null) {
                                Member.UserGrade = cli.id;
                                Member.IsAgent = true;
                            }
                        }
                    }
                }
                // yue is unboxed directly, so the column must hold a decimal value.
                Member.UserMoney = (decimal)row["yue"];
                Member.UserName = row["username"].ToString();
                Member.vCurrency = 0;
                Member.Zip = GetLengthStr(row["uzip"].ToString(), 6);

                Mber.Add(Member);
            }

            // Imports the money records from MoneyIn. It creates the same kind of entry as the
            // MoneyLog step further down.
            dr = ddho.Query("SELECT * FROM [MoneyIn]").Tables[0].Rows;
            foreach (DataRow row in dr)
            {
                BLL.MoneyLog Mlg = new BLL.MoneyLog();
                Model.MoneyLog Model = new Model.MoneyLog();

                Model.AddTime = CommonLib.ToObj.GetDateTime(row["InTime"].ToString(), DateTime.Now);
                Model.AgentUserId = 1;
                Model.Info = row["MoneyYungo"].ToString();
                // A positive yue is logged as a pay-in of that amount; otherwise MoneyZhi is
                // logged as an outgoing price. For example, yue 50 gives PayIn 50, and yue 0 with
                // MoneyZhi 30 gives OutPrice 30.
                Model.LogMoney = (decimal)row["yue"] > 0 ? (decimal)row["yue"] : (decimal)row["MoneyZhi"];
                Model.MoneyType = (decimal)row["yue"] > 0 ? CommonLib.Enums.MoneyType.PayIn.GetHashCode() : CommonLib.Enums.MoneyType.OutPrice.GetHashCode();
                Model.NowMoney = CommonLib.ToObj.GetDecimal(row["MoneyEnd"].ToString(), 0);

                Model.Member ov = new Model.Member();
                // The record is linked to the member with the same user name. If none exists yet,
                // UserId is 0, so money rows for members imported later are left unlinked.
                ov = Mber.GetModel("[UserName] = '" + row["UserName"].ToString().Replace("'", "''") + "'");

                Model.UserId = ov == null ? 0 : ov.id;
                Mlg.Add(Model);

            }

            // Ordinary members are imported after the agents so that their agent user name can be
            // resolved to the new member id.
            dr = ddho.Query("SELECT * FROM [User] WHERE [class] = '我是会员'").Tables[0].Rows;

            foreach (DataRow row in dr)
            {
                Model.Member Member = new Model.Member();
                Member.PassWord = row["ppaassss"].ToString();
                Member.Activation = (bool)row["WorkState"];
                Member.Address = row["uaddr2"].ToString();
                Member.AddTime = (DateTime)row["RegDate"];
                Model.Member Agent = Mber.GetModel("[UserName] = '" + row["agent"].ToString().Replace("'", "''") + "'");
                if (Agent == null)
                {
                    // If the agent name matches no imported member, the member falls back to agent
                    // id 1.
                    Member.AgentUserId = 1;
                }
                else
                {
                    Member.AgentUserId = Agent.id;
                }
                Member.CTCode = "CN";
                Member.Email = row["uemail"].ToString();
                Member.Enabled = row["OKState"].ToString() == "正常" ? true : false;
                Member.IsAgent = false;
                Member.IsCompany = string.IsNullOrEmpty(row["Products"].ToString()) ? false : true;
                Member.Mobile = GetLengthStr(row["uteln"].ToString(), 15);
                Member.Tel = GetLengthStr(row["utele"].ToString(), 20);
                Member.RegIp = GetLengthStr(row["RegIp"].ToString(), 15);
                Member.UserMoney = (decimal)row["yue"];
                Member.UserName = row["username"].ToString();
                Member.vCurrency = 0;
                Member.Zip = GetLengthStr(row["uzip"].ToString(), 6);

                Mber.Add(Member);
            }

            // Imports the MoneyLog table. At this point both agents and ordinary members exist, so
            // user names resolve to ids for these rows.
            dr = ddho.Query("select * from [MoneyLog]").Tables[0].Rows;

            foreach(DataRow row in dr)
            {
                BLL.MoneyLog Mlog = new BLL.MoneyLog();
                Model.MoneyLog Model = new Model.MoneyLog();
                Model.AddTime = CommonLib.ToObj.GetDateTime(row["InTime"].ToString(), DateTime.Now);
                Model.AgentUserId = 1;
                Model.Info = row["MoneyYungo"].ToString();
                Model.LogMoney = (decimal)row["yue"] > 0 ? (decimal)row["yue"] : (decimal)row["MoneyZhi"];
                Model.MoneyType = (decimal)row["yue"] > 0 ? CommonLib.Enums.MoneyType.PayIn.GetHashCode() : CommonLib.Enums.MoneyType.OutPrice.GetHashCode();
                Model.NowMoney = CommonLib.ToObj.GetDecimal(row["MoneyEnd"].ToString(), 0);
                Model.Member ov = new Model.Member();
                ov = Mber.GetModel("[UserName] = '" + row["UserName"].ToString().Replace("'", "''") + "'");
                Model.UserId = ov == null ? 0 : ov.id;
                Mlog.Add(Model);

            }
            // Server and domain imports run after all members exist, because ImportOrder looks up
            // owners by name.
            try
            {
                ImportServers();
                ImportDomain();
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so a failure ends the request without the
                // closing message. No rollback is done here, so rows already added remain.
                throw;

            }

            try
            {
                // Server homes are imported last, and their failures are rethrown in the same way.
                ImportServerHome();
            }
            catch (Exception)
            {
                throw;
                
            }


            // Written only after every import has finished without an exception.
            Response.Write("转换已经结束");
            Response.End();
        }
    }
}
