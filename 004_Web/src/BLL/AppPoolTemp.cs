using DBUtility.Base;
using CommonLib;

namespace BLL
{
    /// <summary>
    /// 代查业务逻辑
    /// </summary>
    public class AppPoolTemp : BllBase<DAL.AppPoolTemp, Model.AppPoolTemp>
    {

    }
}
