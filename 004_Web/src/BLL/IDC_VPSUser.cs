/*
 * Business layer for VPS-user records; every operation comes from BllBase.
 */
namespace BLL
{
    public class IDC_VPSUser : DBUtility.Base.BllBase<DAL.IDC_VPSUser, Model.IDC_VPSUser>
    {
        public IDC_VPSUser()
        {
        }
    }
}
