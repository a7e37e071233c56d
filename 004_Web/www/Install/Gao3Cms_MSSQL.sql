create table [brabenix_APISetting] (
  [AgentUserId] int null,
  [UseType] int null,
  [id] int identity(1,1) primary key,
  [APIType] int null,
  [APIUser] nvarchar(max) null,
  [APIPassWord] nvarchar(max) null,
  [APIEmail] nvarchar(max) null,
  [UseThis] bit null,
  [DefaultAPI] bit null
)
-->
create table [brabenix_Ad] (
  [Orders] int null,
  [id] int identity(1,1) primary key,
  [PicUrl] nvarchar(max) null,
  [Link] nvarchar(max) null,
  [AdInfo] nvarchar(max) null,
  [AgentUserId] int null,
  [AdPlaceId] int null
)
-->
create table [brabenix_AdPlace] (
  [id] int identity(1,1) primary key,
  [PlaceName] nvarchar(max) null,
  [PlaceIndex] int null,
  [TemplateId] int null,
  [PicSizeInfo] nvarchar(max) null,
  [IsPlural] bit null
)
-->
create table [brabenix_AgentUserAPI] (
  [id] int identity(1,1) primary key,
  [AppKey] nvarchar(max) null,
  [IpList] nvarchar(max) null,
  [MemberId] int null
)
-->
create table [brabenix_Agreement] (
  [id] int identity(1,1) primary key,
  [AgreeName] nvarchar(max) null,
  [Contect] nvarchar(max) null,
  [AgentUserId] int null,
  [TitleColor] nvarchar(max) null
)
-->
create table [brabenix_AllClass] (
  [AgentUserId] int null,
  [id] int identity(1,1) primary key,
  [ClassType] int null,
  [ClassName] nvarchar(max) null,
  [Orders] int null,
  [ParentId] int null,
  [ParentStr] nvarchar(max) null,
  [Child] int null,
  [ChildStr] nvarchar(max) null,
  [RootId] int null,
  [Depth] int null,
  [Info] nvarchar(max) null,
  [LinkUrl] nvarchar(max) null,
  [Target] int null
)
-->
create table [brabenix_AppPoolTemp] (
  [enable32BitAppOnWin64] bit null,
  [id] int identity(1,1) primary key,
  [ModelName] nvarchar(max) null,
  [AppPoolQueueLength] int null,
  [CPULimit] int null,
  [CPUResetInterval] int null,
  [CPUAction] int null,
  [PeriodicRestartPrivateMemory] int null,
  [PeriodicRestartMemory] int null,
  [PeriodicRestartRequests] int null,
  [PingingEnabled] bit null,
  [PingInterval] int null,
  [RapidFailProtection] bit null,
  [StartupTimeLimit] int null,
  [ShutdownTimeLimit] int null,
  [PeriodicRestartSchedule] nvarchar(max) null,
  [RapidFailProtectionInterval] int null,
  [RapidFailProtectionMaxCrashes] int null
)
-->
create table [brabenix_AppPoolUser] (
  [enable32BitAppOnWin64] bit null,
  [id] int identity(1,1) primary key,
  [DotNetEdition] int null,
  [AppName] nvarchar(max) null,
  [AppPoolQueueLength] int null,
  [CPULimit] int null,
  [CPUResetInterval] int null,
  [CPUAction] int null,
  [PeriodicRestartPrivateMemory] int null,
  [PeriodicRestartMemory] int null,
  [PeriodicRestartRequests] int null,
  [PingingEnabled] bit null,
  [PingInterval] int null,
  [RapidFailProtection] bit null,
  [StartupTimeLimit] int null,
  [ShutdownTimeLimit] int null,
  [PeriodicRestartSchedule] nvarchar(max) null,
  [RapidFailProtectionInterval] int null,
  [RapidFailProtectionMaxCrashes] int null,
  [ServerId] int null
)
-->
create table [brabenix_Article] (
  [SName] nvarchar(max) null,
  [ShowAddTime] bit null,
  [IsShare] bit null,
  [id] int identity(1,1) primary key,
  [ClassId] int null,
  [Title] nvarchar(max) null,
  [ArtContent] nvarchar(max) null,
  [AddTime] datetime null,
  [ReadCount] int null,
  [AgentUserId] int null,
  [TitleColor] nvarchar(max) null,
  [LinkUrl] nvarchar(max) null
)
-->
create table [brabenix_CT] (
  [id] int identity(1,1) primary key,
  [CTCode] nvarchar(max) null,
  [CTName] nvarchar(max) null
)
-->
create table [brabenix_Comment] (
  [id] int identity(1,1) primary key,
  [CommentContent] nvarchar(max) null,
  [SiteUrl] nvarchar(max) null,
  [StarNum] int null,
  [ProductId] int null,
  [OrderId] int null
)
-->
create table [brabenix_DefaultExTemp] (
  [id] int identity(1,1) primary key,
  [ExName] nvarchar(max) null,
  [ExInfo] nvarchar(max) null,
  [ExFloder] nvarchar(max) null
)
-->
create table [brabenix_DomainInto] (
  [id] int identity(1,1) primary key,
  [UserId] int null,
  [DomainName] nvarchar(max) null,
  [IntoPassword] nvarchar(max) null,
  [AddTime] datetime null,
  [IntoState] int null,
  [APIType] int null,
  [LastTime] datetime null,
  [Remark] nvarchar(max) null
)
-->
create table [brabenix_DomainList] (
  [Orders] int null,
  [id] int identity(1,1) primary key,
  [ProductName] nvarchar(max) null,
  [DomainRoot] nvarchar(max) null,
  [DefaultCheck] bit null,
  [DisAgent] bit null,
  [DomainType] int null,
  [TitleColor] nvarchar(max) null
)
-->
create table [brabenix_DomainPrice] (
  [id] int identity(1,1) primary key,
  [APIType] int null,
  [Price] decimal(18,2) null,
  [UpdatePrice] decimal(18,2) null,
  [UserGrade] int null,
  [DomainRoot] nvarchar(max) null,
  [AgentUserId] int null,
  [DomainType] int null
)
-->
create table [brabenix_DomainUser] (
  [DomainType] int null,
  [BuyTime] int null,
  [DomainENC] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [Domain] nvarchar(max) null,
  [DomainRoot] nvarchar(max) null,
  [State] int null,
  [AddDate] datetime null,
  [RegDate] datetime null,
  [uname1] nvarchar(max) null,
  [uname2] nvarchar(max) null,
  [uname3] nvarchar(max) null,
  [uname4] nvarchar(max) null,
  [location] nvarchar(max) null,
  [rname1] nvarchar(max) null,
  [rname2] nvarchar(max) null,
  [ust] nvarchar(max) null,
  [CTCode] nvarchar(max) null,
  [uaddr1] nvarchar(max) null,
  [uaddr2] nvarchar(max) null,
  [uzip] nvarchar(max) null,
  [utelc] nvarchar(max) null,
  [utela] nvarchar(max) null,
  [uteln] nvarchar(max) null,
  [utele] nvarchar(max) null,
  [ufaxc] nvarchar(max) null,
  [ufaxa] nvarchar(max) null,
  [ufaxn] nvarchar(max) null,
  [ufaxe] nvarchar(max) null,
  [uemail] nvarchar(max) null,
  [trade] nvarchar(max) null,
  [uincode] nvarchar(max) null,
  [certtype] nvarchar(max) null,
  [certcode] nvarchar(max) null,
  [entitytype] nvarchar(max) null,
  [aname1] nvarchar(max) null,
  [aname2] nvarchar(max) null,
  [atelc] nvarchar(max) null,
  [atela] nvarchar(max) null,
  [ateln] nvarchar(max) null,
  [atele] nvarchar(max) null,
  [afaxc] nvarchar(max) null,
  [afaxa] nvarchar(max) null,
  [afaxn] nvarchar(max) null,
  [afaxe] nvarchar(max) null,
  [aemail] nvarchar(max) null,
  [APIType] int null,
  [PassWord] nvarchar(max) null,
  [dns1] nvarchar(max) null,
  [dns2] nvarchar(max) null,
  [ManageUrl] nvarchar(max) null,
  [APIBackStr] nvarchar(max) null
)
-->
create table [brabenix_Download] (
  [ClassId] int null,
  [id] int identity(1,1) primary key,
  [DownloadName] nvarchar(max) null,
  [FileUrl] nvarchar(max) null,
  [FileICO] nvarchar(max) null,
  [AgentUserId] int null,
  [IsShare] bit null,
  [AddTime] datetime null,
  [DownNum] int null,
  [DownInfo] nvarchar(max) null,
  [TitleColor] nvarchar(max) null
)
-->
create table [brabenix_EvenLog] (
  [id] int identity(1,1) primary key,
  [EvenInfo] nvarchar(max) null,
  [AddTime] datetime null,
  [RoleType] int null
)
-->
create table [brabenix_HostDomainBindVerify] (
  [id] int identity(1,1) primary key,
  [BindDomain] nvarchar(max) null,
  [PlaceId] int null,
  [BindType] int null,
  [AddTime] datetime null,
  [BindPath] nvarchar(max) null
)
-->
create table [brabenix_HostTemp] (
  [ScriptMaps] nvarchar(max) null,
  [Port] int null,
  [id] int identity(1,1) primary key,
  [DefaultExTempId] nvarchar(max) null,
  [ModelName] nvarchar(max) null,
  [BandWidth] int null,
  [defaultDOC] nvarchar(max) null,
  [IIS] bigint null,
  [HttpErrors] nvarchar(max) null,
  [AppPoolTempId] int null,
  [SqlTempId] int null,
  [MySqlTempId] int null,
  [FreeSQLType] bit null,
  [MailTempId] int null,
  [IsaloneApp] bit null,
  [ShareSiteNum] int null,
  [Space] int null,
  [Flow] int null,
  [vPath] int null,
  [UserPath] nvarchar(max) null,
  [Diy] bit null
)
-->
create table [brabenix_HostUser] (
  [IISVer] nvarchar(max) null,
  [ISAPI] nvarchar(max) null,
  [MIME] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [HostName] nvarchar(max) null,
  [BandWidth] int null,
  [Domains] nvarchar(max) null,
  [defaultDOC] nvarchar(max) null,
  [IIS] bigint null,
  [Scriptmaps] nvarchar(max) null,
  [HttpErrors] nvarchar(max) null,
  [AppPoolId] int null,
  [SQLId] int null,
  [MySQLId] int null,
  [FreeSQLType] bit null,
  [MailId] int null,
  [Space] int null,
  [Flow] int null,
  [vPath] int null,
  [UserPath] nvarchar(max) null,
  [FtpUser] nvarchar(max) null,
  [FtpPass] nvarchar(max) null,
  [Diy] bit null,
  [ServerId] int null,
  [DotNetEdition] nvarchar(max) null,
  [DefaultExIds] nvarchar(max) null,
  [Port] int null,
  [BindIp] nvarchar(max) null
)
-->
create table [brabenix_IDC_Box] (
  [id] int identity(1,1) primary key,
  [BoxName] nvarchar(max) null,
  [Power] nvarchar(max) null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_CPT] (
  [id] int identity(1,1) primary key,
  [CPTName] nvarchar(max) null,
  [NetCard] nvarchar(max) null,
  [CardNum] int null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_CPU] (
  [id] int identity(1,1) primary key,
  [CPUName] nvarchar(max) null,
  [zhupin] nvarchar(max) null,
  [zongxian] nvarchar(max) null,
  [yiji] nvarchar(max) null,
  [erji] nvarchar(max) null,
  [hexinNum] nvarchar(max) null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_DDR] (
  [id] int identity(1,1) primary key,
  [DDRName] nvarchar(max) null,
  [DDRType] nvarchar(max) null,
  [zhupin] nvarchar(max) null,
  [rongliang] nvarchar(max) null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_MCT] (
  [id] int identity(1,1) primary key,
  [MCTName] nvarchar(max) null,
  [MCTType] nvarchar(max) null,
  [Memo] nvarchar(max) null,
  [Power] nvarchar(max) null
)
-->
create table [brabenix_IDC_Rent] (
  [Diy] bit null,
  [id] int identity(1,1) primary key,
  [RentName] nvarchar(max) null,
  [CPU] int null,
  [DDR] int null,
  [SATA] int null,
  [CPT] int null,
  [BW] int null,
  [Ips] int null,
  [Flow] int null,
  [Memo] nvarchar(max) null,
  [Box] int null,
  [Mon_PTR] nvarchar(max) null,
  [Th_PTR] nvarchar(max) null,
  [Hf_PTR] nvarchar(max) null,
  [Year_PTR] nvarchar(max) null
)
-->
create table [brabenix_IDC_RentUser] (
  [IpNum] int null,
  [id] int identity(1,1) primary key,
  [CPU] nvarchar(max) null,
  [DDR] nvarchar(max) null,
  [SATA] nvarchar(max) null,
  [CPT] nvarchar(max) null,
  [BW] int null,
  [ServerHome] int null,
  [Ips] nvarchar(max) null,
  [Flow] int null,
  [Memo] nvarchar(max) null,
  [Box] nvarchar(max) null,
  [PTR] nvarchar(max) null,
  [State] int null,
  [OKDate] datetime null
)
-->
create table [brabenix_IDC_SATA] (
  [id] int identity(1,1) primary key,
  [SATAName] nvarchar(max) null,
  [rongliang] nvarchar(max) null,
  [jiekou] nvarchar(max) null,
  [zhuansu] nvarchar(max) null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_ServerHome] (
  [id] int identity(1,1) primary key,
  [HomeName] nvarchar(max) null,
  [HomeInfo] nvarchar(max) null,
  [NetType] nvarchar(max) null,
  [Memo] nvarchar(max) null,
  [Orders] int null
)
-->
create table [brabenix_IDC_TTS] (
  [Diy] bit null,
  [Flow] int null,
  [id] int identity(1,1) primary key,
  [TTSName] nvarchar(max) null,
  [BW] int null,
  [Ips] int null,
  [Box] int null,
  [MCT] int null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_TTSUser] (
  [IpNum] int null,
  [id] int identity(1,1) primary key,
  [BW] int null,
  [ServerHome] int null,
  [Ips] nvarchar(max) null,
  [Flow] int null,
  [Memo] nvarchar(max) null,
  [Box] nvarchar(max) null,
  [State] int null,
  [OKDate] datetime null
)
-->
create table [brabenix_IDC_VPS] (
  [id] int identity(1,1) primary key,
  [VPSName] nvarchar(max) null,
  [Server] nvarchar(max) null,
  [CPUNum] int null,
  [system] nvarchar(max) null,
  [DDR] int null,
  [SATA] int null,
  [BW] int null,
  [Ips] int null,
  [Flow] int null,
  [Diy] bit null,
  [Memo] nvarchar(max) null
)
-->
create table [brabenix_IDC_VPSUser] (
  [id] int identity(1,1) primary key,
  [BW] int null,
  [ServerHome] int null,
  [Ips] nvarchar(max) null,
  [Flow] int null,
  [Memo] nvarchar(max) null,
  [State] int null,
  [OKDate] datetime null,
  [CPUNum] int null,
  [DDR] int null,
  [SATA] int null,
  [system] nvarchar(max) null,
  [IpNum] int null
)
-->
create table [brabenix_MailTemp] (
  [Diy] bit null,
  [id] int identity(1,1) primary key,
  [ModelName] nvarchar(max) null,
  [mxUser] int null,
  [mxSize] int null
)
-->
-- OrderControl/OrderControl.cs Renew, AdminManager/Product/ReNewOrders.aspx: a renewed host's users (UCID, ControlClassType, ControlId, ProductId, UserName)
create table [brabenix_MailUser] (
  [id] int identity(1,1) primary key,
  [Domain] nvarchar(max) null,
  [PassWord] nvarchar(max) null,
  [Size] int null,
  [Num] int null,
  [ServerId] int null,
  [FreeClassType] int null,
  [FreeControlId] int null,
  [UCID] int null,
  [ControlClassType] int null,
  [ControlId] int null,
  [ProductId] int null,
  [UserName] nvarchar(max) null
)
-->
create table [brabenix_Member] (
  [Enabled] bit null,
  [IsCompany] bit null,
  [id] int identity(1,1) primary key,
  [UserName] nvarchar(max) null,
  [PassWord] nvarchar(max) null,
  [UserMoney] decimal(18,2) null,
  [vCurrency] decimal(18,2) null,
  [Name] nvarchar(max) null,
  [Tel] nvarchar(max) null,
  [Mobile] nvarchar(max) null,
  [QQ] nvarchar(max) null,
  [Email] nvarchar(max) null,
  [Zip] nvarchar(max) null,
  [Address] nvarchar(max) null,
  [UserGrade] int null,
  [AgentUserId] int null,
  [IsAgent] bit null,
  [Activation] bit null,
  [AddTime] datetime null,
  [RegIp] nvarchar(max) null,
  [CTCode] nvarchar(max) null
)
-->
create table [brabenix_Message] (
  [SenderId] int null,
  [id] int identity(1,1) primary key,
  [MsgContent] nvarchar(max) null,
  [MsgTitle] nvarchar(max) null,
  [AddTime] datetime null,
  [MemberId] int null,
  [IsRead] bit null
)
-->
create table [brabenix_MessageSender] (
  [id] int identity(1,1) primary key,
  [Title] nvarchar(max) null,
  [MsgContent] nvarchar(max) null,
  [AddTime] datetime null,
  [AgentUserId] int null,
  [LastMaxMemberId] int null,
  [SendMsgTarget] int null,
  [SendMail] bit null,
  [ReciveUserName] nvarchar(max) null,
  [IsComplete] bit null,
  [AllUserNum] int null
)
-->
create table [brabenix_ScriptMaps] (
  [id] int identity(1,1) primary key,
  [Extension] nvarchar(max) null,
  [ScriptProcessor] nvarchar(max) null,
  [Flags] int null,
  [IncludedVerbs] nvarchar(max) null,
  [DotNetEdition] nvarchar(max) null,
  [ServerId] int null
)
-->
create table [brabenix_Servers] (
  [Server_HostBindDomain] nvarchar(max) null,
  [Orders] int null,
  [Server_SQLEdition] int null,
  [id] int identity(1,1) primary key,
  [ServerName] nvarchar(max) null,
  [ServerIp] nvarchar(max) null,
  [ServerPort] int null,
  [ServerPass] nvarchar(max) null,
  [ServerState] bit null,
  [ServerInfo] nvarchar(max) null,
  [BindIp] nvarchar(max) null,
  [Server_MailUrl] nvarchar(max) null,
  [Server_MailSetupPath] nvarchar(max) null,
  [Server_phpmyadminurl] nvarchar(max) null,
  [DomainBindCheckBeian] bit null,
  [Server_SQLAdmin] nvarchar(max) null,
  [Server_SQLPwd] nvarchar(max) null,
  [Server_SQLPort] int null,
  [Server_MySQLAdmin] nvarchar(max) null,
  [Server_MySQLPwd] nvarchar(max) null,
  [Server_MySQLPort] int null,
  [Server_MySQLDataPath] nvarchar(max) null,
  [Server_HostRarMax] int null,
  [Server_HostUnRarMax] int null,
  [Server_OpenRar] bit null,
  [Server_FTPFree] int null,
  [Server_FTPMaxUp] int null,
  [Server_FTPMaxDown] int null,
  [Server_FTPSameip] int null
)
-->
create table [brabenix_Service] (
  [AgentUserId] int null,
  [id] int identity(1,1) primary key,
  [UserId] int null,
  [Title] nvarchar(max) null,
  [Description] nvarchar(max) null,
  [State] int null,
  [AddTime] datetime null,
  [MastId] int null,
  [ClassId] int null
)
-->
create table [brabenix_ServiceContact] (
  [id] int identity(1,1) primary key,
  [AgentUserId] int null,
  [ServiceType] int null,
  [ServiceName] nvarchar(max) null,
  [ServiceValue] nvarchar(max) null,
  [Orders] int null
)
-->
create table [brabenix_MoneyCard] (
  [id] int identity(1,1) primary key,
  [CardNO] nvarchar(max) null,
  [CardMoney] decimal(18,2) null,
  [AddTime] datetime null,
  [IsUsed] bit null,
  [UsedTime] datetime null,
  [UserName] nvarchar(max) null,
  [AgentUserId] int null,
  [ExpireTime] datetime null
)
-->
create table [brabenix_MoneyLog] (
  [id] int identity(1,1) primary key,
  [MoneyType] int null,
  [UserId] int null,
  [LogMoney] decimal(18,2) null,
  [NowMoney] decimal(18,2) null,
  [AddTime] datetime null,
  [Info] nvarchar(max) null,
  [AgentUserId] int null
)
-->
-- OrderControl/OrderControl.cs Renew, AdminManager/Product/ReNewOrders.aspx: a renewed host's users (UCID, ControlClassType, ControlId, ProductId, UserName)
create table [brabenix_MySQLUser] (
  [id] int identity(1,1) primary key,
  [LoginName] nvarchar(max) null,
  [DBName] nvarchar(max) null,
  [LoginPass] nvarchar(max) null,
  [db_MaxSize] int null,
  [ServerId] int null,
  [FreeClassType] int null,
  [FreeControlId] int null,
  [UCID] int null,
  [ControlClassType] int null,
  [ControlId] int null,
  [ProductId] int null,
  [UserName] nvarchar(max) null
)
-->
create table [brabenix_MySqlTemp] (
  [Diy] bit null,
  [id] int identity(1,1) primary key,
  [ModelName] nvarchar(max) null,
  [db_MaxSize] int null
)
-->
create table [brabenix_Order] (
  [IsDate] bit null,
  [PlaceId] int null,
  [ProductId] int null,
  [id] int identity(1,1) primary key,
  [SN] nvarchar(max) null,
  [OrderName] nvarchar(max) null,
  [ClassType] int null,
  [UserId] int null,
  [BuyDate] datetime null,
  [EndDate] datetime null,
  [AgentUserId] int null,
  [ControlId] int null,
  [CanUpdate] bit null,
  [DiyPar] nvarchar(max) null
)
-->
create table [brabenix_OrderRenew] (
  [id] int identity(1,1) primary key,
  [SN] nvarchar(max) null,
  [OrderSN] nvarchar(max) null,
  [AddDate] datetime null,
  [OKDate] datetime null,
  [Success] bit null,
  [Msg] nvarchar(max) null,
  [BuyTime] int null,
  [DateType] int null
)
-->
create table [brabenix_Product] (
  [FreeDays] int null,
  [PlaceIds] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [ProductName] nvarchar(max) null,
  [ProductInfo] nvarchar(max) null,
  [ProductSN] nvarchar(max) null,
  [FacePic] nvarchar(max) null,
  [ClassType] int null,
  [ClassId] int null,
  [TempId] int null,
  [vCurrency] bit null,
  [DisAgent] bit null,
  [BuyAgreement] int null,
  [CanUpdate] bit null,
  [BeSlp] bit null,
  [Orders] int null,
  [SellNum] int null,
  [IsOneOf] bit null,
  [TitleColor] nvarchar(max) null
)
-->
create table [brabenix_ProductPrice] (
  [PlaceId] int null,
  [id] int identity(1,1) primary key,
  [UserGrade] int null,
  [MonPrice] decimal(18,2) null,
  [ThPrice] decimal(18,2) null,
  [HfPrice] decimal(18,2) null,
  [YearPrice] decimal(18,2) null,
  [PriceType] int null,
  [ArtType] int null,
  [PriceId] int null,
  [AgentUserId] int null
)
-->
-- OrderControl/OrderControl.cs Renew, AdminManager/Product/ReNewOrders.aspx: a renewed host's users (UCID, ControlClassType, ControlId, ProductId, UserName)
create table [brabenix_SQLUser] (
  [BackUpDate] datetime null,
  [BackUpFtp] nvarchar(max) null,
  [ReStoreDate] datetime null,
  [ReStoreFtp] nvarchar(max) null,
  [SQLEdition] int null,
  [FilePath] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [LoginName] nvarchar(max) null,
  [DBName] nvarchar(max) null,
  [LoginPass] nvarchar(max) null,
  [db_MaxSize] int null,
  [lg_MaxSize] int null,
  [ServerId] int null,
  [FreeClassType] int null,
  [FreeControlId] int null,
  [UCID] int null,
  [ControlClassType] int null,
  [ControlId] int null,
  [ProductId] int null,
  [UserName] nvarchar(max) null
)
-->
create table [brabenix_Setting] (
  [SiteLogo] nvarchar(max) null,
  [SiteTel] nvarchar(max) null,
  [MailTemplate] nvarchar(max) null,
  [BindDomain] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [SiteName] nvarchar(max) null,
  [SiteTitle] nvarchar(max) null,
  [keywords] nvarchar(max) null,
  [description] nvarchar(max) null,
  [FootContact] nvarchar(max) null,
  [SmtpServer] nvarchar(max) null,
  [SmtpUserName] nvarchar(max) null,
  [SmtpPass] nvarchar(max) null,
  [SmtpSender] nvarchar(max) null,
  [OpenMail] bit null,
  [AdminMail] nvarchar(max) null,
  [OpenPayOnline] bit null,
  [vCurrency] int null,
  [BackMoney] int null,
  [UseActivation] bit null,
  [RegUserAgreement] int null,
  [AgentUserId] int null,
  [FunctionSwitch] nvarchar(max) null,
  [TemplateId] int null
)
-->
create table [brabenix_ShopTemp] (
  [id] int identity(1,1) primary key,
  [TempName] nvarchar(max) null,
  [IsDatePro] bit null,
  [Attr] nvarchar(max) null,
  [UserAttr] nvarchar(max) null,
  [Price] decimal(18,2) null,
  [Currency] nvarchar(max) null
)
-->
create table [brabenix_ShopUser] (
  [Memo] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [IsDatePro] bit null,
  [Attr] nvarchar(max) null,
  [UserAttr] nvarchar(max) null
)
-->
create table [brabenix_SqlTemp] (
  [Diy] bit null,
  [id] int identity(1,1) primary key,
  [ModelName] nvarchar(max) null,
  [db_MaxSize] int null,
  [lg_MaxSize] int null,
  [SQLFilePath] nvarchar(max) null
)
-->
create table [brabenix_Success] (
  [id] int identity(1,1) primary key,
  [SiteName] nvarchar(max) null,
  [ClassId] int null,
  [SiteUrl] nvarchar(max) null,
  [PicUrl] nvarchar(max) null,
  [Info] nvarchar(max) null,
  [AgentUserId] int null
)
-->
create table [brabenix_SysArticle] (
  [SysArticleType] int null,
  [id] int identity(1,1) primary key,
  [ArtContent] nvarchar(max) null,
  [AgentUserId] int null,
  [ReadCount] int null
)
-->
create table [brabenix_SystemSN] (
  [id] int identity(1,1) primary key,
  [SN] nvarchar(max) null
)
-->
create table [brabenix_TaskPlan] (
  [PlanName] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [RunTime] nvarchar(max) null,
  [PlanType] int null,
  [PlanAction] int null,
  [MeetNum] int null,
  [intevalDay] int null,
  [LastDate] datetime null
)
-->
create table [brabenix_Template] (
  [id] int identity(1,1) primary key,
  [TempName] nvarchar(max) null,
  [FloderName] nvarchar(max) null,
  [TempPic] nvarchar(max) null
)
-->
create table [brabenix_TradeNO] (
  [id] int identity(1,1) primary key,
  [trade] nvarchar(max) null,
  [uid] int null,
  [apitype] int null
)
-->
create table [brabenix_UserEvenLog] (
  [id] int identity(1,1) primary key,
  [UserIp] nvarchar(max) null,
  [UserName] nvarchar(max) null,
  [AddTime] datetime null,
  [Info] nvarchar(max) null
)
-->
create table [brabenix_VPath] (
  [IISVer] nvarchar(max) null,
  [id] int identity(1,1) primary key,
  [PathName] nvarchar(max) null,
  [BindPath] nvarchar(max) null,
  [BindDomain] nvarchar(max) null,
  [HostUserId] int null
)
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_Card_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.HostName, u.FtpUser, u.Domains as Domain, u.Space, u.ServerId
from [brabenix_Order] o join [brabenix_HostUser] u on u.id = o.ControlId
where o.ClassType = 1
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_Domain_User_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Domain, u.DomainRoot, u.State
from [brabenix_Order] o join [brabenix_DomainUser] u on u.id = o.ControlId
where o.ClassType = 2
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_Mail_User_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Domain, u.Size, u.Num, u.ServerId
from [brabenix_Order] o join [brabenix_MailUser] u on u.id = o.ControlId
where o.ClassType = 3
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_MSSQL_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.LoginName as MSSQLUsername, u.DBName, u.db_MaxSize, u.ServerId
from [brabenix_Order] o join [brabenix_SQLUser] u on u.id = o.ControlId
where o.ClassType = 4
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_MySQL_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.LoginName as MSSQLUsername, u.DBName, u.db_MaxSize, u.ServerId
from [brabenix_Order] o join [brabenix_MySQLUser] u on u.id = o.ControlId
where o.ClassType = 5
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_IDC_Rent_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Ips as SrvIP, u.ServerHome, u.State
from [brabenix_Order] o join [brabenix_IDC_RentUser] u on u.id = o.ControlId
where o.ClassType = 7
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_IDC_TTS_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Ips as SrvIP, u.ServerHome, u.State
from [brabenix_Order] o join [brabenix_IDC_TTSUser] u on u.id = o.ControlId
where o.ClassType = 8
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_IDC_VPS_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Ips as SrvIP, u.ServerHome, u.State
from [brabenix_Order] o join [brabenix_IDC_VPSUser] u on u.id = o.ControlId
where o.ClassType = 9
-->
-- User/pro.aspx: a member's products of one class (order joined with its service row)
create view [View_Shop_Check] as
select o.id as ID, o.UserId as UserID, o.SN, o.OrderName, o.ProductId, o.ControlId, o.BuyDate as AddTime, o.EndDate as EndTime, u.Attr as ShopName, u.UserAttr
from [brabenix_Order] o join [brabenix_ShopUser] u on u.id = o.ControlId
where o.ClassType = 10
-->
-- Common/ashx/global.ashx: the templates a service range offers (GetSqlTempAboutIds, GetMySqlTempAboutIds, GetMailTempAboutIds, GetHostTempAboutIds)
create table [Service_Range] (
  [id] int identity(1,1) primary key,
  [TempId] int null,
  [Category] int null,
  [TempType] int null
)
-->
-- Tools/ReCreateIIS.aspx: the rebuild progress counts
alter table [brabenix_AppPoolUser] add [HostUserAppId] int null
-->
alter table [brabenix_AppPoolUser] add [PoolUserId] int null
-->
alter table [brabenix_HostUser] add [HostAppId] int null
-->
alter table [brabenix_HostUser] add [HostUserAppId] int null
-->
-- OrderControl/Host.cs ClearHost: delete from FtpUser where FtpUser=…
create table [FtpUser] (
  [id] int identity(1,1) primary key,
  [FtpUser] nvarchar(max) null
)
-->
-- AdminManager/Product/Orders.aspx lists: orders with the member's name and the columns of each product type
create view [v_AdminOrder] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], o.[ClassType]
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId]
-->
create view [v_AdminOrder_MySQL] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.DBName
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_MySQLUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 5
-->
create view [v_AdminOrder_SQL] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.DBName
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_SQLUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 4
-->
create view [v_AdminOrder_VPS] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Ips as IP
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_IDC_VPSUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 9
-->
create view [v_AdminOrder_TTS] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Ips as IP
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_IDC_TTSUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 8
-->
create view [v_AdminOrder_Rent] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Ips as IP
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_IDC_RentUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 7
-->
create view [v_AdminOrder_Host] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.HostName
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_HostUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 1
-->
create view [v_AdminOrder_Mail] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Domain
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_MailUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 3
-->
create view [v_AdminOrder_Domain] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Domain, u.DomainRoot, u.State
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_DomainUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 2
-->
create view [v_AdminOrder_Shop] as
select o.[id], o.[SN] as [sn], m.[UserName], o.[OrderName], '' as [Url], null as [Money], o.[BuyDate] as [StartDate], o.[BuyDate], o.[EndDate], o.[UserId], u.Memo
from [brabenix_Order] o left join [brabenix_Member] m on m.[id] = o.[UserId] join [brabenix_ShopUser] u on u.[id] = o.[ControlId] where o.[ClassType] = 10
-->
-- AdminManager/Product/ReNewOrders.aspx: t_order (orders by their SN; none is marked deleted)
create view [t_order] as
select [id] as [ID], [SN] as [OrderSN], 0 as [Deleted], [UserId], [ClassType], [EndDate] from [brabenix_Order]
-->
-- AdminManager/Product/ReNewOrders.aspx: t_OrderRenew (renewals with their order's type and member; a renewal row is paid, 3 once done)
create view [t_OrderRenew] as
select r.[id], r.[SN], r.[OrderSN], r.[BuyTime], r.[DateType], r.[Success], r.[Msg], r.[OKDate], r.[AddDate] as [DateTime], o.[ClassType], m.[UserName], case when r.[Success] = 1 then 3 else 2 end as [Status]
from [brabenix_OrderRenew] r left join [brabenix_Order] o on o.[SN] = r.[OrderSN] left join [brabenix_Member] m on m.[id] = o.[UserId]
-->
-- Finance/List.aspx (admin money log): tb_MoneyLog over brabenix_MoneyLog; RMoney the change, BMoney the balance after it, bllType 3 the log the list shows
create view [tb_MoneyLog] as
select l.[id], 3 as [bllType], l.[LogMoney] as [RMoney], l.[NowMoney] as [BMoney], m.[UserName], l.[Info] as [info], l.[AddTime], l.[AgentUserId]
from [brabenix_MoneyLog] l left join [brabenix_Member] m on m.[id] = l.[UserId]
-->
-- AdminManager/Setting/Service.aspx: v_Service (tickets and replies with the member UserName and Name; UserType 0 a member row, 1 an admin reply, UserId 0)
create view [v_Service] as
select s.[AgentUserId], s.[id], s.[UserId], s.[Title], s.[Description], s.[State], s.[AddTime], s.[MastId], s.[ClassId], m.[UserName], m.[Name] as [DisplayName], case when s.[UserId] = 0 then 1 else 0 end as [UserType]
from [brabenix_Service] s left join [brabenix_Member] m on m.[id] = s.[UserId]
-->
-- Product/list.aspx (product search): Product over brabenix_Product; the model holds no pulled-off state (IsPull 0), OrderID its Orders
create view [Product] as
select [id], [ProductName], [ProductInfo], [ProductSN], [FacePic], [ClassType], [ClassId], [TempId], [FreeDays], [PlaceIds], [vCurrency], [DisAgent], [BuyAgreement], [CanUpdate], [BeSlp], [Orders], [SellNum], [IsOneOf], [TitleColor], 0 as [IsPull], [Orders] as [OrderID]
from [brabenix_Product]
-->
-- Domain/default.aspx (domain price list): each suffix of DomainList with the registrars' prices per agent and grade; NewMoney the first year's price, typeid the domain type, BuyTimeLength the one year a price is for
create view [v_DomainBuy] as
select d.[id], d.[ProductName], d.[DomainRoot], d.[DomainType], d.[TitleColor], d.[Orders], p.[APIType], p.[Price], p.[UpdatePrice], p.[AgentUserId], p.[UserGrade], p.[Price] as [NewMoney], d.[DomainType] as [typeid], 1 as [BuyTimeLength]
from [brabenix_DomainList] d join [brabenix_DomainPrice] p on p.[DomainRoot] = d.[DomainRoot] and p.[DomainType] = d.[DomainType]
-->
-- Host/default.aspx, Mail/default.aspx (product lists): V_Product, each product with its price row (member grade, agent); ClassName holds the class id the lists match against a ChildStr, weight the product's order
create view [V_Product] as
select p.*, pp.[UserGrade], pp.[AgentUserId], pp.[PlaceId], pp.[MonPrice], pp.[ThPrice], pp.[HfPrice], pp.[YearPrice], p.[ClassId] as [ClassName], p.[Orders] as [weight]
from [brabenix_Product] p join [brabenix_ProductPrice] pp on pp.[PriceId] = p.[id] and pp.[PriceType] = 1 and pp.[ArtType] = 18
-->
-- Host/default.aspx (host packages): V_Package, each host product of V_Product with its host template (package) and month price
create view [V_Package] as
select p.[id] as [KeyID], p.[ProductName] as [ProShowName], t.[ModelName] as [PackageName], p.[ClassId], p.[id] as [ProductId], p.[MonPrice] as [Agent0Money], p.[UserGrade], p.[ClassName], p.[AgentUserId], p.[ClassType], p.[weight]
from [V_Product] p left join [brabenix_HostTemp] t on t.[id] = p.[TempId]
-->
-- Host/show.aspx (servers of a host product): f_split, the parts of a delimited list (a product's PlaceIds) as rows of column col
create function [f_split](@c nvarchar(max), @split nvarchar(10)) returns table as return
(select [value] as [col] from string_split(@c, @split))
-->
-- OrderControl/OrderControl.cs Renew: A_UC_FTP, the end time of a renewed host's users by their UCID
create table [A_UC_FTP] (
  [id] int identity(1,1) primary key,
  [EndTIme] datetime null
)
-->
-- AdminManager/Product/ReNewOrders.aspx: t_UnwriteUsers, the end date of a renewed host's users by their UserName
create table [t_UnwriteUsers] (
  [id] int identity(1,1) primary key,
  [UserName] nvarchar(max) null,
  [EndDate] datetime null
)
