namespace BLL
{
    /// <summary>
    /// 业务逻辑类 HostUser 。
    /// </summary>
    public class HostUser : DBUtility.Base.BllBase<DAL.HostUser, Model.HostUser>
    {
        public HostUser() { }
    }
}
