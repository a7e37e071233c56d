namespace BLL
{
    /// <summary>
    /// 业务逻辑类 HostTemp 。
    /// </summary>
    public class HostTemp : DBUtility.Base.BllBase<DAL.HostTemp, Model.HostTemp>
    {
        public HostTemp() { }
    }
}
