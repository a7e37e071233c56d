/*
 * Shows one download and counts the view by raising its download number and saving it. It then
 * lists its category, all download categories and up to 30 downloads from that category tree.
 */
using System;
using CommonLib;
using Web.Lib;

namespace Web.Download
{
    public partial class show : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int index = GetRequest.GetInt32("id", Method.Get, 0);

            BLL.Download blld = new BLL.Download();
            Model.Download model = blld.GetModel(index);
            if (model == null)
            {
                Fast.ShowMsg("提示", WebErr.参数错误.ToString(), "user/download.aspx");
            }
            th.Put("show", model);
            // Every request for this page adds one to the stored count and writes the whole model
            // back.
            model.DownNum = model.DownNum +1;
            blld.Update(model);


            //检查分类
            BLL.AllClass aclist = new BLL.AllClass();
            Model.AllClass aclist_m = aclist.GetModel(model.ClassId);
            if (aclist_m == null)
            {
                Fast.ShowMsg("提示", "分类不存在", "");
            }
            th.Put("fmodel", aclist_m);

            th.Put("flist", aclist.GetList("ClassType=" + (int)Enums.ClassType.下载).Tables[0].Rows);

            // Related downloads come from the category's ChildStr id list, newest first.
            th.Put("list", blld.GetList("", 30, "ClassId in(" + aclist_m.ChildStr + ")", "id desc").Tables[0].Rows);


            th.Display("/download/show.html");
        }
    }
}
