/*
 * Handles the member's support-ticket page. Page_Load reads the action query value and dispatches
 * to one method: info shows a ticket or appends a reply, overService closes a ticket, AddAction
 * opens one, and DefaultList shows the filtered, paged list. It then always renders ticket.html
 * with whatever that method put into th. A ticket is a Service row with MastId 0, and its
 * follow-up messages are further Service rows whose MastId holds the ticket's id. Every lookup is
 * scoped to AgentUserId, and info and overService also compare the ticket's UserId with the
 * member's id.
 */
using System;
using System.Data;
using CommonLib;
using Web.Lib;
using Model;

namespace Web.User
{
    /// <summary>
    /// service 的摘要说明
    /// </summary>
    public class service : MemberInfo
    {
        /// <summary>
        /// The data access object is created once per page instance in the constructor and shared
        /// by every action method.
        /// </summary>
        protected BLL.Service bs;

        public service()
        {
            bs = new BLL.Service();
        }

        /// <summary>
        /// Closes a ticket: loads it by the id query value within the current agent, checks the
        /// member owns it, then sets State to ServiceState.已完结 and saves it.
        /// </summary>
        private void overService()
        {
            int MastId = GetRequest.GetInt32("id", Method.Get, 0);
            Model.Service mos = bs.GetModel("id=" + MastId + " and AgentUserId=" + AgentUserId);
            if (mos == null)
            {
                Fast.ShowMsg(icon.error, "非法访问", "");
            }
            // Ownership is checked apart from the query, against the id held in BASE_Member.
            if (mos.UserId != (int)BASE_Member["id"])
            {
                Fast.ShowMsg(icon.error, "非法访问", "");
            }
            // GetHashCode on an int-backed enum value returns its underlying integer, which is the
            // form State is stored in.
            mos.State = ServiceState.已完结.GetHashCode();
            bs.Update(mos);
            Fast.ShowMsg(icon.success, "操作成功!", "0");
        }

        //判断是否已关闭
        private void info()
        {
            // Uses the same lookup and ownership checks as overService, then either appends a
            // reply on POST or puts the ticket and its thread into th for display.
            int MastId = GetRequest.GetInt32("id", Method.Get, 0);
            Model.Service mos = bs.GetModel("id=" + MastId + " and AgentUserId=" + AgentUserId);
            if (mos == null)
            {
                Fast.ShowMsg(icon.error, "非法访问", "");
            }
            if (mos.UserId != (int)BASE_Member["id"])
            {
                Fast.ShowMsg(icon.error, "非法访问", "");
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                // A ticket in state 已完结 accepts no more replies.
                if (mos.State == ServiceState.已完结.GetHashCode())
                {
                    Fast.ShowMsg(icon.error, "工单已完成，无法追加信息", "");
                }
                // The reply is a child row: MastId links it to the ticket, with ClassId 0, an
                // empty Title and a literal State of 1.
                Model.Service m = new Model.Service();
                m.AddTime = DateTime.Now;
                m.ClassId = 0;
                m.Description = GetRequest.GetString("Description", Method.Post, "");
                m.MastId = MastId;
                m.State = 1;
                m.Title = "";
                m.UserId = (int)BASE_Member["id"];
                m.AgentUserId = AgentUserId;
                bs.Add(m);
                // Adding a reply moves the parent ticket back to 待处理, so a closed ticket can only
                // be reopened by this path if its state differs from 已完结.
                mos.State = ServiceState.待处理.GetHashCode();

                bs.Update(mos);

                Fast.ShowMsg(icon.success, "发送成功!", "0");
                return;
            }

            th.Put("view", mos);
            // The thread is the ticket itself (matched by id) plus all of its replies (matched by
            // mastid), in ascending id order.
            th.Put("Calist", bs.GetList("*", -1, "id=" + mos.id + " or mastid=" + mos.id, "id"));


        }
               

        /// <summary>
        /// 页面加载时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = GetRequest.GetString("action", Method.Get, "");
            th.Put("action", action);
            // Any other action, including a missing one, shows the list.
            switch (action)
            {
                case "info":
                    info();
                    break;                
                case "over":
                    overService();
                    break;
                case "add":
                    AddAction();
                    break;
                default:
                    DefaultList();
                    break;
            }


            // Reached after every branch; the template receives the action value through th,
            // together with whatever the chosen method added.
            th.Display("ticket.html");
        }



        /// <summary>
        /// 添加操作
        /// </summary>
        protected void AddAction()
        {
            // A GET request only puts ClassId 0 for the empty form. A POST request checks class,
            // title and description before saving a new top-level ticket.
            if (Request.HttpMethod.ToLower() == "post")
            {
                int ClassId = ClassHelper.GetSelectId(GetRequest.GetString("ClassId", Method.Post, "0"));
                string Title = GetRequest.GetString("Title", Method.Post, "");
                string Description = GetRequest.GetString("Description", Method.Post, "");

                if (ClassId == 0)
                {
                    Fast.ShowMsg(icon.error, "请选择问题类型", "");
                }
                if (string.IsNullOrEmpty(Title))
                {
                    Fast.ShowMsg(icon.error, "请输入标题", "");
                }
                if (string.IsNullOrEmpty(Description))
                {
                    Fast.ShowMsg(icon.error, "请输入内容", "");
                }


                Model.Service m = new Model.Service();
                m.AddTime = DateTime.Now;
                m.ClassId = ClassId;
                m.Description = Description;
                // MastId 0 makes this row a ticket rather than a reply; replies carry the ticket's
                // id in this field.
                m.MastId = 0;
                m.State = ServiceState.待处理.GetHashCode();
                m.Title = Title;
                m.UserId = (int)BASE_Member["id"];
                m.AgentUserId = AgentUserId;
                bs.Add(m);
                Fast.ShowMsg(icon.success, "发送成功!", "0");
                return;
            }
            th.Put("ClassId", 0);
        }


        /// <summary>
        /// 默认页列表页
        /// </summary>
        protected void DefaultList()
        {

            // Starts by limiting rows to this agent and member. Each optional criterion below
            // appends an AND clause to filter and a matching piece to url, so the pager links keep
            // the filters.
            string filter = "AgentUserId=" + AgentUserId + " and UserId=" + UserId;
            string url = "page";

            int selId = ClassHelper.GetSelectId(GetRequest.GetString("ClassId", Method.All, "0"));

            int State = GetRequest.GetInt32("State", Method.All, 0);
            th.Put("State", State);
            int MastId = GetRequest.GetInt32("MastId", Method.All, 0);
            th.Put("MastId", MastId);
            string Title = Fast.reSetStr(GetRequest.GetString("Title", Method.All, ""));
            th.Put("Title", Title);
            if (!string.IsNullOrEmpty(Title))
            {
                url += "&Title=" + Server.UrlEncode(Title);
            }

            if (!string.IsNullOrEmpty(Title))
            {
                // A MastId of 1 switches to search by id: Title is parsed as the ticket id,
                // with 0 if it is not numeric. For example, Title "42" yields " and id=42" when
                // MastId is 1; any other MastId matches Title as a substring of the ticket title.
                filter += MastId == 1 ? " and id=" + ToObj.GetInt32(Title, 0) : " and Title like '%" + Title.Replace("'", "''") + "%'";
                url += "&MastId=" + MastId;
            }
            // The selected class is replaced by its ChildStr inside an IN list; an unknown class
            // id puts "0" in the list instead.
            if (selId > 0)
            {
                string ClassIdStr = "";
                BLL.AllClass ac = new BLL.AllClass();
                Model.AllClass acModel = ac.GetModel(selId);
                if (acModel == null)
                {
                    ClassIdStr = "0";
                }
                else
                {
                    ClassIdStr += acModel.ChildStr;
                }

                filter += " and ClassId in (" + ClassIdStr + ")";
                url += "&ClassId=" + selId;
            }

            if (State > 0)
            {
                filter += " and State=" + State;
                url += "&State=" + State;
            }

            int recordCount = bs.GetRecordCount(filter);
            int pageSize = 20;
            // The two values are worked out from the record count, the page size of 20 and the
            // page query value, and are passed as the last two arguments of GetListByPage.
            int[] zh = Fast.GetPagerIndex(recordCount, pageSize, "page");
            th.Put("Calist", bs.GetListByPage(filter, "id desc", zh[0], zh[1]).Tables[0].Rows);
            // The pager base is "0&" plus url; for example, filtering only by State 2 gives
            // "0&page&State=2".
            th.Put("PageString", Fast.GetPagerString("0&" + url, recordCount, pageSize, "page", "<li class=\"paginate_button\"><span class=\"page-link\">{p}</span></li>"));

            th.Put("ClassId", selId);
        }
    }
}
