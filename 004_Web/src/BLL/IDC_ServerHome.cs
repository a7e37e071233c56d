/*
 * Business layer for server-home records, with all access inherited from BllBase.
 */
namespace BLL
{
    public class IDC_ServerHome : DBUtility.Base.BllBase<DAL.IDC_ServerHome, Model.IDC_ServerHome>
    {
        public IDC_ServerHome()
        {
        }
    }
}
