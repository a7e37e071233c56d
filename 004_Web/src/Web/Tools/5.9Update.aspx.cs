/*
 * Runs a database upgrade when the page is posted back. It adds columns, runs a SQL script read
 * from a file next to the page, and rewrites the v_Ask view with a date format. It then creates a
 * common template with ten list-page ad places and points every navigation sort and region socket
 * at that template. Nothing here stops a later postback from running all of these steps again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using BLL;
using Model;

namespace Web.Tools
{
    /// <summary>
    /// 5.2升级到5.3
    /// </summary>
    public class _5__92to5__93 : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Copies the arguments into an ad-place model and returns the result of BLL.AdPlace.Add.
        /// </summary>
        int AddAdPlace(string PlaceName, int PlaceIndex, int TemplateId, string PicSizeInfo, bool IsPlural)
        {
            BLL.AdPlace b = new BLL.AdPlace();
            Model.AdPlace m = new Model.AdPlace();
            m.PicSizeInfo = PicSizeInfo;
            m.PlaceIndex = PlaceIndex;
            m.PlaceName = PlaceName;
            m.TemplateId = TemplateId;
            m.IsPlural = IsPlural;
            return b.Add(m);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a postback runs the upgrade, so simply loading the page leaves the database
            // untouched.
            if (this.IsPostBack)
            {

                Lib.SQLHelper.AddColumn("T_NavSortMain", "DetailTypeId", "int", false, "0");
                Lib.SQLHelper.AddColumn("T_NavSort","NavSortFullName","nvarchar(256)",false,"");
                // Unlike the neighbouring column additions, any exception from adding TRdd is
                // caught and ignored, so the remaining steps still run.
                try
                {
                    Lib.SQLHelper.AddColumn("Member", "TRdd", "int", false, "0");
                }
                catch
                {
                    
                }
             

                Lib.SQLHelper.AddColumn("Member", "AccountBalance", "int", false, "0");

                #region  上述未安装过5.2版的客户，执行本句

                // The path is resolved relative to this page, and the whole file is executed as a
                // single batch.
                string s = System.IO.File.ReadAllText(Server.MapPath("Res5.3.txt"));
                DBUtility.DbHelperSQL.ExecuteSql(s);
              
                #endregion

                #region  5.2版，现改本句
                Lib.SQLHelper.UpdateView("v_Ask","yyyy/MM/dd HH:mm:ss");

                #endregion

                #region 添加通用模板
                BLL.Template tb = new BLL.Template();
                Model.Template tm = new Model.Template();
                tm.FloderName = "Common";
                tm.TempName = "通用模板";
                tm.TempPic = "NoPic.jpg";
                // The returned id is the TemplateId for every ad place below and the value written
                // to both tables afterwards, so this insert must come first.
                int tid = tb.Add(tm);
                // All ten places share the same PicSizeInfo string and IsPlural true, and differ
                // only in name and PlaceIndexEnum member.
                int back = AddAdPlace("列表页广告位", (int)Model.AdPlace.PlaceIndexEnum.ListPage_List, tid, "220*118;707*90", true);
                AddAdPlace("列表页横幅出现在纵向广告列表上方", (int)Model.AdPlace.PlaceIndexEnum.ListPage_BANNER1, tid, "220*118;707*90", true);
                AddAdPlace("列表页横幅出现在纵向广告列表下方", (int)Model.AdPlace.PlaceIndexEnum.ListPage_BANNER2, tid, "220*118;707*90", true);
                AddAdPlace("列表页图片1", (int)Model.AdPlace.PlaceIndexEnum.ListPage_IMG1, tid, "220*118;707*90", true);
                AddAdPlace("列表页图片2", (int)Model.AdPlace.PlaceIndexEnum.ListPage_IMG2, tid, "220*118;707*90", true);
                AddAdPlace("列表页推荐信息图片1", (int)Model.AdPlace.PlaceIndexEnum.ListPage_InfoImg1, tid, "220*118;707*90", true);
                AddAdPlace("列表页推荐信息图片2", (int)Model.AdPlace.PlaceIndexEnum.ListPage_InfoImg2, tid, "220*118;707*90", true);
                AddAdPlace("列表页浮动图片1", (int)Model.AdPlace.PlaceIndexEnum.ListPage_FloatImg1, tid, "220*118;707*90", true);
                AddAdPlace("列表页浮动图片2", (int)Model.AdPlace.PlaceIndexEnum.ListPage_FloatImg2, tid, "220*118;707*90", true);
                AddAdPlace("列表页浮动图片3", (int)Model.AdPlace.PlaceIndexEnum.ListPage_FloatImg3, tid, "220*118;707*90", true);
                // There is no WHERE clause, so every row in both tables is switched to the new
                // template.
                DBUtility.DbHelperSQL.ExecuteSql("update T_NavSort set UseTemplate=" + tid);
                DBUtility.DbHelperSQL.ExecuteSql("update T_RegionSoket set TemplateId=" + tid);
                Lib.Fast.ShowMsg("更新成功！");
                #endregion
 


            }
          



        }
    }
}
