/*
 * Business layer for message records, with all access inherited from BllBase.
 */
namespace BLL
{
    public class Message : DBUtility.Base.BllBase<DAL.Message, Model.Message>
    {
        public Message()
        {
        }
    }
}
