/*
 * Gives Model.MessageSender records the table access of DalBase, adding no members of its own.
 */
using DBUtility.Base;

namespace BLL
{
    public class MessageSender : DalBase<Model.MessageSender>
    {
         
    }
}
