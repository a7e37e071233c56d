/*
 * Inherits every AgentUserAPI data operation from BllBase, adding no members.
 */
using System.Web;
using CommonLib;
using DBUtility.Base;
using System.Data.OracleClient;
namespace BLL
{
    public  class AgentUserAPI : DBUtility.Base.BllBase<DAL.AgentUserAPI, Model.AgentUserAPI>
    {

    }
}
