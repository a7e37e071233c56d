/*
 * Business layer for mail-user records, with all access inherited from BllBase.
 */
namespace BLL
{
    public class MailUser : DBUtility.Base.BllBase<DAL.MailUser, Model.MailUser>
    {
        public MailUser()
        {
        }
    }
}
