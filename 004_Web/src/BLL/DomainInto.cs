using DBUtility.Base;
using CommonLib;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
namespace BLL
{
    /// <summary>
    /// 渠道业务逻辑
    /// </summary>
    public class DomainInto : BllBase<DAL.DomainInto, Model.DomainInto>
    {
    }
}
