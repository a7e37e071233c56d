namespace CommonLib
{
    /// <summary>
    /// 订单号等使用的时间格式
    /// </summary>
    public class Globals
    {
        public const string DDTT = "yyyyMMddHHmmssffff";
    }

    public class ConstSQL
    {
        public const string DateTime_Simple = Globals.DDTT;
    }

    public class Config
    {
        public const string DESKey = Helper.DESKey;
    }

    public class Configs
    {
        /// <summary>
        /// 数据表前缀(与DalBase的表名一致)
        /// </summary>
        public const string TablePrefix = "brabenix_";
    }

    /// <summary>
    /// 域名编码(DomainUser.DomainENC)的取值
    /// </summary>
    public class ServerRes
    {
        public const string DomainENCEN = "英文域名";
        public const string DomainENCZH = "中文域名";
        public const string DomainENCTW = "繁体中文域名";
    }

    /// <summary>
    /// 模板变量名
    /// </summary>
    public class StringPkg
    {
        public const string xml_productdr = "productdr";
        public const string xml_servers = "servers";
        public const string xml_datalist = "datalist";
        public const string xml_datalist2 = "datalist2";
        public const string xml_classmodel = "classmodel";
        public const string xml_aside_alllistdr = "aside_alllistdr";
        public const string xml_productprice = "productprice";
    }

    public class Domain_validate
    {
        /// <summary>
        /// 中文域名转为Punycode(xn--)形式
        /// </summary>
        public static string Punycode_Encode(string domain)
        {
            return new System.Globalization.IdnMapping().GetAscii(domain);
        }
    }
}
