namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-主机类
    /// </summary>
    public enum ActionHost
    {
        /// <summary>
        /// Each step of setting up or removing a site is a separate action, so callers can combine
        /// them in any order. The numbers travel between the two sides, so they must match on both.
        /// </summary>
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
        SetupDefaultEx = 24
    }
}
