/*
 * Renders the public VPS plan list through list.html. It reads the page size and the selected
 * class id from the query, adds this agent's notices, then builds two kinds of product lists. For
 * each class sharing the selected class's ParentId, it builds one page of products and a
 * rewrite-style pager, stored at matching positions in TableList and PageList. It then builds the
 * main list for the selected class's ChildStr. All product queries are limited to this agent and
 * to products in VPS classes priced for the visitor's grade.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CommonLib;
using System.Collections.Generic;
using Web.Lib;

namespace Web.VPS
{
    /// <summary>
    /// default 的摘要说明
    /// </summary>
    public class _default : PageBase
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //产品VPS
            BLL.Product blproduct = new BLL.Product();
            //分类
            BLL.AllClass bl = new BLL.AllClass();
            // The page size is read from the query, defaults to 20, and is reused for every pager
            // and in the suffix of the rewritten links.
            int pageSize = CommonLib.GetRequest.GetInt32("pagesize", Method.Get, 20);
            int ClassId = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);

            #region 公告列表
            BLL.Article news = new BLL.Article();
            // Notices are this agent's articles whose sub-class has ParentId 30, newest first.
            th.Put("Noticelist", news.GetList("", 30, "where AgentUserId = " + AgentUserId + " and ClassId in (select id from brabenix_AllClass where ParentId=30)", "order by id desc").Tables[0].Rows);
            #endregion

            // A missing class falls back to a blank model named 所有; its ParentId then selects the
            // sibling rows and its ChildStr narrows the main filter.
            Model.AllClass model = bl.GetModel(ClassId);
            if (model == null)
            {
                model = new Model.AllClass();
                model.ClassName = "所有";

            }


            // Siblings are the VPS-type classes that share the selected class's ParentId; each one
            // yields one block in the loop below.
            DataRowCollection parentRow = bl.GetList("where ClassType=" + (int)CommonLib.Enums.ClassType.VPSType + " and ParentId=" + model.ParentId).Tables[0].Rows;
            th.Put("MasterList", parentRow);

    
            th.Put("pagesize", pageSize);

            List<DataRowCollection> TableList = new List<DataRowCollection>();
            List<string> PageList = new List<string>();

            foreach (DataRow dr in parentRow)
            {
                //SQL语句
                string masterSql = "select top {3} * from V_Product{1} and id not in (select top {2} id from V_Product{1}{0}){0}";
                // masterSql pages by TOP/NOT IN: it returns {3} rows after skipping the first {2}
                // ids that match the same filter {1} and order {0}. filter and parentfilter are
                // the same filter without its "where", one for the rows and one for the count.
                string filter = string.Format(" where  AgentUserId={0} and UserGrade={2} and ClassId in (select id from brabenix_AllClass where ClassType={1})", AgentUserId, (int)Enums.ClassType.VPSType, UserGrade);

                string parent = dr[("id")].ToString();
                string parentfilter = "AgentUserId={0} and UserGrade={2} and ClassId in (select id from brabenix_AllClass where ClassType={1})";
                parentfilter = string.Format(parentfilter, AgentUserId, (int)Enums.ClassType.VPSType, UserGrade);
                // A row id of "0" leaves the block unrestricted by class.
                if (parent != "0")
                {
                    filter = filter + " and ClassId in(" + parent + ")";
                    parentfilter = parentfilter + " and ClassId in(" + parent + ")";
                }

                // The count is taken per block, so each sibling gets its own pager.
                int recordCount = blproduct.GetRecordCount("V_Product", parentfilter);
                int[] zh = Fast.GetPagerIndex(recordCount, pageSize, "page");
                // The link prefix is "0-" plus the row id plus "-", and the suffix is "-" plus the
                // page size plus ".html"; for example, class 7 at size 20 gives "0-7-" and
                // "-20.html".
                string strPageUrl = Fast.GetPagerStringByReWrite("0-" + dr["id"] + "-", "-" + pageSize + ".html", recordCount, pageSize, "page", "<li class=\"paginate_button\"><span class=\"page-link\">{p}</span></li>");
                PageList.Add(strPageUrl);
                string strSql = string.Format(masterSql, " order by id asc", filter, zh[0] - 1, zh[1] - zh[0] + 1);

                // Rows and pager are added in step, so index i of TableList and of PageList refer
                // to the same sibling.
                TableList.Add(blproduct.GetListBySQL(strSql).Tables[0].Rows);
            }
            th.Put("TableList", TableList);
            th.Put("PageList", PageList);

            {
                // The main list uses the same agent, type and grade rules as the blocks, and is
                // further narrowed to the selected class's ChildStr unless that is "0".
                string sqlstr = "AgentUserId = " + AgentUserId + " and UserGrade=" + UserGrade + " and ClassId in (select id from brabenix_AllClass where ClassType=" + (int)Enums.ClassType.VPSType + ")";

                if (model.ChildStr!="0")
                {
                    sqlstr = sqlstr + " and ClassId in(" + model.ChildStr + ")";
                }
                
                int recordCount = blproduct.GetRecordCount("V_Product", sqlstr);

                int[] zh = Fast.GetPagerIndex(recordCount, pageSize, "page");
                // The pager uses ClassId from the query rather than the model, so a request
                // without an id gives the prefix "0-0-".
                string strPageUrl = Fast.GetPagerStringByReWrite("0-" + ClassId + "-", "-" + pageSize + ".html", recordCount, pageSize, "page", "<li class=\"paginate_button\"><span class=\"page-link\">{p}</span></li>");
                th.Put("pagerString", strPageUrl);

                DataTable thdt = blproduct.GetListByPage("V_Product", sqlstr, "id asc", zh[0], zh[1]).Tables[0];
                th.Put("Calist", thdt.Rows);
                th.Put("selClassModel", model);
                // ClassList holds every VPS-type class, with no grade condition.
                th.Put("ClassList", bl.GetList("where ClassType=" + (int)CommonLib.Enums.ClassType.VPSType).Tables[0].Rows);

                th.Display("list.html");

            }

        }
    }
}
