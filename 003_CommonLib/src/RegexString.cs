namespace CommonLib
{
    /// <summary>
    /// 常用正则表达式
    /// </summary>
    public class RegexString
    {
        public const string RegEx_Domain = @"^([a-zA-Z0-9\u4e00-\u9fa5]([a-zA-Z0-9\u4e00-\u9fa5\-]{0,61}[a-zA-Z0-9\u4e00-\u9fa5])?\.)+[a-zA-Z\u4e00-\u9fa5]{2,10}$";
        /// <summary>
        /// 域名后缀(.com、.com.cn),可用逗号分隔多个
        /// </summary>
        public const string RegEx_DomainRoot = @"^(\.[a-zA-Z\u4e00-\u9fa5]{2,10})+(,(\.[a-zA-Z\u4e00-\u9fa5]{2,10})+)*$";
        /// <summary>
        /// 不带后缀的域名主体
        /// </summary>
        public const string RegEx_DomainName = @"^[a-zA-Z0-9\u4e00-\u9fa5]([a-zA-Z0-9\u4e00-\u9fa5\-]{0,61}[a-zA-Z0-9\u4e00-\u9fa5])?$";
        /// <summary>
        /// 主机上的绝对路径：盘符开头，或以斜杠开头的根路径
        /// </summary>
        public const string RegEx_WindowsPath = @"^([a-zA-Z]:)?[\\/][^:*?""<>|\r\n]*$";
        public const string RegEx_UrlPath = @"^/?[a-zA-Z0-9_\-]+(/[a-zA-Z0-9_\-]+)*/?$";
        public const string RegEx_FileSuffix = @"^\.?[a-zA-Z0-9]{1,10}$";
        public const string ReEx_MIMEValue = @"^[a-zA-Z0-9\-\+\.]+/[a-zA-Z0-9\-\+\.]+$";
        public const string Regex_EnUserName = @"^[a-zA-Z][a-zA-Z0-9_]{2,31}$";
        public const string Regex_UserName = @"^[a-zA-Z0-9_\u4e00-\u9fa5]{2,32}$";
        public const string Regex_SName = @"^[a-zA-Z][a-zA-Z0-9_]*$";
        public const string Regex_EMail = @"^[\w\-\.]+@[\w\-]+(\.[\w\-]+)+$";
        public const string Regex_Email = Regex_EMail;
        public const string Regex_Ip = @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$";
        public const string Regex_Zip = @"^\d{6}$";
        public const string Regex_Tel = @"^\d{3,4}-?\d{7,8}(-\d{1,6})?$";
        public const string Regex_Mobile = @"^1\d{10}$";
        public const string Regex_QQ = @"^[1-9]\d{4,11}$";
        /// <summary>
        /// 列表默认排序
        /// </summary>
        public const string Regex_Order_DESC = "id desc";
    }
}
