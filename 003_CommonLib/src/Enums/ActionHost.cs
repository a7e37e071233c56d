/*
 * Lists the host actions 1 to 24 and maps web-side names onto them; several different web
 * operations share one value, so code that switches on this enum cannot tell them apart.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-主机类
    /// </summary>
    public enum ActionHost
    {
        CreateHost = 1,
        CreateFolder = 2,
        CreateNTUser = 3,
        SetACL = 4,
        CopyFiles = 5,
        CreateAppPool = 6,
        CreateWebSite = 7,
        CreateFtpUser = 8,
        SetWebSiteValue = 9,
        UpdateUserQuotaMax = 10,
        QuotaEnable = 11,
        UpdateFtpPwd = 12,
        DeleteNTUser = 13,
        ReMoveFloder = 14,
        DeleteWebSite = 15,
        DeleteAppPool = 16,
        DeleteFtp = 17,
        ControlAPP = 18,
        StopSite = 19,
        StartStite = 20,
        CheckAndUpdateUsedSpace = 21,
        RARsave = 22,
        UNRAR = 23,
        SetupDefaultEx = 24,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        Host_CreatePath = CreateFolder, Folder = CreateFolder,
        Host_CreateUser = CreateNTUser, User = CreateNTUser,
        Host_SetUserOwn = SetACL, FolderRight = SetACL, Host_SetAccessLimit = SetACL,
        Host_CreateApp = CreateAppPool, HostAppPool = CreateAppPool,
        Host_CreateSite = CreateWebSite, Sites = CreateWebSite, CreateVPath = CreateWebSite,
        Host_CreateFtpUser = CreateFtpUser, FTPAPI = CreateFtpUser,
        /// <summary>
        /// Domain binding, host state changes, default documents, error pages and virtual directory
        /// domains all collapse onto SetWebSiteValue (9).
        /// </summary>
        BindingDomain = SetWebSiteValue, IIS = SetWebSiteValue, 修改 = SetWebSiteValue, UpdateHostServerDomain = SetWebSiteValue, setHostState = SetWebSiteValue,
        UpdateHostServerDefaultFile = SetWebSiteValue, UpdateHostServerErrorPage = SetWebSiteValue, UpdateArrVirtualDirectDomain = SetWebSiteValue,
        /// <summary>
        /// 更新 means UpdateUserQuotaMax (10) here, while in ActionSQL the same name means 修改容量 (13).
        /// </summary>
        更新 = UpdateUserQuotaMax,
        修改主控端密码 = UpdateFtpPwd,
        Host_RemoveUser = DeleteNTUser,
        Host_fixPath = ReMoveFloder,
        /// <summary>
        /// Removing a site, a virtual directory or a path all give the same value, DeleteWebSite
        /// (15).
        /// </summary>
        Host_DelSite = DeleteWebSite, Host_DelVir = DeleteWebSite, Host_DelPath = DeleteWebSite, 虚拟目录 = DeleteWebSite,
        Host_ClearAppPool = DeleteAppPool,
        Host_AppControl = ControlAPP,
        stopHost = StopSite,
        恢复 = StartStite,
        /// <summary>
        /// Disk sums, directory sizes, byte counts and file list sync all resolve to
        /// CheckAndUpdateUsedSpace (21).
        /// </summary>
        GetDiskSum = CheckAndUpdateUsedSpace, getFileDirSize = CheckAndUpdateUsedSpace, 获取Byte = CheckAndUpdateUsedSpace, 同步文件列表 = CheckAndUpdateUsedSpace,
        压缩 = RARsave,
        解压缩 = UNRAR,
        扩容 = SetupDefaultEx
    }
}
