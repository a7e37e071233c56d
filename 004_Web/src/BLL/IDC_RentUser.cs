/*
 * Business layer for rent-user records, with every operation inherited from BllBase.
 */
namespace BLL
{
    public class IDC_RentUser : DBUtility.Base.BllBase<DAL.IDC_RentUser, Model.IDC_RentUser>
    {
        public IDC_RentUser()
        {
        }
    }
}
