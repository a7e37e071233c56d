/*
 * Business layer for TTS records; every operation comes from BllBase.
 */
namespace BLL
{
    public class IDC_TTS : DBUtility.Base.BllBase<DAL.IDC_TTS, Model.IDC_TTS>
    {
        public IDC_TTS()
        {
        }
    }
}
