namespace CommonLib.API
{
    /// <summary>
    /// 域名注册接口使用的常量
    /// </summary>
    public class APIConstant
    {
        public const string xml_Entity = "entity";
        public const string xml_Person = "person";
        public const string xml_Unit = "unit";
        public const string DomainRoot_CN = ".cn";
        public const string DomainRoot_HK = ".hk";
        public const string AppState_YES = "yes";
    }

    /// <summary>
    /// 域名查询结果
    /// </summary>
    public enum Pro_DomainState
    {
        不可用 = 0,
        可用域名 = 1
    }
}
