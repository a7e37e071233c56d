using DBUtility.Base;
using CommonLib;

namespace BLL
{
    /// <summary>
    /// 接入商APP下载通道业务逻辑
    /// </summary>
    public class AppPoolUser : BllBase<DAL.AppPoolUser, Model.AppPoolUser>
    {

    }
}
