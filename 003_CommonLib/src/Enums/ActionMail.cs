namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-邮局
    /// </summary>
    public enum ActionMail
    {
        /// <summary>
        /// The mail server side decodes these numbers, so keep the values when adding entries.
        /// </summary>
        创建用户 = 1,
        测试连接 = 2,
        删除域名 = 3,
        获取参数 = 4,
        检查管理员身份 = 5,
        删除用户 = 6,
        检查用户是否存在 = 7,
        修改密码 = 8,
        修改容量及状态 = 9,
        获取用户容量 = 10,
        获取用户状态 = 11,
        创建邮箱用户 = 12,
        修改域名到期时间 = 13,
        修改域名最大容量 = 14,
        修改域名最大用户 = 15
    }
}
