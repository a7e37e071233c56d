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
        域名接口 = 2
    }
}
