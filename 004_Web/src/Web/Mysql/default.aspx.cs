/*
 * Builds the product listing page. It reads the page size and a category id from the query string,
 * then loads help articles, the chosen category and that category's sibling categories. For each
 * sibling it counts and pages products for the current agent and user grade. It also pages a main
 * product list for the chosen category and puts every result into the template under fixed names.
 * _common.html is rendered last, so every Put must run before Display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BLL;
using CommonLib;
using Web.Lib;
using CommonLib.Enums;
namespace Web.Mysql
{
    public class _default : PageBase
    {
       
        protected void Page_Load(object sender, EventArgs e)
        { 
            BLL.Product p = new BLL.Product();
            AllClass ac = new AllClass();

            //普通文章读取分页数
            int pagesize = GetRequest.GetInt32("textpager", Method.Get, 20);
           int id_ = GetRequest.GetInt32("id", Method.Get, 0);
            BLL.Article aobj = new BLL.Article();
            th.Put("ContractHelp", aobj.GetList("", 30, "AgentUserId=" + AgentUserId, "").Tables[0].Rows);

            Model.AllClass _m = ac.GetModel(id_);
            // An id that matches no category yields null, which is replaced by a placeholder named
            // 暂无. Later reads of ParentId and ChildStr then work on that placeholder.
            if (_m == null)
            {
                _m = new Model.AllClass()
                {

                    ClassName = "暂无",
                };
            }
          var ListClass=ac.GetList("ClassType=" + ClassType.Product.GetHashCode() + " and ParentId=" + _m.ParentId).Tables[0].Rows;
          th.Put("ListClass",ListClass);
          th.Put("textpager", pagesize);
          List<DataRowCollection> _lProduct = new List<DataRowCollection>();
          List<string> listpage = new List<string>(); 
          // Each sibling row adds one product row set and one pager string at the same position,
          // so main[i] and listpage[i] both belong to ListClass row i.
          foreach (DataRow dr in ListClass)
          {
              string _pagesql = @"select * from ({1}) t order by {0} limit {2},{3}";
              string _sql=@"select *  from V_Product where AgentUserId={0}  and ClassType={1}  and UserGrade={2}";
              _sql = string.Format(_sql, AgentUserId, ClassType.Product.GetHashCode(), UserGrade);
              string sql_add = @"AgentUserId={0}  and ClassType={1}  and UserGrade={2}";
              sql_add = string.Format(sql_add, AgentUserId, ClassType.Product.GetHashCode(), UserGrade);

              string gname =dr["ParentId"].ToString();
              // A row whose ParentId text is "0" gets no gname filter. Any other value is appended
              // unchanged after "ClassName in".
              if (gname != "0")
              {
                  _sql = _sql + " and ClassName in (" + gname + ")";
                  sql_add = sql_add + " and ClassName in (" + gname + ")";
              }

              int r_na = p.GetRecordCount("V_Product", sql_add);
              // The record count and the page size yield the two numbers in ind_, which become the
              // offset and the row count of the limit clause below.
              int[] ind_ = Fast.GetPagerIndex(r_na, pagesize, "?");
              string pa = Fast.GetPagerStringByReWrite("" + dr["id"] + ".html", "" + pagesize + ".html", r_na, pagesize, "?", "");
              listpage.Add(pa);
              _pagesql = string.Format(_pagesql, "id desc", _sql, ind_[0] - 1, ind_[1] - ind_[0] + 1);
              _lProduct.Add(p.GetListBySQL(_pagesql).Tables[0].Rows);
          }

          th.Put("main", _lProduct);
          th.Put("listpage", listpage);

          string where = "AgentUserId=" + AgentUserId + " and ClassType=" + ClassType.Product.GetHashCode() + " and UserGrade=" + UserGrade;
          // Unlike the loop, this filter uses the chosen category's ChildStr. It is skipped again
          // when that value is "0".
          if (_m.ChildStr != "0")
          {
              where = where + " and ClassName in (" + _m.ChildStr + ")";
          }
          int r_main = p.GetRecordCount("V_Product", where);
          int[] ind_main = Fast.GetPagerIndex(r_main, pagesize, "?");
          string pa_main = Fast.GetPagerStringByReWrite("" + id_ + ".html", "" + pagesize + ".html", r_main, pagesize, "?", "");
          th.Put("textpagination", pa_main);
          th.Put("ProductList", p.GetListByPage("V_Product", where, "id desc", ind_main[0], ind_main[1]).Tables[0].Rows);
          th.Put("ClassModel", _m);

          var listmianr = ac.GetList("ClassType=" + ClassType.Product.GetHashCode()).Tables;
          th.Put("MianClassHelp", listmianr[0].Rows);

          th.Display("_common.html");
        }
    }
}
