using DBUtility.Base;

namespace BLL
{
    public partial class Product : BllBase<DAL.Product, Model.Product> { }
    public partial class ProductPrice : BllBase<DAL.ProductPrice, Model.ProductPrice> { }
    public partial class Servers : BllBase<DAL.Servers, Model.Servers> { }
    public partial class SQLUser : BllBase<DAL.SQLUser, Model.SQLUser> { }
    public partial class Setting : BllBase<DAL.Setting, Model.Setting> { }
    public partial class VPath : BllBase<DAL.VPath, Model.VPath> { }
    public partial class SqlTemp : BllBase<DAL.SqlTemp, Model.SqlTemp> { }
    public partial class ShopTemp : BllBase<DAL.ShopTemp, Model.ShopTemp> { }
    public partial class SystemSN : BllBase<DAL.SystemSN, Model.SystemSN> { }
    public partial class TradeNO : BllBase<DAL.TradeNO, Model.TradeNO> { }
    public partial class Success : BllBase<DAL.Success, Model.Success> { }
    public partial class ShopUser : BllBase<DAL.ShopUser, Model.ShopUser> { }
    public partial class ScriptMaps : BllBase<DAL.ScriptMaps, Model.ScriptMaps> { }
    public partial class Service : BllBase<DAL.Service, Model.Service> { }
    public partial class ServiceContact : BllBase<DAL.ServiceContact, Model.ServiceContact> { }
    public partial class SysArticle : BllBase<DAL.SysArticle, Model.SysArticle> { }
    public partial class TaskPlan : BllBase<DAL.TaskPlan, Model.TaskPlan> { }
}
