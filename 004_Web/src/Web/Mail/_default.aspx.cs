/*
 * Builds the data for one page view in a single Page_Load pass, reading the page size ("ps",
 * default 20) and category id ("id", default 0) from the query string. The chosen category is
 * loaded first, because its ParentId selects the sibling categories looped over below and its
 * ChildStr decides which products the main list leaves out. Each result is handed to th.Put under
 * a fixed key, and th.Display is called only after every key is set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;
using Model;

namespace Web.Mail
{
    public partial class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.Product bll = new BLL.Product();
            BLL.AllClass bll_AllClass = new BLL.AllClass();
            int pageSize = GetRequest.GetInt32("ps", Method.Get, 20);
            int classId = GetRequest.GetInt32("id", Method.Get, 0);
            BLL.Article articleBLL = new BLL.Article();

            //新闻资讯
            th.Put("newsList", articleBLL.GetList("", 30, "AgentUserId=" + AgentUserId, "Id desc").Tables[0].Rows);



            Model.AllClass model = bll_AllClass.GetModel(classId);
            // An unknown or zero id gives a new AllClass named 全部商品, so the sibling query below
            // uses whatever ParentId a new AllClass holds.
            if (model == null)
            {
                model = new Model.AllClass();
                model.ClassName = "全部商品";
            }
            //得到当前分类的顶级顶级分类，实现如果不设置当前分类则显示顶级分类的商品
            DataRowCollection parentClass = bll_AllClass.GetList("ClassType=" + (int)ClassType.Commodity + " and ParentId=" + model.ParentId).Tables[0].Rows;
            th.Put("parentClass", parentClass);
            th.Put("pageSize", pageSize);

            // cp and lp grow in the same loop, one entry per parentClass row, so index i of each
            // belongs to the same category.
            List<DataRowCollection> cp = new List<DataRowCollection>();
            //存储当前分类下二级分类的页码
            List<string> lp = new List<string>();
            foreach (DataRow dr in parentClass)
            {
                string sql = "SELECT * FROM V_Product where {1}";
                string sqlWhere = "AgentUserId={0} and ClassType={1} and UserGrade={2}";
                sqlWhere = string.Format(sqlWhere, AgentUserId, (int)ClassType.Commodity, UserGrade);
                string pid = dr["id"].ToString();
                string sqlPager = "AgentUserId={0} and ClassType={1} and UserGrade={2}";
                sqlPager = string.Format(sqlPager, AgentUserId, (int)ClassType.Commodity, UserGrade);
                // A ClassId of "0" adds no class filter.
                if (pid != "0")
                {
                    sqlWhere = sqlWhere + " and ClassId=" + pid + "";
                    sqlPager = sqlPager + " and ClassId=" + pid + "";
                }


                int records = bll.GetRecordCount("V_Product", sqlPager);
                int[] powers = Fast.GetPagerIndex(records, pageSize, "p");
                // Pager links for a sibling point at its own page; for example, ClassId 7 gives
                // /index7.aspx.
                string lurl = Fast.GetPagerStringByReWrite("/index" + dr["id"] + ".aspx", "?p=" + pageSize + "&", records, pageSize, "p", "0");
                lp.Add(lurl);
                sql = string.Format(sql, "", sqlWhere, powers[0], powers[1]);
                cp.Add(bll.GetListBySQL(sql).Tables[0].Rows);
            }
            th.Put("allList", cp);
            th.Put("pageStrList", lp);

            string lpager = "AgentUserId=" + AgentUserId + " and ClassType=" + (int)ClassType.Commodity + " and UserGrade=" + UserGrade;
            // Products whose ClassId is in the chosen category's ChildStr are excluded; a ChildStr
            // of "0" adds no exclusion.
            if (model.ChildStr != "0")
            {
                lpager = lpager + " and ClassId Not In (" + model.ChildStr + ")";
            }
            int listRecords = bll.GetRecordCount("V_Product", lpager);
            int[] listPowers = Fast.GetPagerIndex(listRecords, pageSize, "p");

            // Pager links use the requested classId, so id=3 gives /index3.aspx.
            string pageStr = Fast.GetPagerStringByReWrite("/index" + classId + ".aspx", "?p=" + pageSize + "&", listRecords, pageSize, "p", "0");

            th.Put("pageStr", pageStr);
            //商品列表
            th.Put("list", bll.GetListByPage("V_Product", lpager, "", listPowers[0], listPowers[1]).Tables[0].Rows);

            th.Put("classModel", model);

            //商品分类
            th.Put("classDt", bll_AllClass.GetList("ClassType=" + (int)ClassType.Commodity).Tables[0].Rows);
            th.Display("index.html");
        }
    }
}
