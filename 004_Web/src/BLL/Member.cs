/*
 * Looks up members in three ways: by user name within the current agent, returning the first match
 * or null; by id, returning the user name; and by id, returning the member's agent id.
 * ExistUserName reuses the name lookup, so its check is limited to the same agent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace BLL
{
    public class Member : DBUtility.Base.BllBase<DAL.Member, Model.Member>
    {
        public Member()
        {
        }
        /// <summary>
        /// 根据用户名查询是否存在用户
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public Model.Member GetModelBuyUserName(string UserName)
        {
            // The name passes through Common.ClearStr, a null result becomes empty, and each
            // single quote is doubled, so a cleared value O'Neil is written as 'O''Neil' in the
            // filter; the AgentUserId condition keeps matches to the agent from
            // SysApplication.AgentUser().
            List<Model.Member> ls = GetModelList("UserName='" + (Common.ClearStr(UserName) ?? "").Replace("'", "''") + "' and AgentUserId=" + SysApplication.AgentUser() + "");
            // No match gives null, which ExistUserName reads as a free name; when several rows
            // match, only ls[0] is returned.
            if (ls.Count <= 0)
            {
                return null;
            }
            else
            {
                return ls[0];
            }
        }
        /// <summary>
        /// 根据用户id 找出用户名
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public string GetUserNameById(int Id)
        {
            // Unlike the other lookups, this uses a new Member instance and a filter-string
            // GetModel call; a missing id gives an empty string, not null.
            Model.Member Model = new Member().GetModel("id="+Id+"");
            if (Model != null)
            {
                return Model.UserName; ;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 根据当前用户获取最高级id
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public int GetMastUserId(int UserId)
        {
            Model.Member Model = GetModel(UserId);
            if (Model != null)
            {
                return Model.AgentUserId;
            }
            else
            {
                // A missing member falls back to agent id 1 instead of raising an error.
                return 1;
            }
        }
        /// <summary>
        /// 查询用户在用户表里面是不是已经存在
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public bool ExistUserName(string UserName)
        {
            //拿用户名查询用户
            Model.Member Model = GetModelBuyUserName(UserName);
            // Existence here means existence under the current agent, as GetModelBuyUserName
            // applies the AgentUserId filter.
            if (Model == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
