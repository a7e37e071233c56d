namespace BLL
{
    /// <summary>
    /// 业务逻辑类 EvenLog 。
    /// </summary>
    public class EvenLog : DBUtility.Base.BllBase<DAL.EvenLog, Model.EvenLog>
    {
        public EvenLog() { }
    }
}
