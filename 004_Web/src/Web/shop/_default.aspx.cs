/*
 * Renders a product listing grouped by class. It looks up the class whose id is in the URL path,
 * then loads every product class that shares its ParentId. For each of those classes it counts the
 * matching V_Product rows, builds rewritten pager links and fetches one page of rows. productList
 * and productPageList get one entry per class, in the same order as typeList, so the template can
 * match them by index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CommonLib;
using Web.Lib;

namespace Web.shop
{
    /// <summary>
    /// 商品列表页
    /// </summary>
    public partial class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.Product bll = new BLL.Product();
            BLL.AllClass ac = new BLL.AllClass();

            int pageSize = GetRequest.GetInt32("pageSize", Method.UrlPath, 20);
            int id = GetRequest.GetInt32("id",  Method.UrlPath, 0);

            th.Put("news", new BLL.Article().GetList("", 10, "AgentUserId=" + this.AgentUserId + " order by Id Desc", "").Tables[0].Rows);//Article
            Model.AllClass model = ac.GetModel(id);

            if (model == null)
            {
                // The placeholder model is used when no class has that id, so the sibling query
                // and the template still get a model.
                model = new Model.AllClass { ClassName = "没找到分类相关信息" };
            }

            var classList =
                ac.GetList("ClassType = " + Enums.ClassType.商品.GetHashCode() + " And ParentId = " + model.ParentId).Tables
                    [0].Rows;
            th.Put("typeList", classList);

            th.Put("pageSize", pageSize);

            var dataList = new List<DataRowCollection>();

            var pageHtmlList = new List<string>();

            foreach (DataRow dr in classList)
            {
                #region 查询条件
                string where = "AgentUserId=" + AgentUserId + " and ClassType = " + Enums.ClassType.商品.GetHashCode();
                where += " and " + UserGrade + ">=UserGrade";
                #endregion

                // A ChildStr of exactly two single quotes adds no class filter, so that group
                // lists every product the grade filter allows.
                if (dr["ChildStr"].ToString() != "''")
                {
                    where += " and ClassId in (" + dr["ChildStr"] + ")";
                }

           
                int RecordCount = bll.GetRecordCount("V_Product", where);

                //IDC_Product

                #region 分页逻辑
                int[] pagerIndex = Fast.GetPagerIndex(RecordCount, pageSize, "page");
                // The links take the form /ss/List_{class id}_…_{pageSize}_, so the class and page
                // size travel in the path.
                string staticPageString = Fast.GetPagerStringByReWrite(
                    "/ss/List_" + dr["Id"] + "_", "_" + pageSize + "_",
                    RecordCount, pageSize, "page");
                pageHtmlList.Add(staticPageString);
                #endregion

                // The two pager bounds from GetPagerIndex limit GetListByPage to the current page,
                // newest Id first.
                dataList.Add(bll.GetListByPage("V_Product", where, "Id DESC", pagerIndex[0], pagerIndex[1]).Tables[0].Rows);
            }

            th.Put("productList", dataList);
            th.Put("productPageList", pageHtmlList);

            {
                th.Put("model", model);    //AllClass
                th.Put("childrenList", ac.GetList("ClassType = " + (int)Enums.ClassType.商品).Tables[0].Rows);//AllClass
                th.Display("/shop/_default.aspx");
            }

    
        }
    }
}
