/*
 * Business layer for rent records; all data access is inherited from BllBase.
 */
namespace BLL
{
    public class IDC_Rent : DBUtility.Base.BllBase<DAL.IDC_Rent, Model.IDC_Rent>
    {
        public IDC_Rent()
        {
        }
    }
}
