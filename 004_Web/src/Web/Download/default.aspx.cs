/*
 * Lists downloads in pages, optionally limited to one category and its subcategories, together
 * with all download categories.
 */
using System;
using CommonLib;
using Web.Lib;

namespace Web.Download
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int flid = GetRequest.GetInt32("id", Method.Get, 0);

            int PageSize = GetRequest.GetInt32("pagesize", Method.Get, 20);
            th.Put("pagesize", PageSize);



            //检查分类
            BLL.AllClass aclist = new BLL.AllClass();
            Model.AllClass aclist_m = aclist.GetModel(flid);
            // An unknown or zero id yields a placeholder category with id 0, which drops the class
            // filter below so that every download is listed.
            if (aclist_m == null)
            {
                aclist_m = new Model.AllClass();
                aclist_m.ClassName = "全部下载";
            }
            th.Put("fmodel", aclist_m);

            th.Put("flist", aclist.GetList("ClassType=" + (int)Enums.ClassType.下载).Tables[0].Rows);


            BLL.Download blld = new BLL.Download();
            string blddwhere = "";
            // ChildStr holds the id list of the category and its children and is used inside an IN
            // clause.
            blddwhere += aclist_m.id == 0 ? "" : " classid in(" + aclist_m.ChildStr + ")";
            int blldcount = blld.GetRecordCount(blddwhere);
            // The two values returned here are passed as the page bounds for the newest-first
            // query.
            int[] PageIndex = Web.Lib.Fast.GetPagerIndex(blldcount, PageSize, "pagesize");
            System.Data.DataRowCollection blddlist = blld.GetListByPage(blddwhere, "id desc", PageIndex[0], PageIndex[1]).Tables[0].Rows;
            th.Put("dlist", blddlist);
            th.Put("pager", Web.Lib.Fast.GetPagerStringByReWrite("download-" + aclist_m.id + "-", "-" + PageSize + ".html", blldcount, PageSize, "pagesize", ""));

            th.Display("download/list.html");
        }
    }
}
