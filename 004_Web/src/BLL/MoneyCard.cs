using DBUtility.Base;
using DAL;
using Model;

namespace BLL
{
    /// <summary>
    /// 卡密
    /// </summary>
    public class MoneyCard : BllBase<DAL.MoneyCard, Model.MoneyCard>
    {
    }
}
