/*
 * Lists testimonials (Success records) for the current agent, optionally narrowed to one class
 * through its ChildStr id list. It pages them with SSize per page, using indices from
 * Fast.GetPagerIndex, and shows success/default.html.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Model;
using Web.Lib;

namespace Web.success
{
    public class _default : Web.Lib.PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int classId = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            int SSize = CommonLib.GetRequest.GetInt32("SSize", CommonLib.Method.Get, 20);

            th.Put("SSize", SSize);

            BLL.AllClass bac = new BLL.AllClass();
            AllClass info = bac.GetModel(classId);

            // A missing or unknown id gets a placeholder class named 默认分类 instead of a null.
            if (info == null)
            {
                info = new Model.AllClass();
                info.ClassName = "默认分类";
            }

            th.Put("classinfo", info);
            th.Put("classlist", bac.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.客户评价).GetHashCode()).Tables[0].Rows);

            BLL.Success bs = new BLL.Success();
            string wherestr = "AgentUserId=" + AgentUserId;
            // When the class id is 0, only the agent filter applies; otherwise ChildStr supplies
            // the id list for the IN clause.
            wherestr += info.id == 0 ? "" : " and ClassId in (" + info.ChildStr + ")";
            int count = bs.GetRecordCount(wherestr);
            int[] ArrPar = Fast.GetPagerIndex(count, SSize, "StarType");

            // The first two ArrPar values are passed as the paging arguments, with rows ordered by
            // id ascending.
            DataRowCollection list = bs.GetListByPage(wherestr, "id asc", ArrPar[0], ArrPar[1]).Tables[0].Rows;

            th.Put("successlist", list);
            // The prefix and suffix combine around the class id and SSize; for class 5 with SSize
            // 20 they are /success/show-5- and -20-{0}.html, with the {0} slot left for the pager.
            th.Put("pagestr", Fast.GetPagerStringByReWrite(("/success/show-" + info.id + "-"), ("-" + SSize + "-{0}.html"), count, SSize, "StarType", "Page"));

            th.Display("success/default.html");
        }
    }
}
