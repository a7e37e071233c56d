namespace BLL
{
    /// <summary>
    /// 业务逻辑类 CT 。
    /// </summary>
    public class CT : DBUtility.Base.BllBase<DAL.CT, Model.CT>
    {
        public CT() { }
    }
}
