/*
 * Admin page that stores a broadcast message as a send job and then delivers it to one member per
 * request. Page_Load picks a mode from the Action query value: list jobs, compose a job, or
 * deliver the next message. SendMessage saves a job with an estimated recipient count and
 * LastMaxMemberId 0, then redirects to Start with the new id. Each Start call reloads that job,
 * finds the member with the lowest id above LastMaxMemberId that matches the job's target, writes
 * a Message for them and moves LastMaxMemberId forward. Progress between requests lives only in
 * the stored job record.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BLL;

namespace Web.AdminManager.Setting
{
    public class SendMsg : System.Web.UI.Page
    {
        /// <summary>
        /// Id of the current agent, read once per page instance; every job and member query here is
        /// filtered by it, except the recipient count for a single user name.
        /// </summary>
        protected int AgentUserId;
        /// <summary>
        /// Table rows built by DefaultAction, one per job, for the page markup to output.
        /// </summary>
        protected string MsgList;
        protected MessageSender bms;
        /// <summary>
        /// Number of members still matching the job's target at or after the current one, for
        /// display beside AllUserNum.
        /// </summary>
        protected int NowUserIndex;
        protected int AllUserNum;
        protected HtmlGenericControl UI_Start;
        protected HtmlGenericControl UI_SendMsg;
        protected HtmlGenericControl UI_List;
        protected HtmlTableCell Pager;

        public SendMsg()
        {
            AgentUserId = BLL.SysApplication.AgentUser();
            MsgList = "";
            bms = new BLL.MessageSender();
        }

        #region
        /// <summary>
        /// 默认操作
        /// </summary>
        protected void DefaultAction() 
        {
            // Lists this agent's jobs, 20 per page, with a continue link on each unfinished job.
            UI_List.Visible = true;
            int PageSize = 20;
            string condition = "AgentUserId=" + AgentUserId;
            int rCount = bms.GetRecordCount("",condition);
            // The two values returned for this record count and page size are passed as the paging
            // bounds of GetListByPage.
            int[] pageVS = Web.Lib.Fast.GetPagerIndex(rCount, PageSize);
            DataRowCollection drc = bms.GetListByPage("", "",condition,"", pageVS[0], pageVS[1]).Tables[0].Rows;
            foreach(DataRow dr in drc)
            {
                MsgList += "<tr>";
                MsgList += "    <td>" + dr["Title"] + "</td>";
                // Enum.Parse on the stored number gives the target's member name; a number with no
                // defined member does not throw and prints as the number itself.
                MsgList += "    <td>" + (Enum.Parse(typeof(CommonLib.Enums.SendMsgTarget), dr["SendMsgTarget"].ToString())).ToString() + "</td>";
                MsgList += "    <td>" + ((bool)dr["IsComplete"] ? "是" : "否") + "</td>";
                MsgList += "    <td>" + dr["AllUserNum"] + "</td>";
                // Incomplete jobs link back to Start with their id, so an interrupted send resumes
                // from the saved LastMaxMemberId.
                MsgList += "    <td>" + ((bool)dr["IsComplete"] ? "" : "<a href=\"?action=Start&id=" + dr["id"] + "\">继续发送</a>")+"</td>";
                MsgList += "    <td>" + dr["id"] + "</td>";
                MsgList += "</tr>";  
            }
            Pager.InnerHtml = Web.Lib.Fast.GetPagerString("?Action=", rCount, PageSize);
        }

        /// <summary>
        /// 发送信息
        /// </summary>
        protected void SendMessage()
        {
            // A GET only shows the compose form; the job is built from a POST.
            if(Request.HttpMethod.ToLower()=="post")
            {
                int PostType = CommonLib.GetRequest.GetInt32("SendMsgTarget", CommonLib.Method.Post, 0);
                // bool.Parse throws a FormatException for any posted value other than "true" or
                // "false", ignoring case.
                bool IsSendMail = bool.Parse(CommonLib.GetRequest.GetString("SendMail", CommonLib.Method.Post,"false"));
                string ReciveUserName = CommonLib.GetRequest.GetString("ReciveUserName", CommonLib.Method.Post,"");
                string Title = CommonLib.GetRequest.GetString("Title", CommonLib.Method.Post, "");
                string MsgContent = CommonLib.GetRequest.GetString("MsgContent", CommonLib.Method.Post, "");

                if (PostType==0)
                {
                    Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgFail, "必须选择发送对象！", "");
                }
                if(string.IsNullOrEmpty(Title))
                {
                    Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgFail, "标题不能为空！","");
                }
                if(string.IsNullOrEmpty(MsgContent))
                {
                    Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgFail, "内容不能为空！","");
                }
                if (IsSendMail && PostType == (int)CommonLib.Enums.SendMsgTarget.指定会员用户名 && string.IsNullOrEmpty(ReciveUserName))
                {
                    Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgFail, "发送的会员为空！", "");
                }
                // The new job starts incomplete with LastMaxMemberId 0, so the first Start picks
                // the lowest matching member id.
                BLL.MessageSender msgsender = new MessageSender();
                Model.MessageSender model = new Model.MessageSender();
                model.AddTime = DateTime.Now;
                model.AgentUserId = AgentUserId;
                model.LastMaxMemberId = 0;
                model.MsgContent = MsgContent;
                model.Title = Title;
                model.ReciveUserName = ReciveUserName;
                model.SendMsgTarget=PostType;
                model.IsComplete = false;
                model.SendMail = IsSendMail;

                //预估信息发送总量
                BLL.Member bm = new BLL.Member();
                // AllUserNum is an estimate taken at creation time and is not recounted while
                // sending.
                switch ((CommonLib.Enums.SendMsgTarget)Enum.Parse(typeof(CommonLib.Enums.SendMsgTarget),model.SendMsgTarget.ToString()))
                {
                    case CommonLib.Enums.SendMsgTarget.有效会员:
                        model.AllUserNum = bm.GetRecordCount("AND Enabled=1 AND AgentUserId=" + AgentUserId);
                        break;
                    case CommonLib.Enums.SendMsgTarget.无效会员:
                        model.AllUserNum = bm.GetRecordCount("AND Enabled=0 AND AgentUserId=" + AgentUserId);
                        break;
                    case CommonLib.Enums.SendMsgTarget.指定会员用户名:
                        // Single quotes are doubled so that the user name stays inside the SQL
                        // string literal.
                        model.AllUserNum = bm.GetRecordCount("AND UserName='" + (model.ReciveUserName ?? "").Replace("'", "''") + "'");
                        break;
                    case CommonLib.Enums.SendMsgTarget.所有会员:
                        model.AllUserNum = bm.GetRecordCount("");
                        break;
                }
                
                int id=msgsender.Add(model);
                // Passing true ends the current response, so nothing after the redirect runs for
                // this request.
                Response.Redirect(Request.Path + "?action=Start&id="+id+"",true);
            }
            else
            {
                UI_SendMsg.Visible = true;
            }
        }

        /// <summary>
        /// 开始发送
        /// </summary>
        protected void Start()
        {
            int id=CommonLib.GetRequest.GetInt32("id",CommonLib.Method.Get,0);
            // Matching on both id and AgentUserId means a job id belonging to another agent gives
            // the same result as an unknown id.
            Model.MessageSender model=bms.GetModelByCondition("","id="+id+" AND AgentUserId="+AgentUserId);
            if(model==null)
            {
                Web.Lib.Fast.ShowHttpError(404);
            }
            if(model.IsComplete)
            {
                Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgWarn, "信息发送已经结束", Request.Path);
            }
            UI_Start.Visible = true;
            BLL.Member mem = new BLL.Member();

            Model.Member model_member=new Model.Member();
            AllUserNum = model.AllUserNum;
            string condition = "";

            // Members are taken in ascending id order above LastMaxMemberId. Example: enabled ids
            // 3, 7 and 9 with LastMaxMemberId 0 pick member 3 and set LastMaxMemberId to 3, so the
            // next call picks 7.
            switch ((CommonLib.Enums.SendMsgTarget)Enum.Parse(typeof(CommonLib.Enums.SendMsgTarget), model.SendMsgTarget.ToString()))
            {
                case CommonLib.Enums.SendMsgTarget.有效会员:
                    condition = " AND id>" + model.LastMaxMemberId + " AND Enabled=1 AND AgentUserId=" + AgentUserId;
                    model_member = mem.GetModel("", condition, "id ASC");
                    break;
                case CommonLib.Enums.SendMsgTarget.无效会员:
                    condition = " AND id>" + model.LastMaxMemberId + " AND Enabled=0 AND AgentUserId=" + AgentUserId;
                    model_member = mem.GetModel("", condition, "id ASC");
                    break;
                case CommonLib.Enums.SendMsgTarget.指定会员用户名:
                    // A user-name job looks up one member and is marked complete straight away, so
                    // it delivers at most once.
                    condition="AND UserName='"+(model.ReciveUserName ?? "").Replace("'", "''")+"' AND AgentUserId="+AgentUserId+"";
                    model_member = mem.GetModel(condition);
                    model.IsComplete = true;
                    bms.Update(model);
                    break;
                case CommonLib.Enums.SendMsgTarget.所有会员:
                    condition = " AND id>" + model.LastMaxMemberId + " AND AgentUserId=" + AgentUserId;
                    model_member = mem.GetModel("", condition, "id ASC");
                    break;
            }
                
            // The count uses the same condition before LastMaxMemberId moves forward, so it
            // includes the current member: 3 in the example above.
            NowUserIndex = mem.GetRecordCount(condition);

            // If no member is left, the job is marked complete and the finish message is shown.
            if(model_member==null)
            {
                model.IsComplete = true;
                bms.Update(model);
                Web.Lib.Fast.ShowMsg(Web.Lib.Fast.MsgWarn, "信息发送已经结束", Request.Path);
            }
            BLL.Message bm = new BLL.Message();
            // Checking for an existing Message for this member and job means a repeated request
            // does not add a second copy or send a second mail.
            Model.Message model_msg = bm.GetModel("MemberId=" + model_member.id + " AND SenderId=" + model.id + "");

            if(model_msg==null)
            {
                model_msg = new Model.Message();
                model_msg.AddTime = DateTime.Now;
                model_msg.IsRead = false;
                model_msg.MemberId = model_member.id;
                model_msg.MsgContent = model.MsgContent;
                model_msg.MsgTitle = model.Title;
                model_msg.SenderId = model.id;
                bm.Add(model_msg);
                if(model.SendMail)
                {
                    BLL.Setting bs=new BLL.Setting();
                    // Mail settings are read from this agent's Setting rows and the message goes
                    // to the member's stored Email.
                    Web.Lib.Fast.SendMail(bs.GetList("AgentUserId=" + AgentUserId).Tables[0].Rows, model.Title, model.MsgContent, model_member.Email);
                }
            }
            // Saving the member id after every delivery is what lets the next call, or a resumed
            // one, carry on after this member.
            model.LastMaxMemberId = model_member.id;
            bms.Update(model);
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get,"");
            // Any Action value other than Start or SendMessage, including none, shows the job
            // list.
            switch (Action)
            {
                case "Start":
                    Start();
                    break;
                case "SendMessage":
                    SendMessage();
                    break;
                default:
                    DefaultAction();
                    break;
            }
        }
    }
}
