/*
 * Business layer for VPS records; every operation comes from BllBase.
 */
namespace BLL
{
    public class IDC_VPS : DBUtility.Base.BllBase<DAL.IDC_VPS, Model.IDC_VPS>
    {
        public IDC_VPS()
        {
        }
    }
}
