namespace CommonLib.API
{
    /// <summary>
    /// API对应服务种类
    /// </summary>
    public enum APIUseType
    {
        /// <summary>
        /// 对应 CommonLib.API.Pay_APIType API的名称
        /// </summary>
        在线支付接口 = 1,
        /// <summary>
        /// 对应 CommonLib.API.Pro_APIType API的名称
        /// </summary>
        域名接口 = 2,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        PayOnline = 在线支付接口, 支付平台 = 在线支付接口, 域名 = 域名接口, DomainChecker = 域名接口, 接入商使用 = 域名接口, 能用 = 域名接口, Provider = 域名接口, Agent = 在线支付接口
    }
}
