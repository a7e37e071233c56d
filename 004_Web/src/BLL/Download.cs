namespace BLL
{
    /// <summary>
    /// 业务逻辑类 Download 。
    /// </summary>
    public class Download : DBUtility.Base.BllBase<DAL.Download, Model.Download>
    {
        public Download() { }
    }
}
