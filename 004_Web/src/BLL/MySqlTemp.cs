using DBUtility.Base;

namespace BLL
{
    /// <summary>
    /// Mysql账号模板
    /// </summary>
    public class MySqlTemp : BllBase<DAL.MySqlTemp, Model.MySqlTemp>
    {
    }
}
