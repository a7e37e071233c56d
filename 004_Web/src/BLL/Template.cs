/*
 * Inherits every Template data operation from BllBase, adding no members.
 */
using DBUtility.Base;
using CommonLib;

namespace BLL
{
    public  class Template : BllBase<DAL.Template, Model.Template>
	{
    }
}
