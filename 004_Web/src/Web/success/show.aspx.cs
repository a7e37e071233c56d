/*
 * Shows one testimonial chosen by the id query value, along with its class, the testimonial class
 * list and up to 30 testimonials from the class's ChildStr set, through success/show.html.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Web.Lib;
using Model;

namespace Web.success
{
    public class show : Web.Lib.PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);

            BLL.Success bs = new BLL.Success();
            Model.Success br = bs.GetModel(id);
            if (br == null)
            {
                // A missing record reports the 参数错误 value and points back to the site root.
                Fast.ShowMsg("!success", WebErr.参数错误.ToString(), "/");
            }

            th.Put("successinfo", br);

            BLL.AllClass bac = new BLL.AllClass();
            Model.AllClass ainfo = bac.GetModel(br.ClassId);
            // ainfo.ChildStr is read below, so a record whose class is missing is reported here.
            if (ainfo == null)
            {
                Fast.ShowMsg("WebErr", "此记录无栏目信息，请联系管理员解决", "");
            }
            th.Put("classinfo", ainfo);
            th.Put("hotclass", bac.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.客户评价).GetHashCode()).Tables[0].Rows);
            // The ClassId filter uses the ChildStr list of the record's class, passing 30 as the
            // count argument and ordering by id ascending.
            th.Put("arts", bs.GetList("", 30, " and ClassId in (" + ainfo.ChildStr + ")", "id asc").Tables[0].Rows);
            th.Display("success/show.html");
        }

    }
}
