using DBUtility.Base;

namespace BLL
{
    /// <summary>
    /// mysql用户表
    /// </summary>
    public class MySQLUser : BllBase<DAL.MySQLUser, Model.MySQLUser>
    {
    }
}
