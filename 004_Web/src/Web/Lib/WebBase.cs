/*
 * Defines the enums the web layer shares: cookie keys for admin, user, control-panel and agent
 * sessions, price categories, custom-module price kinds, web error codes, host binding types, and
 * service channels with their states. Every enum here except WebErr starts at 1, so 0, the default
 * for a field of these types, is not a named member.
 */
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using CommonLib;
using DBUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Web.API.Domain;


namespace Web.Lib
{
    /// <summary>
    /// Each value is set explicitly from 1 to 14 with no repeats, so reordering members does not
    /// change any number.
    /// </summary>
    public enum CookiesType
    {
        /// <summary>
        /// 后台管理员
        /// </summary>
        Admin_User=1,

        Admin_Pass=2,

        Admin_ACL=3,

        Admin_ShowACL=4,

        Admin_MastUser=5,

        Admin_LoginFormUser=6,

        Admin_UserId=7,

        /// <summary>
        /// 平台帐户
        /// </summary>
        User_UserName=8,

        User_Grade=9,

        Control_FtpUser=10,

        Control_MailDomain=11,

        Control_SQLUser=12,

        Contrl_MySQLUser=13,

        /// <summary>
        /// 代理帐户
        /// </summary>
        Agent_ChildStr = 14

    }

    /// <summary>
    /// 产品相关类型
    /// </summary>
    public enum PriceType
    {
       /// <summary>
       /// 产品
       /// </summary>
       产品=1,

       /// <summary>
       /// 机房
       /// </summary>
       机房,

       /// <summary>
       /// 机柜
       /// </summary>
       机柜,

       /// <summary>
       /// 机箱
       /// </summary>
       机箱,

       /// <summary>
       /// 主板
       /// </summary>
       主板,

       /// <summary>
       /// 处理器
       /// </summary>
       CPU,

       /// <summary>
       /// 内存
       /// </summary>
       内存,

       /// <summary>
       /// 硬盘
       /// </summary>
       硬盘,

        /// <summary>
        /// 虚拟机
        /// </summary>
        VPS,

        /// <summary>
        /// 服务器
        /// </summary>
       服务器,

       地域
    }

    /// <summary>
    /// 定制模块调用相应类型
    /// </summary>
    public enum ArtType
    {
        /// <summary>
        /// The values are explicit and run from 1 to 19 with no gaps. The Host group takes 10 to 14
        /// and the VPS group 15 to 17.
        /// </summary>
        IPPrice=1,
        BWPrice=2,
        FlowPrice=3,
        MCTPrice=4,
        BOXPrice=5,
        CPTPrice=6,
        CPUPrice=7,
        DDRPrice=8,
        SATAPrice=9,
        HostSpacePrice=10,
        HostIISPrice=11,
        HostvPathPrice=12,
        HostBWPrice=13,
        HostFlowPrice=14,
        VPSDDRPrice=15,
        VPSSATAPrice=16,
        VPSCPUPrice=17,
        ProductPrice=18,
        MailNumPrice=19

    }

    /// <summary>
    /// 参数错误 is 0. Every other code is 10,000,000 plus an offset from 0 to 30; for example, 密码错误 is
    /// 10,000,000 + 4 = 10,000,004. This range never overlaps the 100001–100046 codes of APIError.
    /// </summary>
    public enum WebErr
    {
        参数错误 = 0,
        系统设置读取失败 = 1000 * 1000 * 10,
        服务器名称不能为空 = 1000 * 1000 * 10 + 1,
        用户名错误 = 1000 * 1000 * 10 + 2,
        帐号不存在 = 1000 * 1000 * 10 + 3,
        密码错误 = 1000 * 1000 * 10 + 4,
        验证码错误 = 1000 * 1000 * 10 + 5,
        该用户名已经存在=1000 * 1000 *10 + 6,
        该邮箱已经存在 = 1000 * 1000 * 10 + 7,
        用户名格式不正确 = 1000 * 1000 * 10 + 8,
        Email格式不正确 = 1000 * 1000 * 10 + 9,
        固定电话和手机有一项必填 = 1000 * 1000 * 10 + 10,
        手机格式不正确 = 1000 * 1000 * 10 + 11,
        电话号码格式不正确 = 1000 * 1000 * 10 + 12,
        两次密码输入不一致 = 1000 * 1000 * 10 + 13,
        密码格式错误 = 1000 * 1000 * 10 + 14,
        QQ格式不正确 = 1000 * 1000 * 10 + 15,
        邮政编码格式不正确 = 1000 * 1000 * 10 + 16,
        签名失败 = 1000 * 1000 * 10 + 17,
        域名格式不正确 = 1000 * 1000 * 10 + 18,
        目录格式不正确 = 1000 * 1000 * 10 + 19,
        子站个数超出数量限制 = 1000 * 1000 * 10 + 20,


        /// <summary>
        /// Offsets 21 and 22 (退出成功, 资料修改成功) report success, even though they share this enum with
        /// the errors.
        /// </summary>
        退出成功 = 1000 * 1000 * 10 + 21,
        资料修改成功 = 1000 * 1000 * 10 + 22,
        接口读取失败 = 1000 * 1000 * 10 + 23,


        找不到订单信息 = 1000 * 1000 * 10 + 24,
        找不到产品用户信息 = 1000 * 1000 * 10 + 25,



        系统KEY有误可重启IIS尝试再尝试访问 = 1000 * 1000 * 10 + 26,

        帐号还未激活 = 1000 * 1000 * 10 + 27,

        帐号已被禁用 = 1000 * 1000 * 10 + 28,


        产品不允许升级 = 1000 * 1000 * 10 + 29,
        赠送产品不允许升级 = 1000 * 1000 * 10 + 30,
        备份成功 = 1000 * 1000 * 10 + 31,
        备份次数超出限制 = 1000 * 1000 * 10 + 32,
        /// <summary>
        /// 别名,与上面同义的取同一值
        /// </summary>
        PwdEmpty = 密码格式错误, PwdNotSame = 两次密码输入不一致, PwdErr = 密码错误, UserNotExist = 帐号不存在, UserNameErr = 用户名错误,
        邮箱错误 = Email格式不正确, UpdateOK = 资料修改成功, 管理员信息修改成功 = 资料修改成功, BackUpOK = 备份成功, BackUpLimit = 备份次数超出限制,


    }

    /// <summary>
    /// 主机绑定类型
    /// </summary>
    public enum HostBindType
    {
        /// <summary>
        /// Later members count up implicitly, so 子站域名 is 2 and 新建子站 is 3.
        /// </summary>
        虚拟主机=1,
        子站域名,
        新建子站
    }

    /// <summary>
    /// 服务类型
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// This is implicit numbering from 1, so 旺旺 is 2 and 电话 is 3.
        /// </summary>
        QQ=1,
        旺旺,
        电话
    }

    /// <summary>
    /// 代理状态
    /// </summary>
    public enum ServiceState
    {
        /// <summary>
        /// 处理中 and 已完结 follow implicitly as 2 and 3, giving the order pending, in progress,
        /// finished.
        /// </summary>
        待处理=1,
        处理中,
        已完结

    }
}
