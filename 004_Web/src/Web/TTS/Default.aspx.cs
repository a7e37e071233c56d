/*
 * Builds the product listing page for the 腾讯云_云主机 class type and renders it through the th
 * template object. It resolves the requested class by "id", with a placeholder when none is found.
 * It then loads each sibling class under the same parent and, for each, a product count, pager
 * links and one page of products. Finally it pages the products of the requested class itself.
 * Every product query is limited to the current AgentUserId and UserGrade.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Web.TTS
{
    public partial class Default : Web.Lib.PageBase
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            BLL.Product bll_pro = new BLL.Product();
            BLL.AllClass bll = new BLL.AllClass();
            #region  rewrite
            // "p" defaults to 20. The value goes to the pager helpers as their second argument and
            // into each page link's suffix, so every link built below carries it.
            int pluspage = CommonLib.GetRequest.GetInt32("p", CommonLib.Method.QueryString, 20);
            int classid = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.QueryString, 0);
            #endregion
            // Sidebar feed: at most 30 of this agent's articles, newest AddTime first.
            th.Put("rss", new BLL.Article().GetList("", 30, " AgentUserId=" + this.AgentUserId, " AddTime desc").Tables[0].Rows);
            //当前栏目
            Model.AllClass classModel = bll.GetModel(classid);
            //默认模拟数据
            if (classModel == null)
            {
                // A class id with no match still renders the page, under a placeholder name.
                // ParentId and ChildStr are then read from this new model.
                classModel = new Model.AllClass();
                classModel.ClassName = "[模拟数据]";
            }

            //顶级分类
            System.Data.DataRowCollection classList = bll.GetList(" ClassType=" + CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode() + " and ParentId=" + classModel.ParentId).Tables[0].Rows;
            // The sidebar lists the current class and its siblings: classes of this type that
            // share its ParentId.
            th.Put("sidebarClassList", classList);
            th.Put("p", pluspage);
            // listm and listp are filled in step with classList, so entry i of each belongs to the
            // i-th sibling class.
            List<DataRowCollection> listm = new List<DataRowCollection>();
            List<string> listp = new List<string>();
            //遍历顶级分类，通过分类获取产品
            foreach (DataRow row in classList)
            {
                // The placeholders are the column list, the filter, the LIMIT offset and the row
                // count.
                string sql = "select {0} from V_Product where {1} order by Orders limit {2},{3}";
                string where = string.Format(" AgentUserId={0} and ClassType={1} and UserGrade={2}", AgentUserId, CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode(), UserGrade);
                string childstr = row["ChildStr"].ToString();
                // sqlnum holds the same filter as where, so the count and the page query cover the
                // same rows.
                string sqlnum = string.Format(" AgentUserId={0} and ClassType={1} and UserGrade={2}", AgentUserId, CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode(), UserGrade);
                // A ChildStr of "0" adds no class filter. Any other value is spliced in as the
                // comma list for the IN clause.
                if (childstr != "0")
                {
                    where += @" and ClassId in (" + childstr + ")";
                    sqlnum += @" and ClassId in (" + childstr + ")";
                }
                int recordCount = bll_pro.GetRecordCount(@" V_Product", sqlnum);
                int[] pagerindex = Web.Lib.Fast.GetPagerIndex(recordCount, pluspage, "<<");
                // Links follow "/list{classId}-…-{p}.htm", so they point at that sibling class's
                // own listing.
                string pagerstr = Web.Lib.Fast.GetPagerStringByReWrite("/list" + row["id"] + "-", "-" + pluspage + @".htm", recordCount, pluspage, "<<", ">>");

                listp.Add(pagerstr);
                // pagerindex holds a 1-based, inclusive start and end. For example, {21,40}
                // becomes LIMIT 20,20.
                sql = string.Format(sql, " * ", where, pagerindex[0] - 1, pagerindex[1] - pagerindex[0] + 1);

                listm.Add(bll_pro.GetListBySQL(sql).Tables[0].Rows);
            }

            th.Put("allproduct", listm);
            th.Put("ps1", listp);
            #region 


            {

                {
                    {
                        {
                            {
                                // This block repeats the count and pager for the requested class
                                // alone, using its own ChildStr.
                                string sqlnum2 = @" AgentUserId=" + this.AgentUserId;
                                sqlnum2 += " and ClassType=" + CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode() + " and UserGrade=" + UserGrade;
                                if (classModel.ChildStr != "0")
                                {
                                    sqlnum2 += @" and ClassId in (" + classModel.ChildStr + ")";
                                }

                                int recordCount = bll_pro.GetRecordCount(@" V_Product", sqlnum2);
                                int[] pagerindex = Web.Lib.Fast.GetPagerIndex(recordCount, pluspage, "<<");
                                string pagerstr = Web.Lib.Fast.GetPagerStringByReWrite("/list" + classid + "-", "-" + pluspage + @".htm", recordCount, pluspage, "<<", ">>");

                                th.Put("pager", pagerstr);

                                // GetListByPage receives the 1-based start and end directly, with
                                // no LIMIT conversion.
                                th.Put("producList", bll_pro.GetListByPage(" V_Product", " * ", sqlnum2, "", pagerindex[0], pagerindex[1]).Tables[0].Rows);
                                th.Put("classModel", classModel);
                                th.Put("classall", bll.GetList(" ClassType=" + CommonLib.Enums.ClassType.腾讯云_云主机.GetHashCode()).Tables[0].Rows);
                                // The template is rendered only after every value has been put.
                                th.Display("/ordereForm/TTS/TTS-index.html");
                            }
                        }
                    }
                }
            }


            #endregion
        }
    }
}
