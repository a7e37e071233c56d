/*
 * Business layer for mail-template records, with all access inherited from BllBase.
 */
namespace BLL
{
    public class MailTemp : DBUtility.Base.BllBase<DAL.MailTemp, Model.MailTemp>
    {
        public MailTemp()
        {
        }
    }
}
