/*
 * Admin page for the agreement texts that belong to the current agent user, with the action query
 * value choosing delete, update, add or list. Every lookup and delete also filters on AgentUserId,
 * so an agent reaches only their own rows. Add and Update show the edit panel and save only on
 * POST, after BindModel copies the form onto mam.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using CommonLib;
using Model;
using BLL;

namespace Web.AdminManager.Setting
{
    public class Agreement : PageBase
    {
        protected int AgentUserId = SysApplication.AgentUser();
        protected string ShowList = "";
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        protected BLL.Agreement bam = new BLL.Agreement();
        protected Model.Agreement mam = new Model.Agreement();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;
        /// <summary>
        /// Copies the form onto mam and stamps the current agent id; the AgreeName default is a
        /// second read of the same field, falling back to an empty string.
        /// </summary>
        protected void BindModel()
        {
            mam.AgreeName = GetRequest.GetString("AgreeName", Method.Form, GetRequest.GetString("AgreeName", Method.Form, string.Empty));
            mam.Contect = GetRequest.GetString("Contect", Method.Form);
            mam.AgentUserId = AgentUserId;
            mam.TitleColor = GetRequest.GetString("TitleColor-hidden", Method.Form, "");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            var AgreeId = GetRequest.GetInt32("AgreeId", Method.Get, 0);
            switch (Action)
            {
                case "Delete":
                    // The agent id in the filter keeps the delete to the agent's own row.
                    var ret = bam.Delete("AgentUserId=" + AgentUserId + " and id=" + AgreeId);
                    ret.ToString();
                    Web.Lib.Fast.ShowMsg("操作成功", "删除成功", Request.Path);
                    break;
                case "Update":
                    UI_Edit.Visible = true;
                    mam = bam.GetModel("AgentUserId=" + AgentUserId + " and id=" + AgreeId);
                    // The break skips BindModel, so a missing record is never written.
                    if (mam == null)
                    {
                        Web.Lib.Fast.ShowMsg("操作失败", "记录不存在", Request.Path);
                        break;
                    }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bam.Update(mam);
                        Web.Lib.Fast.ShowMsg("操作成功", "修改成功", Request.Path);
                    }
                    break;
                case "Add":
                    // mam is still the empty instance from the field initializer, so the new row
                    // holds only form values and the agent id.
                    UI_Edit.Visible = true;
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bam.Add(mam);
                        Web.Lib.Fast.ShowMsg("操作成功", "添加成功", Request.Path);
                    }
                    break;
                default:
                    UI_List.Visible = true;
                    var ml = bam.GetModelList("AgentUserId=" + AgentUserId);
                    for (int i = 0; i < ml.Count; i++)
                    {
                        ShowList += "<tr>";
                        // TitleColor goes through attribute encoding and AgreeName through HTML
                        // encoding before being added to the markup; an empty color adds no font
                        // tag.
                        ShowList += "<td>" + (string.IsNullOrEmpty(ml[i].TitleColor) ? "" : "<font color=\"" + HttpUtility.HtmlAttributeEncode(ml[i].TitleColor) + "\">") + HttpUtility.HtmlEncode(ml[i].AgreeName) + "</td>";
                        // Both links carry the row id back as AgreeId; delete asks for
                        // confirmation in the browser first.
                        ShowList += "<td>"
                            + "<a class=\"btn green btn-xs\" href=\"?action=Update&AgreeId=" + ml[i].id + "\"><i class=\"fa fa-edit\"></i> 编辑</a>&nbsp;"
                            + "<a class=\"btn red btn-xs\" href=\"?action=Delete&AgreeId=" + ml[i].id + "\"  onclick=\"return confirm('确定要删除这一项吗？')\"><i class=\"fa fa-trash-o\"></i> 删除</a>"
                            + "</td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
        }
    }
}
