/*
 * Business layer for TTS-user records; every operation comes from BllBase.
 */
namespace BLL
{
    public class IDC_TTSUser : DBUtility.Base.BllBase<DAL.IDC_TTSUser, Model.IDC_TTSUser>
    {
        public IDC_TTSUser()
        {
        }
    }
}
