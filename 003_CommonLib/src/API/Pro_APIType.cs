/*
 * Numbers the domain registration APIs 1 to 12, then adds web aliases: none is 0, codes 13 to 33
 * are new entries, and the rest share a value with a numbered entry, so turning such a value back
 * into text gives only one of its names.
 */
namespace CommonLib.API
{
    /// <summary>
    /// 域名注册的API接口
    /// </summary>
    public enum Pro_APIType
    {
        北京新网 = 1,
        中国万网 = 2,
        新网互联 = 3,
        清竹科技 = 4,
        中国数据 = 5,
        爱名网 = 6,
        西部数码 = 7,
        新视野 = 8,
        阳光互联 = 9,
        七彩科技 = 10,
        北京电信通 = 11,
        耐思尼克 = 12,

        /// <summary>
        /// Web使用的别名，与上面同义的取同一值;没有同义的取新值
        /// </summary>
        none = 0, WeiYuan = 13, Com = 14, Cn = 15, GoDaddy = 16, Aliyun = 17, DnsPod = 18, Moe = 19, CnnicCn = 20, DnsLa = 21, EDNS = 22, Dnspai = 23, LtdNameApi = 24,
        XINNET = 北京新网, Domain = 北京新网, NETCN = 中国万网, 域名 = 中国万网, DNSCOM = 新网互联, QZSYS = 清竹科技, EnCompany = 清竹科技,
        ZGSJ = 中国数据, chinatopdomains = 中国数据, w22 = 爱名网, w22cn = 爱名网, WEST = 西部数码, DomainAPI = 西部数码,
        SUNDNS = 新视野, 卓顶 = 新视野, YH = 阳光互联, 域名API_yunhostingAPI = 阳光互联, Q925 = 七彩科技, q925cc = 七彩科技,
        X4Y = 北京电信通, x4y = 北京电信通, NICENIC = 耐思尼克, DomainCn = 耐思尼克,
        /// <summary>
        /// Values 25 to 33 continue the new-value sequence after LtdNameApi 24 on the earlier alias
        /// line.
        /// </summary>
        AllBetsAPI = 25, PTAPI = 26, OGAPI = 27, NewAGAPI = 28, NewBBINAPI = 29, KYAPI = 30, IMAPI = 31, SBOAPI = 32, FTAPI = 33
    }
}
