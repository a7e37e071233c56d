/*
 * Business class for domain-suffix rows. Its replacement GetList joins each domain row to its
 * prices by DomainRoot and DomainType. That query serves per-agent, per-grade listings sorted by
 * Sorting, and a check of whether a DomainRoot and DomainType pair already exists.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace BLL
{
    /// <summary>
    /// 业务逻辑类 DomainList 。
    /// </summary>
    public class DomainList : DBUtility.Base.BllBase<DAL.DomainList, Model.DomainList>
    {
        public DomainList() { }
        #region 获取数据列表
        /// <summary>
        /// 根据网址参数,获取相关数据
        /// </summary>
        /// <param name="DomainType">去顶级类型</param>
        /// <param name="AgentUserId">代理商Id</param>
        /// <param name="UserGrade">代理商级别</param>
        /// <returns></returns>
        public DataRowCollection GetDomainList(int DomainType,int AgentUserId,int UserGrade)
        {
            string strWhere = "[Enable]=1";
            // With AgentUserId=5, DomainType=1 and UserGrade=2 this yields " and AgentUserId=5 and
            // DomainType=1 and Grade=2", which becomes the condition of the joined query.
            string strAnd = " and AgentUserId=" + AgentUserId + " and DomainType=" + DomainType + " and Grade=" + UserGrade;
            return GetList(strWhere, -1, strAnd, "Sorting").Tables[0].Rows;
        }
        #endregion
        #region 域名及其价格
        /// <summary>
        /// 域名(d,域名类型)连同各代理商、级别的价格(b)与后缀(c.PostFix)
        /// </summary>
        public new DataSet GetList(string selRow, int topNum, string condition, string order)
        {
            // selRow is not used. The left join keeps domains that have no price row, with null
            // price columns, and repeats a domain once per matching price row. The self-join c
            // exposes d's DomainRoot again under the name PostFix.
            return dal.GetList("brabenix_DomainList d left join brabenix_DomainPrice b on b.DomainRoot=d.DomainRoot and b.DomainType=d.DomainType join (select id, DomainRoot as PostFix from brabenix_DomainList) c on c.id=d.id", topNum, condition, order, "");
        }
        #endregion
        #region 是否存在该记录
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string DomainRoot, int DomainType)
        {
            // A null DomainRoot is treated as empty and single quotes are doubled, so "co'uk" is
            // matched as 'co''uk'. Any number of matches from one upward returns true.
            List<Model.DomainList> modelList = GetModelList(" DomainRoot='"+(DomainRoot ?? "").Replace("'", "''")+"' and DomainType="+DomainType);
            if (modelList.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
