/*
 * Business class for DefaultExTemp; all operations come from BllBase.
 */
namespace BLL
{
    /// <summary>
    /// 业务逻辑类 DefaultExTemp 。
    /// </summary>
    public class DefaultExTemp : DBUtility.Base.BllBase<DAL.DefaultExTemp, Model.DefaultExTemp>
    {
        public DefaultExTemp() { }
    }
}
