/*
 * Business class for HostDomainBindVerify; every operation comes from BllBase.
 */
namespace BLL
{
    /// <summary>
    /// 业务逻辑类 HostDomainBindVerify 。
    /// </summary>
    public class HostDomainBindVerify : DBUtility.Base.BllBase<DAL.HostDomainBindVerify, Model.HostDomainBindVerify>
    {
        public HostDomainBindVerify() { }
    }
}
