/*
 * Serves the admin view of service tickets, with every query limited to the agent user returned by
 * BLL.SysApplication.AgentUser(). The constructor reads the action, the filters and that agent id
 * from the request before Page_Load runs. Page_Load then sends the request to exactly one handler:
 * delete, close, view/reply, or the filtered list. A ticket is a master row plus reply rows whose
 * MastId holds the master's id, so delete and detail views touch both. Output is built as HTML
 * strings in ServiceMsgList and MsgInfoList, or by showing the UI_Info and UI_List panels.
 */
namespace Web.AdminManager.Setting
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class Service : PageBase
    {
        /// <summary>
        /// Read from the query string only. "DEL", "overservice" and "info" are matched
        /// case-sensitively in Page_Load, and any other value shows the list.
        /// </summary>
        protected string Action;
        protected int AgentUserId;
        protected BLL.Service bs;
        protected Model.Service ms;
        protected string ServiceMsgList;
        protected string MsgInfoList;
        protected int stype;
        protected int State;
        protected int sClassId;
        protected string sKey;
        protected HtmlGenericControl UI_Info;
        protected HtmlGenericControl UI_List;
        protected HtmlTableCell Pager;

        /// <summary>
        /// Loads one master ticket by id and agent. A POST appends a reply, and any other request
        /// renders the master and its replies into MsgInfoList.
        /// </summary>
        protected void Info()
        {
            this.UI_Info.Visible = true;
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            this.ms = this.bs.GetModel("id=" + id + " and agentuserid=" + this.AgentUserId);
            if (this.ms == null)
            {
                Web.Lib.Fast.ShowMsg("False", "没有找到内容", "");
            }
            if (base.Request.HttpMethod.ToLower() == "post")
            {
                // The enum's GetHashCode gives its underlying integer, which is then compared with
                // the stored State column.
                if (this.ms.State == Web.Lib.ServiceState.已完结.GetHashCode())
                {
                    Web.Lib.Fast.ShowMsg("False", "已完结，不能追加内容！", "");
                }
                // A reply is a row with MastId set to the ticket id, State 1, UserId 0 and no
                // class or title. The agent id is kept so Del's agent-scoped delete still reaches
                // it.
                Model.Service reply = new Model.Service();
                reply.AddTime = DateTime.Now;
                reply.ClassId = 0;
                reply.Description = CommonLib.GetRequest.GetString("sContent", CommonLib.Method.Post, "");
                reply.MastId = id;
                reply.State = 1;
                reply.Title = "";
                reply.UserId = 0;
                reply.AgentUserId = this.AgentUserId;
                this.bs.Add(reply);
                // Any new reply moves the master ticket to 处理中, whatever its previous state was.
                this.ms.State = Web.Lib.ServiceState.处理中.GetHashCode();
                this.bs.Update(this.ms);
                Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
                return;
            }
            // The "id=X or MastId=X" filter returns the master row and all of its replies, sorted
            // by ascending id.
            DataRowCollection rows = this.bs.GetList("v_Service", -1, "id=" + this.ms.id + " or MastId=" + this.ms.id, "id asc", "").Tables[0].Rows;
            foreach (DataRow row in rows)
            {
                this.MsgInfoList = this.MsgInfoList + "<dl style=\"padding:5px; border-bottom:solid 1px #e1e1e1;\">";
                // Rows with UserType 0 get a fixed red label. Every other row shows its
                // HTML-encoded UserName.
                if (((int) row["UserType"]) == 0)
                {
                    this.MsgInfoList = this.MsgInfoList + "<dt style=\"width:100px; text-align:center;color:Red \">用户";
                }
                else
                {
                    this.MsgInfoList = this.MsgInfoList + HttpUtility.HtmlEncode(Convert.ToString(row["UserName"]));
                }
                this.MsgInfoList = string.Concat(new object[] { this.MsgInfoList, "</dt> <dd style=\"width:100%\"><h6 style=\"font:11px Arial, Helvetica, sans-serif; color:#444; width:100%; height:25px; line-height:25px; border-bottom:dashed 1px #6faae0; font-weight:normal\">于 ", row["AddTime"], " 留言</h6>", HttpUtility.HtmlEncode(Convert.ToString(row["Description"])), "</dd></dl>" });
            }
        }

        /// <summary>
        /// Builds the WHERE clause and the pager query string side by side, so page links keep the
        /// active filters. For example, stype=2 with sKey "ab" adds " and UserName like '%ab%'" and
        /// makes the query string "?skey=ab&amp;stype=2".
        /// </summary>
        protected void DefaultAction()
        {
            this.UI_List.Visible = true;
            string strWhere = "AgentUserId=" + this.AgentUserId;
            string queryString = "?";
            if (!string.IsNullOrEmpty(this.sKey))
            {
                queryString = queryString + "skey=" + base.Server.UrlEncode(this.sKey);
            }
            if (this.stype > 0)
            {
                // stype 1 reads sKey as a user id; a non-numeric key becomes 0. Any other positive
                // stype searches by name, with single quotes doubled for the SQL literal.
                strWhere = strWhere + "" + ((this.stype == 1) ? (" and UserId=" + CommonLib.ToObj.GetInt32(this.sKey, 0)) : (" and UserName like '%" + (this.sKey ?? "").Replace("'", "''") + "%'"));
                queryString = queryString + "&stype=" + this.stype;
            }
            if (this.sClassId > 0)
            {
                string classIds = "";
                BLL.AllClass classBll = new BLL.AllClass();
                Model.AllClass model = classBll.GetModel(this.sClassId);
                // An unknown class id gives "ClassId in (0)". Otherwise the class's ChildStr is
                // placed directly inside the IN list.
                if (model == null)
                {
                    classIds = "0";
                }
                else
                {
                    classIds = classIds + model.ChildStr;
                }
                strWhere = strWhere + " and ClassId in (" + classIds + ")";
                queryString = queryString + "&sClassId=" + this.sClassId;
            }
            if (this.State > 0)
            {
                strWhere = strWhere + " and State=" + this.State;
                queryString = queryString + "&State=" + this.State;
            }
            int pageSize = 20;
            // The record count feeds both the pager HTML and GetPagerIndex. That keeps the page
            // links and the fetched slice in step at 20 rows per page.
            int recordCount = this.bs.GetRecordCount("v_Service", strWhere);
            this.Pager.InnerHtml = Web.Lib.Fast.GetPagerString("/AdminManager/Setting/Service.aspx" + queryString, recordCount, pageSize, "first", "last");
            int[] pagerIndex = Web.Lib.Fast.GetPagerIndex(recordCount, pageSize, "first");
            DataRowCollection rows = this.bs.GetListByPage("v_Service", strWhere, "id Desc", pagerIndex[0], pagerIndex[1]).Tables[0].Rows;
            foreach (DataRow row in rows)
            {
                // Each ticket becomes one <dl> block. The numeric State is turned back into its
                // ServiceState name with Enum.Parse. The handling link has empty text for 已完结
                // tickets, while the delete link is always written.
                this.ServiceMsgList = string.Concat(new object[] {
                    this.ServiceMsgList,
                    "<dl style=\"padding:5px; border-bottom:solid 1px #e1e1e1;\">",
                    row["UserId"],
                    " 留言</h6>",
                    HttpUtility.HtmlEncode(Convert.ToString(row["UserName"])),
                    " 留言</h6>",
                    HttpUtility.HtmlEncode(Convert.ToString(row["DisplayName"])),
                    " 留言</h6>",
                    Enum.Parse(typeof(Web.Lib.ServiceState), row["State"].ToString()).ToString(),
                    " 留言</h6>",
                    row["AddTime"],
                    "留言</h6> <p style=\"color:#666; padding:5px 0\"><strong><a href=\"service.aspx?Action=info&id=",
                    row["id"],
                    "\" title=\"处理服务单\">",
                    (((int) row["State"]) == Web.Lib.ServiceState.已完结.GetHashCode() ? "" : ("处理" + row["id"] + "单")),
                    "</a> <a href=\"service.aspx?Action=DEL&id=",
                    row["id"],
                    "\">删除</a></strong></p></dd></dl>"
                });
            }
        }

        /// <summary>
        /// Sets the agent's ticket to 已完结 on any HTTP method, without taking a reply.
        /// </summary>
        private void overService()
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            Model.Service model = this.bs.GetModel("id=" + id + " and agentuserid=" + this.AgentUserId);
            if (model == null)
            {
                Web.Lib.Fast.ShowMsg("False", "没有找到内容", "");
            }
            model.State = Web.Lib.ServiceState.已完结.GetHashCode();
            this.bs.Update(model);
            Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
        }

        protected void Del()
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            // The master row is removed first, then its replies by MastId. Both deletes carry the
            // agent condition, so rows belonging to other agents stay.
            this.bs.Delete("agentuserid=" + this.AgentUserId + " and id=" + id);
            this.bs.Delete("agentuserid=" + this.AgentUserId + " and mastid=" + id);
            Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            switch (this.Action)
            {
                case "DEL":
                    this.Del();
                    return;

                case "overservice":
                    this.overService();
                    return;

                case "info":
                    this.Info();
                    return;
            }
            this.DefaultAction();
        }

        public Service()
        {
            // All request values are read at construction time, before Page_Load. Action comes
            // from GET only, while the filters use Method.Request.
            this.Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, "");
            this.AgentUserId = BLL.SysApplication.AgentUser();
            this.bs = new BLL.Service();
            this.ms = new Model.Service();
            this.ServiceMsgList = "";
            this.MsgInfoList = "";
            this.stype = CommonLib.GetRequest.GetInt32("stype", CommonLib.Method.Request, 0);
            this.State = CommonLib.GetRequest.GetInt32("State", CommonLib.Method.Request, 0);
            // sClassId goes through ClassHelper.GetSelectId, and skey through reSetStr, before
            // DefaultAction uses them.
            this.sClassId = Web.Lib.ClassHelper.GetSelectId(CommonLib.GetRequest.GetString("sClassId", CommonLib.Method.Request, ""));
            this.sKey = Web.Lib.Fast.reSetStr(CommonLib.GetRequest.GetString("skey", CommonLib.Method.Request, ""));
        }
    }
}
