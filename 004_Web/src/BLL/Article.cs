/*
 * Business class for articles built on BllBase. GetArticleList loads the class record through
 * AllClass and places its ChildStr inside an IN clause. It then asks GetList for 30 rows of that
 * agent, ordered by id descending.
 */
using System.Data;

namespace BLL
{
    /// <summary>
    /// 业务逻辑类 Article 。
    /// </summary>
    public class Article : DBUtility.Base.BllBase<DAL.Article, Model.Article>
    {
        public Article() { }
        #region 获取数据列表
        /// <summary>
        /// 根据网址参数,获取相关数据
        /// </summary>
        /// <param name="ClassId">栏目Id</param>
        /// <param name="AgentUserId">代理商Id</param>
        /// <returns></returns>
        public DataRowCollection GetArticleList(int ClassId, int AgentUserId)
        {
            AllClass bll = new AllClass();
            string ChildStr = bll.GetModel(ClassId).ChildStr; 
            return GetList("", 30, " ClassId in (" +ChildStr+ ") and AgentUserId=" + AgentUserId, "id desc").Tables[0].Rows;
        }
        #endregion

    }
}
