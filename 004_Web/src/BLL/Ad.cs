using DBUtility.Base;
using CommonLib;

namespace BLL
{
    /// <summary>
    /// 图片业务逻辑
    /// </summary>
    public class Ad : BllBase<DAL.Ad, Model.Ad>
    {
    }
}
