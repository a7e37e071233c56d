/*
 * Renders one article page: it reads typeid from the query string, loads the article with that id
 * that belongs to the current agent, and passes it, together with every SysArticleType name and
 * number, to the about_show.html template through th, which the base class builds in its
 * constructor.
 */
using System;
using Web.Lib;
using Model;
using BLL;
using CommonLib;

namespace Web.About
{
    public partial class show : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// 获得页面加载事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or non-numeric typeid becomes 0.
            int typeid = GetRequest.GetInt32("typeid", CommonLib.Method.get, 0);//列表源数据读取类型
            BLL.SysArticle BLL_Article = new BLL.SysArticle();
            Model.SysArticle Model_Article = BLL_Article.GetModel("Id=" + typeid +
                " and agentuserid=" + AgentUserId);
            // The lookup needs both the id and this agent's AgentUserId to match; when no row
            // matches, a 404 error is shown.
            if (Model_Article == null) Lib.Fast.ShowHttpError(404);

            th.Put("列表标识", typeid);
            th.Put("文章模型", Model_Article);
            var List = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            foreach (var str in System.Enum.GetNames(typeof(CommonLib.Enums.SysArticleType)))
            {
                var Dictionary = new System.Collections.Generic.Dictionary<string, string>();
                Dictionary.Add("AritleName", System.Enum.Parse(typeof(CommonLib.Enums.SysArticleType), str).ToString());
                // For an int-based enum, GetHashCode returns the member's numeric value, so
                // AritleType holds the number that goes with AritleName.
                Dictionary.Add("AritleType", System.Enum.Parse(typeof(CommonLib.Enums.SysArticleType), str).GetHashCode().ToString());
                List.Add(Dictionary);
            }
            th.Put("帮助列表", List);
            th.Display("about_show.html");
        }
    }
}
