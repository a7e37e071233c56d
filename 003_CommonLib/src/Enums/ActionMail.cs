/*
 * Numbers the mail server actions 1 to 15 and maps web names onto them.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 动作方式-邮局
    /// </summary>
    public enum ActionMail
    {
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
        修改域名最大用户 = 15,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值
        /// </summary>
        SendMail = 测试连接, AddDomain = 创建用户, DelDomain = 删除域名, GetUserInfo = 获取参数, Login = 检查管理员身份, DelMail = 删除用户,
        CheckMail = 检查用户是否存在, UserName = 获取用户容量, BackUpMail = 获取用户状态, ChangePassWord = 修改密码, ChangeQuota = 修改容量及状态,
        /// <summary>
        /// Some aliases point at steps with a different meaning in their names, e.g. 创建域名邮箱 is 15
        /// (修改域名最大用户) and 修改域名数量 is 14 (修改域名最大容量).
        /// </summary>
        AddMailUser = 创建邮箱用户, 创建域名邮箱 = 修改域名最大用户, changeEnddate = 修改域名到期时间, 修改域名数量 = 修改域名最大容量
    }
}
