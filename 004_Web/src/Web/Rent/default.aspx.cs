/*
 * Builds the rent listing page in three parts. The first is an article block for the current
 * agent. The second is one paged product section per class that shares the selected class's
 * parent. The third is a main paged product list filtered by the selected class's child set. Each
 * product query keeps rows whose AgentUserId matches, whose ClassType is the product type and
 * whose UserGrade is at least the visitor's UserGrade.
 */
using System;
using CommonLib;
using Web.Lib;
using System.Collections.Generic;
using Model;
using System.Data;

namespace Web.Rent
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.Product bll = new BLL.Product();


            BLL.AllClass bll2 = new BLL.AllClass();

            int pageSizeNum = CommonLib.GetRequest.GetInt32("pagesize", Method.Post, 20);
            // Both values come from posted form data, with 20 and 0 passed as the defaults.
            int ID = CommonLib.GetRequest.GetInt32("id", Method.Post, 0);

            BLL.Article bllarticle = new BLL.Article();
            // Thirty articles for this agent, ordered by characters 3 to 8 of ClassID.
            th.Put("rentzixun", bllarticle.GetList("", 30, "where  AgentUserId=" + AgentUserId, " SUBSTRING(ClassID,3,6)").Tables[0].Rows);

            Model.AllClass classmodel = bll2.GetModel(ID);
            // For an unknown id, a blank class labelled 全部 stands in, with its ParentId and
            // ChildStr left at their defaults.
            if (classmodel == null)
            {
                classmodel = new Model.AllClass();//因为后面要提取ClassID,防止调用classmodel是空调用空值错误
                classmodel.ClassName = "全部";
            }

            // An int's GetHashCode returns the int itself, so this is just the numeric value of
            // ClassType.产品.
            DataRowCollection allClassList = bll2.GetList("where ClassType=" + ((int)CommonLib.Enums.ClassType.产品).GetHashCode() + " and ParentId=" + classmodel.ParentId).Tables[0].Rows;//以右侧选中的这个父类信息获取左侧所有分类信息

            th.Put("classlist", allClassList);
            th.Put("pagesize", pageSizeNum);


            // Both lists are filled in step with allClassList, so index i in each belongs to the
            // same class row.
            List<DataRowCollection> productAllList = new List<DataRowCollection>();
            List<string> pager = new List<string>();

            foreach (DataRow dr in allClassList)
            {
                // Rows are numbered by the ORDER BY text in {0}, and RowNum is kept from {2} to
                // {3} with both ends included; bounds 21 and 40 give rows 21 to 40.
                string query = "select * from (select row_number() over(order by {0}) as RowNum, * from V_Product where {1}) T where RowNum between {2} and {3}";
                string where = " AgentUserId={0}  and  ClassType={1}  and  UserGrade>={2}";
                where = string.Format(where, AgentUserId, ((int)CommonLib.Enums.ClassType.产品).GetHashCode(), UserGrade);

                string id = dr["ID"].ToString();
                // This is the same text as where: one copy feeds the count and the other the paged
                // query, so both cover the same rows.
                string wherepager = " AgentUserId={0}  and  ClassType={1}  and  UserGrade>={2}";
                wherepager = string.Format(wherepager, AgentUserId, ((int)CommonLib.Enums.ClassType.产品).GetHashCode(), UserGrade);
                // An ID of "0" drops the class filter, so that section spans all of the agent's
                // products.
                if (id != "0")
                {
                    where = where + " and ClassId in(" + id + ")";
                    wherepager = wherepager + " and ClassId in(" + id + ")";
                }
                int recordCount = bll.GetRecordCount("V_Product", wherepager);
                int[] pageIndex = Web.Lib.Fast.GetPagerIndex(recordCount, pageSizeNum, "pageid");

                // Each link path is built from the class ID and page size; class 5 at size 20 gets
                // the prefix list-5- and the suffix -20-0.aspx.
                string p = Web.Lib.Fast.GetPagerStringByReWrite("list-" + dr["ID"] + "-", "-" + pageSizeNum + "-0.aspx", recordCount, pageSizeNum, "pageid", "&pageid=");
                pager.Add(p);

                query = string.Format(query, "Orders desc", where, pageIndex[0], pageIndex[1]);

                productAllList.Add(bll.GetListBySQL(query).Tables[0].Rows);
            }
            th.Put("product", productAllList);
            th.Put("pagerstring", pager);
            string wherex = "AgentUserId=" + AgentUserId + "  and  ClassType=" + ((int)CommonLib.Enums.ClassType.产品).GetHashCode() + "  and  UserGrade>=" + UserGrade;
            // A ChildStr of "0" means no class filter on the main list.
            if (classmodel.ChildStr != "0")
            {
                wherex = wherex + " and ClassId in(" + classmodel.ChildStr + ")";
            }

            int pageCount = bll.GetRecordCount("V_Product", wherex);

            int[] pages = Web.Lib.Fast.GetPagerIndex(pageCount, pageSizeNum, "pageid");
            // Uses the requested ID rather than each sibling's ID, so these links reload the
            // selected class.
            string pagerstring = Web.Lib.Fast.GetPagerStringByReWrite("list-" + ID + "-", "-" + pageSizeNum + "-0.aspx", pageCount, pageSizeNum, "pageid", "&pageid=");
            th.Put("pager", pagerstring);           

            th.Put("ProductList", bll.GetListByPage("V_Product", wherex, "Orders desc", pages[0], pages[1]).Tables[0].Rows);
            th.Put("classmodel", classmodel);
            // Every product class, whatever its parent.
            th.Put("rootClass", bll2.GetList("where ClassType=" + ((int)CommonLib.Enums.ClassType.产品).GetHashCode()).Tables[0].Rows);

            th.Display("list.html");
        }


    }
}
