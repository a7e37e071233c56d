namespace BLL
{
    /// <summary>
    /// 业务逻辑类 Comment 。
    /// </summary>
    public class Comment : DBUtility.Base.BllBase<DAL.Comment, Model.Comment>
    {
        public Comment() { }
    }
}
