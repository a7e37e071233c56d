namespace BLL
{
    // 拼SQL用的列名(与Model中DbProperty的列名一致)和表名(brabenix_+实体名,同DalBase)
    public class AllClass_Attr { public const string _ClassType = "ClassType"; }
    public class Article_Attr { public const string _AgentUserId = "AgentUserId", _ClassId = "ClassId"; }
    public class Comment_Attr { public const string _IsAudit = "IsAudit", _ProductId = "ProductId"; }
    public class DomainUser_Attr
    {
        public const string _Id = "id", _UserId = "UserId", _Attr = "Attr", _ClassType = "ClassType", _IsEnable = "IsEnable", _Odomain = "Odomain", _tldomain = "tldomain";
    }
    public class HostUser_Attr { public const string _Id = "id", _UserId = "UserId", _ExpireDate = "ExpireDate", _HostProId = "HostProId", _IsSql = "IsSql"; }
    public class Member_Attr { public const string _Id = "id", _Email = "Email", _AppKey = "AppKey", _IsOpen = "IsOpen"; }
    public class MySQLUser_Attr
    {
        public const string ServerId = "ServerId", LoginPass = "LoginPass", PresentClassType = "FreeClassType", PresentControlId = "FreeControlId",
            IsPresent = "IsPresent", PresentSvr = "PresentSvr", DateType = "DateType", Time = "Time";
    }
    public class SQLUser_Attr { public const string IsFree = "IsFree"; }
    public class Product_Attr { public const string _Id = "id", _ClassId = "ClassId", _Servers = "PlaceIds"; }
    public class ProductPrice_Attr
    {
        public const string _table = CommonLib.Configs.TablePrefix + "ProductPrice", _AgentUserId = "AgentUserId", _PriceType = "PriceType",
            _ProductId = "PriceId", _ProductGrade = "UserGrade", _TimeType = "PriceType";
    }
    public class ProductType_Attr { public const string _table = CommonLib.Configs.TablePrefix + "AllClass", _Id = "id", _Name = "ClassName"; }
    public class Servers_Attr { public const string _Id = "id"; }
    public class SiteSetting_Attr { public const string MailTemp = "MailTemplate", MailReceiveAddress = "AdminMail"; }
}
