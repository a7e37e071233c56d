namespace BLL
{
    /// <summary>
    /// 业务逻辑类 DomainPrice 。
    /// </summary>
    public class DomainPrice : DBUtility.Base.BllBase<DAL.DomainPrice, Model.DomainPrice>
    {
        public DomainPrice() { }
    }
}
