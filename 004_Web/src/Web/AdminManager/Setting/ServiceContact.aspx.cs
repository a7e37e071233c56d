/*
 * Admin page for an agent's contact entries. The ac query value chooses adding, editing, deleting
 * or the default list, and every read and write is limited to the AgentUserId taken when the page
 * object is created. Add and Edit share Bind to copy posted fields into msc, then show a success
 * message that points back to Request.Path. The list view renders one table row per entry, each
 * with an Orders_{id} input. Posting that form back to the default action writes each input into
 * the matching record's Orders.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using CommonLib;
using Web.Lib;

namespace Web.AdminManager.Setting
{
    public class ServiceContact : System.Web.UI.Page
    {
        /// <summary>
        /// Resolved once per request when the page object is built; every lookup, list and delete
        /// below puts it into the filter, so they only touch this agent's rows.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected BLL.ServiceContact bsc = new BLL.ServiceContact();
        protected Model.ServiceContact msc = new Model.ServiceContact();
        protected string ServiceContactList = "";
        protected HtmlGenericControl UI_Info;
        protected HtmlGenericControl UI_List;
        protected HtmlTableCell Pager;

        /// <summary>
        /// Copies the posted form onto msc and stamps the agent id; missing fields fall back to
        /// empty strings or ServiceType 0. Called from Edit, it overwrites the loaded model but
        /// leaves its id alone, so Update targets the same row.
        /// </summary>
        protected void Bind()
        {
            msc.AgentUserId = this.AgentUserId;
            msc.ServiceName = GetRequest.GetString("ServiceName", Method.Post, "");
            msc.ServiceType = GetRequest.GetInt32("ServiceType", Method.Post, 0);
            msc.ServiceValue = GetRequest.GetString("ServiceValue", Method.Post, "");
        }

        protected void Add()
        {
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                bsc.Add(msc);
                Web.Lib.Fast.ShowMsg("操作成功!", "主人, 办事处信息成功增加!", Request.Path);
            }
            this.UI_Info.Visible = true;
        }

        protected void Edit()
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            // The filter uses both agent and id, so a missing id (default 0) or another agent's id
            // returns null and takes the 404 branch.
            msc = bsc.GetModel("AgentUserId=" + AgentUserId + " and id=" + id);
            if (msc == null)
            {
                Web.Lib.Fast.ShowHttpError(404);
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                bsc.Update(msc);

                Web.Lib.Fast.ShowMsg("操作成功!", "主人, 办事处信息成功修改!", Request.Path);
            }
            this.UI_Info.Visible = true;
        }

        protected void DefaultList()
        {
            if (Request.HttpMethod.ToLower() == "post")
            {
                List<Model.ServiceContact> list = bsc.GetModelList("AgentUserId=" + AgentUserId);
                foreach (Model.ServiceContact m in list)
                {
                    // Each record reads its own Orders_{id} field written by the list view below;
                    // a record with no matching posted field gets order 0.
                    m.Orders = GetRequest.GetInt32("Orders_" + m.id, Method.Post, 0);
                    bsc.Update(m);
                }
                Web.Lib.Fast.ShowMsg("操作成功!", "主人, 办事处信息排序成功!", Request.Path);
            }
            else
            {
                this.UI_List.Visible = true;
                // Higher Orders come first and ties go to the newer id, e.g. orders 5, 5, 2 with
                // ids 3, 7, 1 render in the order 7, 3, 1.
                DataRowCollection drs = bsc.GetList("AgentUserId=" + AgentUserId, "Orders desc,id desc").Tables[0].Rows;
                foreach (DataRow dr in drs)
                {
                    ServiceContactList += "<tr>";
                    // The stored type number is shown as its ServiceType member name; Enum.Parse
                    // also accepts a number with no defined member, which then prints as the
                    // number itself.
                    ServiceContactList += "<td>" + ((ServiceType)Enum.Parse(typeof(ServiceType), dr["ServiceType"].ToString())).ToString() + "</td>";
                    ServiceContactList += "<td>" + HttpUtility.HtmlEncode(dr["ServiceName"].ToString()) + "</td>";
                    ServiceContactList += "<td>" + HttpUtility.HtmlEncode(dr["ServiceValue"].ToString()) + "</td>";
                    // The input name must keep the Orders_ prefix that the POST branch above reads
                    // back.
                    ServiceContactList += "<td><input name='Orders_" + dr["id"] + "' value='" + dr["Orders"] + "' type='text' style='width:30px;'/></td>";
                    ServiceContactList += "<td><a href='ServiceContact.aspx?ac=edit&id=" + dr["id"] + "'>修改</a> | <a href='ServiceContact.aspx?ac=del&id=" + dr["id"] + "'>删除</a></td>";
                    ServiceContactList += "</tr>";
                }
            }
        }

        protected void Del()
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            bsc.Delete("AgentUserId=" + AgentUserId + " and id=" + id);
            Web.Lib.Fast.ShowMsg("操作成功!", "主人, 办事处信息删除成功!", Request.Path);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or unrecognised ac falls through to the list view.
            string Action = GetRequest.GetString("ac", Method.Get, "");
            switch (Action)
            {
                case "add":
                    Add();
                    break;
                case "edit":
                    Edit();
                    break;
                case "del":
                    Del();
                    break;
                default:
                    DefaultList();
                    break;
            }
        }
    }
}
