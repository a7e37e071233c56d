namespace CommonLib.API
{
    /// <summary>
    /// 域名注册的API接口
    /// </summary>
    public enum Pro_APIType
    {
        /// <summary>
        /// Registrar APIs for APIUseType 域名接口. The numbers are stored, so never renumber them.
        /// </summary>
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
        耐思尼克 = 12
    }
}
