/*
 * Shows one page of the current agent's articles, optionally narrowed to a class and a title
 * keyword, together with the article class list and paging links.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Article
{
    public class _default : Web.Lib.PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected string StrStypeId = "page";

        protected void Page_Load(object sender, EventArgs e)
        {
            string Keyword = CommonLib.GetRequest.GetString("Keyword", CommonLib.Method.All, "");
            // The keyword goes through CommonLib.Helper.SafeStr here and has its quotes doubled
            // below before it enters the LIKE clause.
            Keyword = CommonLib.Helper.SafeStr(Keyword);
            int ClassId = CommonLib.GetRequest.GetInt32("Id", CommonLib.Method.Get, 0);
            int PageSize = CommonLib.GetRequest.GetInt32("PageSize", CommonLib.Method.Get, 20);
            th.Put("PageSize", PageSize);
            BLL.AllClass allClass = new BLL.AllClass();
            // With no Id the class id is 0; when no class is found, a new AllClass model stands in
            // so later property reads work on a non-null object.
            Model.AllClass uclass = allClass.GetModel(ClassId);
            if (uclass == null)
                uclass = new Model.AllClass();
            th.Put("Class", uclass);
            th.Put("ClassArray", allClass.GetList("ClassType="+((int)CommonLib.Enums.ClassType.文章).ToString()).Tables[0].Rows);
            BLL.Article bll = new BLL.Article();
            string strWhere = "AgentUserId=" + AgentUserId;
            // The class filter applies only for a non-zero class id and uses the id list in its
            // ChildStr.
            if (uclass.id != 0)
                strWhere += " and ClassId in(" + uclass.ChildStr + ")";
            if (!string.IsNullOrEmpty(Keyword))
                strWhere += " and Title like '%" + Keyword.Replace("'", "''") + "%'";
            // The count comes first because GetPagerIndex needs it to produce the start and end
            // rows passed to GetListByPage.
            int Recount = bll.GetRecordCount(strWhere);
            int[] page = Web.Lib.Fast.GetPagerIndex(Recount, PageSize, StrStypeId);
            DataRowCollection list = bll.GetListByPage(strWhere, "id asc,Addtime desc", page[0], page[1]).Tables[0].Rows;
            th.Put("_list", list);
            th.Put("pager", Web.Lib.Fast.GetPagerStringByReWrite("Web/Article/list.aspx?Id=" + uclass.id + "&PageSize=", "&PageSize=" + PageSize + "&Keyword=" + Keyword, Recount, PageSize, StrStypeId, ""));
            th.Put("Keyword", Keyword);
            th.Display(WebTemplate.Article_list);
        }
    }
}
