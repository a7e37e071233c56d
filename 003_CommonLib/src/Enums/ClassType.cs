/*
 * Numbers the product module types: positive values are sellable services, negative values are
 * content and catalogue categories, and the alias lines add web-only types and names.
 */
namespace CommonLib.Enums
{
    /// <summary>
    /// 分类商品模块的类型
    /// </summary>
    public enum ClassType
    {
        虚拟主机 = 1,
        域名 = 2,
        邮局 = 3,
        SQL = 4,
        MySQL = 5,
        /// <summary>
        /// No entry takes 6, and the web-only additions skip 21 after 外贸服务 (20).
        /// </summary>
        服务器租用 = 7,
        服务器托管 = 8,
        VPS = 9,
        普通商品 = 10,
        /// <summary>
        /// Negative values run from -1 to -7, with 会员级别 (-5) listed after 成功案例 (-6).
        /// </summary>
        栏目 = -1,
        有问必答 = -2,
        下载 = -3,
        文章 = -4,
        成功案例 = -6,
        会员级别 = -5,
        底部文章 = -7,

        /// <summary>
        /// 只在Web出现的类型:新的取新值,与上面同义的取同一值
        /// </summary>
        FTP服务 = 11, 独立服务器 = 12, SSL证书 = 13, 企业建站 = 14, 电商平台 = 15, SSD = 16, 带宽 = 17, 硬盘 = 18,
        空间产品 = 19, 外贸服务 = 20, InternetServices = 22, DedicatedLine = 23, IPDataServices = 24,
        SecurityService = 25, NewServerUpgrade = 26, ProductSolution = 27,
        默认 = -8, 图文 = -9, 商品类别 = -10, 商城分类 = -11, 商城广告类型列表 = -12, 运费类型 = -13, 支付方式列表 = -14,
        发货方式列表 = -15, 头部文字 = -16, 商品相册 = -17, 超链接 = -18, 批发价格类型 = -19, 商品属性 = -20,
        文章自定义类别 = -21, 供应信息 = -22, 客服分类 = -23, 可选客服 = -24, 产品类型 = -25,
        Host = 虚拟主机, VHost = 虚拟主机, VirtualHost = 虚拟主机, VS = 虚拟主机, VM = 虚拟主机, 主机 = 虚拟主机, 虚拟空间 = 虚拟主机,
        WINDOWS虚拟主机 = 虚拟主机, 客户虚拟主机 = 虚拟主机, 套餐 = 虚拟主机, 主机服务_远程桌面服务 = 虚拟主机, 主机程序 = 虚拟主机,
        Domain = 域名, DomainReg = 域名, Domain_User = 域名, UserDomain = 域名, 域名信息 = 域名, 域名服务 = 域名,
        /// <summary>
        /// Commodity resolves to 邮局 (3), not to a goods type.
        /// </summary>
        Mail = 邮局, MAIL邮局 = 邮局, 企业邮局 = 邮局, 电子邮箱 = 邮局, 邮局服务 = 邮局, Commodity = 邮局,
        /// <summary>
        /// SHOP_TEMP maps to SQL (4), whereas SHOP further down maps to 普通商品 (10).
        /// </summary>
        SqlServer = SQL, MSSQL = SQL, MsSql = SQL, SQL数据库 = SQL, SQLServer数据库 = SQL, SQLServer虚拟主机 = SQL, 数据库 = SQL, SHOP_TEMP = SQL,
        /// <summary>
        /// Product resolves to MySQL (5), while 产品 further down resolves to 普通商品 (10).
        /// </summary>
        MySql = MySQL, MySQL数据库 = MySQL, MySQL虚拟主机 = MySQL, Product = MySQL,
        Rent = 服务器租用, IDC_Rent = 服务器租用, IDC_RENT = 服务器租用, DRADEREX_Load = 服务器租用, 托管独立服务器 = 服务器租用, 服务器_租用 = 服务器租用, IDC = 服务器租用,
        TTS = 服务器托管, IDC_TTS = 服务器托管, IDC_TTSLoad = 服务器托管, 托管资源池 = 服务器托管, 服务器_跨境 = 服务器托管, Server = 服务器托管, 腾讯云_云主机 = 服务器托管,
        IDC_VPS = VPS, DRADEREX_Load_VPS = VPS, 托管云服务器 = VPS, 云主机 = VPS, PaaS = VPS, VPSType = VPS, VPSLine = VPS,
        SqlDb = 普通商品, PriceCC = 普通商品, Mall = 普通商品, 积分商品 = 普通商品, GameShop = 普通商品, 商品 = 普通商品, SHOP = 普通商品, 产品 = 普通商品,
        独立主机 = 独立服务器, DedicatedServer = 独立服务器, DedicatedServerGroup = 独立服务器, InternetServicesGroup = InternetServices,
        DedicatedLineGroup = DedicatedLine, IPDataServicesGroup = IPDataServices,
        /// <summary>
        /// Agent here means 会员级别 (-5); in APIUseType the name Agent means 在线支付接口.
        /// </summary>
        UserGrade = 会员级别, Member_Level = 会员级别, 代理等级 = 会员级别, Agent = 会员级别, 明细 = 会员级别,
        客户评价 = 成功案例, 文章分类 = 文章, 帮助类型 = 有问必答, 已下载文件 = 下载, 默认类型 = 默认
    }
}
