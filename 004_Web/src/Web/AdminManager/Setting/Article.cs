/*
 * Serves an admin page that lists, adds, edits and deletes articles belonging to the current agent
 * user, choosing the branch from the Action query parameter. Page_Load dispatches on Action; the
 * Add and Update branches, on POST, call Bind to check the SName and copy posted fields onto the
 * shared field ma. They then save through BLL.Article, clear the agent's Article and ArtClass
 * caches and show a message pointing back to Request.Path. Update loads ma before Bind runs, so
 * Bind sees the stored id and ReadCount. Any other Action builds a filter, fetches one page of 20
 * rows and renders them into ShowList and Pager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using BLL;
using System.Configuration;
using CommonLib;
namespace Web.AdminManager.Setting
{
    public class Article : PageBase
    {
        /// <summary>
        /// Business-layer object used for every article lookup, count, paged query, insert, update
        /// and delete on this page.
        /// </summary>
        BLL.Article ba = new BLL.Article();
        /// <summary>
        /// On Add this stays a freshly constructed model; on Update Page_Load replaces it with the
        /// stored record before Bind fills it in.
        /// </summary>
        protected Model.Article ma =new Model.Article();
       

        #region 页面变量


        protected string ShowList = "";
        /// <summary>
        /// Read from the query string when the page object is created; an empty or unknown value
        /// falls to the list branch.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, "");

        /// <summary>
        /// Every filter and cache key on this page includes this id.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();

        /// <summary>
        /// Set only by the list branch, from the request's ClassId.
        /// </summary>
        protected int ClassId;

        #endregion
        #region 对应网页控件
        protected System.Web.UI.HtmlControls.HtmlGenericControl ui_Edit;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_List;
        protected System.Web.UI.HtmlControls.HtmlTableCell Pager;
        #endregion
        /// <summary>
        /// Must run after ma is set for the current action, because the duplicate check and the
        /// ReadCount clamp read ma's existing values.
        /// </summary>
        protected void Bind()
        {
            string SName = CommonLib.GetRequest.GetString("SName", CommonLib.Method.Post, "");
            // An empty SName skips both the format check and the duplicate check.
            if (!string.IsNullOrEmpty(SName))
            {
                if (!CommonLib.Helper.CheckRegex(SName, CommonLib.RegexString.Regex_SName))
                {
                    Web.Lib.Fast.ShowMsg("操作失败", "文章标识只允许使用字母和数字组合", string.Empty);
                }
                // Single quotes are doubled before the value is placed in the filter, so O'x
                // becomes O''x.
                Model.Article adeMod = ba.GetModel("SName='" + SName.Replace("'", "''") + "'");
                // When editing, a match with the article's own id is allowed, so saving without
                // changing SName is not a conflict; when adding, any match counts as a duplicate.
                if (ma.id > 0)
                {
                    if (null!=adeMod && ma.id != adeMod.id)
                    {
                        Web.Lib.Fast.ShowMsg("操作失败", "此文章标识已存在!", "");
                    }
                }
                else
                {
                    if (null!=adeMod)
                    {
                        Web.Lib.Fast.ShowMsg("操作失败", "此文章标识已存在!", "");
                    }
                }
            }

            ma.TitleColor = CommonLib.GetRequest.GetString("TitleColor", CommonLib.Method.Post, "");
            ma.Title = CommonLib.GetRequest.GetString("Title", CommonLib.Method.Post, "");
            string ShowAddTime = CommonLib.GetRequest.GetString("ShowAddTime", CommonLib.Method.Get, "1");
            bool showAddTimeValue;
            // Accepts "true" or "false", otherwise only "1" means true; a missing value defaults
            // to "1" and gives true, while "0" gives false.
            ma.ShowAddTime = bool.TryParse(ShowAddTime, out showAddTimeValue) ? showAddTimeValue : ShowAddTime == "1";
            ma.SName = SName;
            ma.ClassId = Web.Lib.ClassHelper.GetSelectId(CommonLib.GetRequest.GetString("ClassId", CommonLib.Method.Post, "0"));
            ma.ArtContent = CommonLib.GetRequest.GetString("ArtContent", CommonLib.Method.Post, "");
            // A negative count becomes zero; on Update the stored count is kept as is.
            ma.ReadCount = ma.ReadCount >= 0 ? ma.ReadCount : 0;
            ma.AgentUserId = AgentUserId;
                 
        }

        protected void Page_Load(object sender, EventArgs e)
        {
              
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "Add":
                    ui_Edit.Visible = true;
                    
                    // A GET only shows the edit form; only a POST saves.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        Bind();
                        ba.Add(ma);

                        // Both caches are keyed by the agent id, so only this agent's cached
                        // article and class data is dropped after a write.
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("Article" + AgentUserId);
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("ArtClass" + AgentUserId);

                        Web.Lib.Fast.ShowMsg("操作成功", "添加文章成功", Request.Path);

                    }
                    break;
                case "Update":
                    ui_Edit.Visible = true;
                    // Filtering by agent as well as id means an id owned by another agent yields
                    // null and the not-found message.
                    ma =  ba.GetModel("AgentUserId="+AgentUserId+" and id=" + id);
                    if (ma == null)
                    {
                        Web.Lib.Fast.ShowMsg("操作失败", "此文章不存在!", Request.Path);
                        break;
                    }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        Bind();
                        ba.Update(ma);
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("Article" + AgentUserId);
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("ArtClass" + AgentUserId);
                        Web.Lib.Fast.ShowMsg("操作成功", "修改文章成功", Request.Path);

                    }
                    break;
                case "Delete":
                    // The delete filter also includes the agent, so only this agent's row can
                    // match.
                    ba.Delete("AgentUserId=" + AgentUserId + " and id=" + id);
                    Web.Lib.Cache.Cache_Base.ClearActiveCache("Article" + AgentUserId);
                    Web.Lib.Cache.Cache_Base.ClearActiveCache("ArtClass" + AgentUserId);
                    Web.Lib.Fast.ShowMsg("操作成功", "删除文章成功", Request.Path);

                    break;


                default:
                    {
                        string where = "AgentUserId=" + AgentUserId;
                        string SName = CommonLib.GetRequest.GetString("Keyword", CommonLib.Method.All, "");
                        ClassId = Web.Lib.ClassHelper.GetSelectId(CommonLib.GetRequest.GetString("ClassId", CommonLib.Method.All, "0"));
                        if (!string.IsNullOrEmpty(SName))
                        {
                            where += " and Title LIKE '%" + SName.Replace("'", "''") + "%'";
                        }
                        if (ClassId != 0)
                        {
                            where += " and ClassId=" + ClassId;
                        }

                        UI_List.Visible = true;
                        int Size = 20;
                        int totalcount = ba.GetRecordCount(where);
                        // Gives the two paging values later passed to GetModelListByPage, derived
                        // from the total count, the page size of 20 and the query parameter p.
                        int[] pa = Web.Lib.Fast.GetPagerIndex(totalcount, Size,"p");
                        // The pager links carry Keyword and ClassId so the filter stays the same
                        // from page to page.
                        Pager.InnerHtml = Web.Lib.Fast.GetPagerString(@"Article.aspx?Keyword=" +  Server.UrlEncode(SName) +"&ClassId="+ClassId,totalcount, Size, "p",@" class=""current""");

                        List<Model.Article> modelList = ba.GetModelListByPage(where, "id Desc", pa[0], pa[1]);
                        foreach (Model.Article mas in modelList)
                        {
                            ShowList += @"<tr>";
                            // The title and its colour are HTML-encoded, and the style attribute
                            // is written only when a colour is set.
                            ShowList += @"<td>" + @"<span "+(string.IsNullOrEmpty(mas.TitleColor)?"":"style=\"color:"+HttpUtility.HtmlEncode(mas.TitleColor)+";\"")+">"+ HttpUtility.HtmlEncode(mas.Title)+"</td>";
                            ShowList += @"<td>" + mas.SName + "</td>";
                            ShowList += @"<td>" + mas.AddTime + "</td>";
                            // Each row performs its own class lookup; when no class is found, the
                            // cell shows 无分类.
                            Model.AllClass ClMod = new BLL.AllClass().GetModel(mas.ClassId);
                            ShowList += @"<td>" + (ClMod== null? "无分类": ClMod.ClassName) + "</td>";
                            ShowList += @"<td>" + mas.ReadCount + "</td>";
                            // The delete link's onclick calls ConfirmScript with the prompt and
                            // then returns false, which cancels the link's own navigation.
                            ShowList += @"<td><a href=""Article.aspx?Action=Update&id=" + mas.id + @""">编辑</a>|<a href=""Article.aspx?Action=Delete&id=" + mas.id + @""" onclick=""ConfirmScript('确实要删除该文章吗？');return false;"">删除</a></td>";
                            ShowList += @"</tr>";
                        }
                    }
                    break;
            }


        }

    }
}
