/*
 * Renders the shop template listing page: it loads the class chosen by the ClassID query value,
 * builds a product list and pager for each sibling template class, and then builds a paged product
 * list for the chosen class itself. Each result is handed to the template engine through th.Put
 * under a fixed key, and th.Display renders shop/ImgList.html only after every key is set. All
 * filters include the current AgentUserId and UserGrade, so each agent and grade sees only its own
 * products.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Data;
using Web.Lib;
namespace Web.SQL
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var bll = new BLL.Product();
            var bllClass = new BLL.AllClass();
            // Page size defaults to 20 and the class id defaults to 0 when the query values are
            // absent.
            var ps = GetRequest.GetInt32("ps", Method.Get, 20);
            var classid = GetRequest.GetInt32("ClassID", Method.Get, 0);
            var bNews = new BLL.Article();
            th.Put("newsArt", bNews.GetList("", 30, "AgentUserId=" + AgentUserId + " And ClassID in (33)", "").Tables[0].Rows);

            // When no class matches, a placeholder class named 默认 is used so the rest of the page
            // still has a Model to read.
            var model = bllClass.GetModel(classid);
            if (model == null)
            {
                model = new Model.AllClass();
                model.ClassName = "默认";
            }

            //shopTemp
            {
                var tmp = bllClass.GetList("ClassType=" + ((int)Enums.ClassType.SHOP_TEMP).ToString() + " And ParentId=" + model.ParentId);
                var data = tmp.Tables[0].Rows;
                th.Put("shopTemp", data);
                th.Put("ps", ps);

                // rows and prs are filled in step, so index i in each belongs to the i-th shopTemp
                // row.
                var rows = new List<DataRowCollection>();
                var prs = new List<string>();
                foreach (DataRow item in data)
                {
                    string strSql = "select * from V_Product where {1}";
                    string listSql = "AgentUserId={0} And ClassType={1} And UserGrade={2}";
                    string countSql = "";
                    listSql = string.Format(listSql, AgentUserId, Enums.ClassType.SHOP_TEMP.GetHashCode(), UserGrade);
                    countSql = string.Format("AgentUserId={0} And ClassType={1} And UserGrade={2}", AgentUserId, Enums.ClassType.SHOP_TEMP.GetHashCode(), UserGrade);
                    string cond = item["ChildStr"].ToString();
                    // A ChildStr of "0" adds no class filter, so the block then lists every
                    // template product for the agent and grade.
                    if (cond != "0")
                    {
                        listSql = listSql + " And ClassId in (" + cond + ")";
                        countSql = countSql + " And ClassId in (" + cond + ")";
                    }

                    int allcount = bll.GetRecordCount("V_Product", countSql);


                    int[] resPageInfo = Fast.GetPagerIndex(allcount, ps, "page");
                    string pagerString = Fast.GetPagerStringByReWrite("/shop/type/" + item["ID"] + ".html", "/shop/type/" + ps + ".html", allcount, ps, "page", "aspnetpager");

                    prs.Add(pagerString);

                    // The {1} placeholder receives listSql, so this query uses the same filter as
                    // the count above.
                    strSql = string.Format(strSql, "Status=0", listSql, resPageInfo[0], resPageInfo[1]);

                    rows.Add(bll.GetListBySQL(strSql).Tables[0].Rows);
                }
                th.Put("newsShop", rows);
                th.Put("newspager", prs);
            }

            string countSqlHome = "";
            countSqlHome = string.Format("AgentUserId={0} And ClassType={1} And UserGrade={2}", AgentUserId, ((int)Enums.ClassType.SHOP_TEMP).GetHashCode(), UserGrade);
            if (model.ChildStr != "0")
            {
                countSqlHome = countSqlHome + " And ClassID in (" + model.ChildStr + ")";
            }

            var iRecordCount = bll.GetRecordCount("V_Product", countSqlHome);
            int[] pageInfo = Fast.GetPagerIndex(iRecordCount, ps, "page");
            string pagerStringHome = Fast.GetPagerStringByReWrite("/shop/type/" + classid + ".html", "/shop/type/" + ps + ".html", iRecordCount, ps, "page", "aspnetpager");
            th.Put("pager", pagerStringHome);
            th.Put("news", bll.GetListByPage("V_Product", countSqlHome, "", pageInfo[0], pageInfo[1]).Tables[0].Rows);

            th.Put("Model", model);
            // Unlike shopTemp, ChildList holds all template classes, not only the siblings of the
            // current one.
            th.Put("ChildList", bllClass.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.SHOP_TEMP).ToString()).Tables[0].Rows);
            th.Display("shop/ImgList.html");

        }
    }
}
