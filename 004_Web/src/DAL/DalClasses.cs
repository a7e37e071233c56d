using DBUtility.Base;

namespace DAL
{
    // 每个实体一个数据访问类,表名为 brabenix_+实体名,操作都来自DalBase
    public class APISetting : DalBase<Model.APISetting> { }
    public class Ad : DalBase<Model.Ad> { }
    public class AdPlace : DalBase<Model.AdPlace> { }
    public class AgentUserAPI : DalBase<Model.AgentUserAPI> { }
    public class Agreement : DalBase<Model.Agreement> { }
    public class AllClass : DalBase<Model.AllClass> { }
    public class AppPoolTemp : DalBase<Model.AppPoolTemp> { }
    public class AppPoolUser : DalBase<Model.AppPoolUser> { }
    public class Article : DalBase<Model.Article> { }
    public class CT : DalBase<Model.CT> { }
    public class Comment : DalBase<Model.Comment> { }
    public class DefaultExTemp : DalBase<Model.DefaultExTemp> { }
    public class DomainInto : DalBase<Model.DomainInto> { }
    public class DomainList : DalBase<Model.DomainList> { }
    public class DomainPrice : DalBase<Model.DomainPrice> { }
    public class DomainUser : DalBase<Model.DomainUser> { }
    public class Download : DalBase<Model.Download> { }
    public class EvenLog : DalBase<Model.EvenLog> { }
    public class HostDomainBindVerify : DalBase<Model.HostDomainBindVerify> { }
    public class HostTemp : DalBase<Model.HostTemp> { }
    public class HostUser : DalBase<Model.HostUser> { }
    public class IDC_Box : DalBase<Model.IDC_Box> { }
    public class IDC_CPT : DalBase<Model.IDC_CPT> { }
    public class IDC_CPU : DalBase<Model.IDC_CPU> { }
    public class IDC_DDR : DalBase<Model.IDC_DDR> { }
    public class IDC_MCT : DalBase<Model.IDC_MCT> { }
    public class IDC_Rent : DalBase<Model.IDC_Rent> { }
    public class IDC_RentUser : DalBase<Model.IDC_RentUser> { }
    public class IDC_SATA : DalBase<Model.IDC_SATA> { }
    public class IDC_ServerHome : DalBase<Model.IDC_ServerHome> { }
    public class IDC_TTS : DalBase<Model.IDC_TTS> { }
    public class IDC_TTSUser : DalBase<Model.IDC_TTSUser> { }
    public class IDC_VPS : DalBase<Model.IDC_VPS> { }
    public class IDC_VPSUser : DalBase<Model.IDC_VPSUser> { }
    public class MailTemp : DalBase<Model.MailTemp> { }
    public class MailUser : DalBase<Model.MailUser> { }
    public class Member : DalBase<Model.Member> { }
    public class Message : DalBase<Model.Message> { }
    public class MoneyCard : DalBase<Model.MoneyCard> { }
    public class MoneyLog : DalBase<Model.MoneyLog> { }
    public class MySQLUser : DalBase<Model.MySQLUser> { }
    public class MySqlTemp : DalBase<Model.MySqlTemp> { }
    public class Order : DalBase<Model.Order> { }
    public class OrderRenew : DalBase<Model.OrderRenew> { }
    public class Product : DalBase<Model.Product> { }
    public class ProductPrice : DalBase<Model.ProductPrice> { }
    public class SQLUser : DalBase<Model.SQLUser> { }
    public class ScriptMaps : DalBase<Model.ScriptMaps> { }
    public class Servers : DalBase<Model.Servers> { }
    public class Service : DalBase<Model.Service> { }
    public class ServiceContact : DalBase<Model.ServiceContact> { }
    public class Setting : DalBase<Model.Setting> { }
    public class ShopTemp : DalBase<Model.ShopTemp> { }
    public class ShopUser : DalBase<Model.ShopUser> { }
    public class SqlTemp : DalBase<Model.SqlTemp> { }
    public class Success : DalBase<Model.Success> { }
    public class SysArticle : DalBase<Model.SysArticle> { }
    public class SystemSN : DalBase<Model.SystemSN> { }
    public class TaskPlan : DalBase<Model.TaskPlan> { }
    public class Template : DalBase<Model.Template> { }
    public class TradeNO : DalBase<Model.TradeNO> { }
    public class VPath : DalBase<Model.VPath> { }
}
