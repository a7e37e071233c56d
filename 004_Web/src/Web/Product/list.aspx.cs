/*
 * Renders the product list page. It reads an optional search keyword, filters to rows with
 * IsPull=0 plus a ProductName LIKE match when a keyword is given, counts the matches, picks the
 * page window of 20, and hands the rows, keyword and pager HTML to the template.
 */
using System;
using System.Data;
using System.Web;
using Model;
using Web.Lib;
using System.Collections.Generic;
using CommonLib;

namespace Web.Product
{
	/// <summary>
	/// List 的摘要说明。
	/// </summary>
	public class List : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
            string key = GetRequest.GetString("key", CommonLib.Method.Get, "");
            key = CommonLib.Helper.SafeStr(key);

            BLL.Product bll = new BLL.Product();
         
            int pageSize=20; 
            
            string where="IsPull=0";
            // Single quotes are doubled before the keyword goes into the LIKE literal; key "a'b"
            // gives IsPull=0 and ProductName like '%a''b%'.
            if (string.IsNullOrEmpty(key))
            {
                where  += "  ";
            }
            else
            {
                where = where + "  and  ProductName like  '%" + key.Replace("'", "''") + "%'";
            }
            
                    

            int pageCount = bll.GetRecordCount("Product", where);

            // The two returned bounds feed GetListByPage below.
            int[] pageIndex = Web.Lib.Fast.GetPagerIndex(pageCount, pageSize,"pageid");

            DataRowCollection list = bll.GetListByPage("Product", where, " OrderID desc", pageIndex[0], pageIndex[1]).Tables[0].Rows;
          
           
            th.Put("list", list);
            th.Put("key", key);
            // The pager links carry the URL-encoded keyword, so every page repeats the same
            // search.
            th.Put("pager", Web.Lib.Fast.GetPagerString("?key=" + HttpUtility.UrlEncode(key),  pageCount, pageSize,"pageid","&pageid="));
            th.Display("product/list.html");

        }
	
	}
}
