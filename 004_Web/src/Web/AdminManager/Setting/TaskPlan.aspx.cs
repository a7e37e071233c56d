/*
 * Lists, adds, edits and deletes task plans on one admin page. Page_Load reads the "Action" query
 * value and picks one branch. Add and Edit share Bind, which copies posted form fields into the
 * mtp field. A GET request to either shows the UI_Edit panel, and a POST saves the plan and shows
 * a message. Any other Action value fills tList with HTML table rows for one page of plans, and
 * each row links back to this page with Action=Edit or Action=Del and the row's planid.
 */
using CommonLib;
using Web.Lib;

namespace Web.AdminManager.Setting
{
    public class TaskPlan : Web.AdminManager.PageBase
    {
        protected int AgentUserId;

		#region 全局变量
        protected string tList;
        BLL.TaskPlan btp;
        protected Model.TaskPlan mtp;
        protected string Action;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_List;
        protected System.Web.UI.HtmlControls.HtmlTableCell Pager;
		#endregion

        public TaskPlan()
        {
			AgentUserId = BLL.SysApplication.AgentUser();
            tList = "";
            btp = new BLL.TaskPlan();
            mtp = new Model.TaskPlan();
            Action = "";
        }

        /// <summary>
        /// Sets only six fields of mtp, so any other field keeps the value it already had. Missing
        /// form fields fall back to defaults: intevalDay 1, MeetNum 3, an empty PlanName and
        /// RunTime "00:00:00". PlanType falls back to the enum member's underlying integer, which
        /// GetHashCode returns for an enum. LastDate is set to the current time on every add and
        /// every update.
        /// </summary>
        protected void Bind()
        {
            mtp.intevalDay = CommonLib.GetRequest.GetInt32("intevalDay", Method.Post, 1);
            mtp.LastDate = System.DateTime.Now;
            mtp.MeetNum = CommonLib.GetRequest.GetInt32("MeetNum", Method.Post, 3);
            mtp.PlanName = CommonLib.GetRequest.GetString("PlanName", Method.Post, "");
            mtp.PlanType = CommonLib.GetRequest.GetInt32("PlanType", Method.Post, Enums.PlanType.优惠券到期提醒.GetHashCode());
            mtp.RunTime = CommonLib.GetRequest.GetString("RunTime", Method.Post, "00:00:00");
        }
        protected void Del()
        {
            // The planid comes from the query string built by the list rows, and it is 0 when
            // absent.
            int id = CommonLib.GetRequest.GetInt32("planid", Method.Get, 0);
            btp.Delete(id);
            Fast.ShowMsg("成功", "删除成功", Request.Path);
        }
        protected void Edit()
        {
            int id = CommonLib.GetRequest.GetInt32("planid", Method.Get, 0);
            // The stored plan is loaded before Bind runs, so Update gets the loaded record's id
            // and other unbound fields along with the posted values.
            mtp = btp.GetModel(id);
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                btp.Update(mtp);
                Fast.ShowMsg("成功", "更新成功", Request.Path);
            }
            else
            {
                UI_Edit.Visible = true;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Action = CommonLib.GetRequest.GetString("Action", Method.Get, "");
            switch (Action)
            {
                case "Edit":
                    {
                        Edit();
                        return;
                    }
                case "Del":
                    {
                        Del();
                        return;
                    }
                case "Add":
                    {
                        if (Request.HttpMethod.ToLower() == "post")
                        {
                            Bind();
                            btp.Add(mtp);
                            Fast.ShowMsg("成功", "添加成功", Request.Path);
                        }
                        else
                        {
                            UI_Edit.Visible = true;
                        }
                        return;
                    }
                default:
                    {
                        UI_List.Visible = true;
                        int pagesize = 20;
                        string srch = "";
                        // The same empty search string goes to both the count and the page query,
                        // so the page numbers match the rows that are returned.
                        int recordCount = btp.GetRecordCount(srch);
                        // Gives the two bounds for the requested "pageno" page, which
                        // GetListByPage takes as its last two arguments. For example, 45 records
                        // at 20 per page make three pages.
                        int[] pager = Fast.GetPagerIndex(recordCount, pagesize, "pageno");
                        // Sorting by id descending puts the highest ids first.
                        System.Data.DataRowCollection DataList = btp.GetListByPage(srch, " id Desc ", pager[0], pager[1]).Tables[0].Rows;
                        foreach (System.Data.DataRow dr in DataList)
                        {
                            tList += "<tr><td class=\"tdbgall\">&nbsp;" + dr["PlanName"] + "</td>";
                            tList += "<td width=\"10%\" class=\"tdbgall\">&nbsp;" + dr["RunTime"] + "</td>";
                            tList += "<td width=\"10%\" class=\"tdbgall\">&nbsp;" + dr["intevalDay"] + "</td>";
                            tList += "<td width=\"10%\" class=\"tdbgall\">&nbsp;" + dr["LastDate"] + "</td>";
                            tList += "<td width=\"6%\" class=\"tdbgall\"><div align=\"center\"><a href=\"?Action=Edit&planid=" + dr["id"] + "\">修改</a>&nbsp;<a href=\"?Action=Del&planid=" + dr["id"] + "\">删除</a></div></td></tr>";
                        }
                        return;
                    }
            }
        }
    }
}
