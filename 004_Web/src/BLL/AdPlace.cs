/*
 * Inherits every AdPlace data operation from BllBase, adding no members.
 */
namespace BLL
{
    public  class AdPlace:DBUtility.Base.BllBase<DAL.AdPlace,Model.AdPlace>
    {
    }
}
