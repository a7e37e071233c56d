/*
 * Builds the hosting package page for the current reseller and customer grade. It loads the
 * categories that share a parent with the requested category. For each of them, a ranked SQL query
 * fetches one page of packages and a matching pager link, which are kept in two parallel lists. A
 * second query pages the products of the requested category itself for the main list. All pagers
 * read the same pagesize value and page index from the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CommonLib;
using Web.Lib;

namespace Web.Host
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.Product productList = new BLL.Product();
            BLL.AllClass BLLlist = new BLL.AllClass();
            int PageSize = GetRequest.GetInt32("pagesize", Method.Get, 20);
            int flid = GetRequest.GetInt32("id", Method.Get, 0);

            BLL.Article bll = new BLL.Article();
            // Takes only published articles of this reseller, the newest 30.
            th.Put("alist", bll.GetList("", 30, "AgentUserId=" + this.AgentUserId + "", "id desc").Tables[0].Rows);
            
            Model.AllClass model = BLLlist.GetModel(flid);
            // Without a matching id a placeholder category stands in, and its ParentId then
            // selects which sibling categories are listed.
            if (model == null)
            {
                model = new Model.AllClass();
                model.ClassName = "主流产品";
            }

            System.Data.DataRowCollection kj = BLLlist.GetList("ClassType=" + (int)Enums.ClassType.套餐 + " and parentid = "+model.ParentId+"").Tables[0].Rows;

            th.Put("flist", kj);
            th.Put("pagesize", PageSize);
            List<System.Data.DataRowCollection> prolist = new List<System.Data.DataRowCollection>();
            List<string> prolist_page = new List<string>();
            foreach (System.Data.DataRow item in kj)
            {
                // RowNum numbers the rows by the order clause in {0}, and BETWEEN keeps {2} to {3}
                // inclusive, so bounds 1 and 20 return the first twenty rows.
                string sql_format = "select * from (select row_number() over(order by {0}) as RowNum,KeyID,ProShowName,PackageName,ClassId,ProductId,Agent0Money,UserGrade,ClassName from V_Package where {1}) as T where RowNum between {2} and {3}";
                string sql_where = string.Format("AgentUserId ={0} and ClassType={1} and UserGrade={2}", this.AgentUserId, (int)Enums.ClassType.套餐, this.UserGrade);
                string classChildStr = item["ChildStr"].ToString();
                string classChildStr_sqlf = string.Format("AgentUserId ={0} and ClassType={1} and UserGrade={2}", this.AgentUserId, (int)Enums.ClassType.套餐, this.UserGrade);
              
                // A ChildStr of "0" means no subcategory filter; otherwise the list goes into an
                // IN clause on ClassName.
                if (classChildStr != "0")
                {
                    sql_where = sql_where + " and ClassName in(" + classChildStr + ")";
                    classChildStr_sqlf = classChildStr_sqlf + " and ClassName in(" + classChildStr + ")";
                }
                // The total used for paging is counted from V_Product with the same filter, while
                // the rows come from V_Package.
                int StartProCount = productList.GetRecordCount("V_Product", classChildStr_sqlf);//获取总行数
                int[] sy = Fast.GetPagerIndex(StartProCount, PageSize, "pagesize");
                string proPage = Fast.GetPagerStringByReWrite("host-" + item["id"] + "-", "-" + PageSize + ".html", StartProCount, PageSize, "pagesize", "");
                // Pager strings and row collections are added in the same loop step, so index n of
                // pagerliststr belongs to index n of mainlist.
                prolist_page.Add(proPage);
                string sqlString = string.Format(sql_format, "weight desc", sql_where, sy[0], sy[1]);


                


                prolist.Add(productList.GetListBySQL(sqlString).Tables[0].Rows);
            }

            th.Put("mainlist", prolist);
            th.Put("pagerliststr", prolist_page);


            {
                
                {
                    {
                        {
                            // The requested category's own products use the same reseller, package
                            // type and grade filter.
                            string whrg1 = "AgentUserId="+this.AgentUserId+" and  ClassType=" + (int)Enums.ClassType.套餐 + "   and UserGrade =" + this.UserGrade + "";

                            if (model.ChildStr != "0")
                            {
                                whrg1 += " and ClassName in(" + model.ChildStr + ")";
                            }


                            int myorderlistcount = productList.GetRecordCount("V_Product", whrg1);
                            int[] myorderlistcount_f = Fast.GetPagerIndex(myorderlistcount, PageSize, "pagesize");
                            // The prefix carries the requested id and the suffix carries the page
                            // size, giving links of the form host-{id}-…-{pagesize}.html.
                            string pagerString = Fast.GetPagerStringByReWrite("host-" + flid + "-", "-" + PageSize + ".html", myorderlistcount, PageSize, "pagesize", "");
                            th.Put("pager", pagerString);
                            th.Put("beautilist", productList.GetListByPage("V_Product", whrg1, "weight desc", myorderlistcount_f[0], myorderlistcount_f[1]).Tables[0].Rows);


                            th.Put("fmodel", model);

                            th.Put("blist", BLLlist.GetList("ClassType= " + (int)Enums.ClassType.套餐).Tables[0].Rows);

                            th.Display("Host/list.html");
                        }
                    }
                }
            }

        }
    }
}
