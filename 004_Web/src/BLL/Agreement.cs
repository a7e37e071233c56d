/*
 * Inherits every Agreement data operation from BllBase, adding no members.
 */
using System.Web;
using CommonLib;
using DBUtility.Base;
using System.Data.OracleClient;
using Model;
using DAL;
namespace BLL
{
	public  class Agreement:DBUtility.Base.BllBase<DAL.Agreement,Model.Agreement>
	{
    }
}
