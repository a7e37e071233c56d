/*
 * Admin page for listing, adding, editing, deleting and reordering domain product entries and
 * their prices, plus a detail view for one domain application. Page_Load dispatches on the Action
 * query value. Edit and Add fill the shared mdl model through BindModel, save it, and pass it with
 * a fixed table name to DomainPriceHelper. The UI_List, UI_Edit and UI_Info panels are switched on
 * per branch, and ShowList and PriceHTML hold HTML built for the markup. Delete, add, the Edit row
 * update and reordering run only when AgentUserId is 1, while the Edit price update runs for any
 * agent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.HtmlControls;
using CommonLib;
using BLL;
using Web.Lib;
using Model;

namespace Web.AdminManager.Product
{
    /// <summary>
    /// 域名价格设置
    /// </summary>
    public class Domain : PageBase
    {
        /// <summary>
        /// Set once per page instance when the field initialisers run; the value 1 unlocks the
        /// write branches and the delete links.
        /// </summary>
        protected int AgentUserId = SysApplication.AgentUser();
        /// <summary>
        /// An empty or missing Action falls through to the list branch in Page_Load.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");
        protected BLL.DomainList bdl = new BLL.DomainList();
        protected Model.DomainList mdl = new Model.DomainList();
        protected string PriceHTML = "";
        protected string ShowList = "";
        protected DataRowCollection DomainUser;
        protected HtmlGenericControl UI_List;
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_Info;

        /// <summary>
        /// 绑定对象。
        /// </summary>
        protected void BindModel()
        {
            // A missing field gives "False"; bool.Parse accepts only true or false, in any letter
            // case, and throws on any other posted text.
            mdl.DisAgent = bool.Parse(GetRequest.GetString("DisAgent", Method.Post, "False"));
            mdl.DefaultCheck = bool.Parse(GetRequest.GetString("DefaultCheck", Method.Post, "False"));
            mdl.DomainRoot = GetRequest.GetString("DomainRoot", Method.Post, "");
            // DomainType falls back to 1 when the field is absent or not a number.
            mdl.DomainType = GetRequest.GetInt32("DomainType", Method.Post, 1);
            mdl.ProductName = GetRequest.GetString("ProductName", Method.Post, "");
            mdl.TitleColor = GetRequest.GetString("TitleColor", Method.Post, "");
        }

        /// <summary>
        /// 查看详细信息
        /// </summary>
        protected void Info()
        {
            // Any agent other than 1 gets a 404 for the detail view.
            if (AgentUserId != 1) { Web.Lib.Fast.ShowHttpError(404); }
            int Id = GetRequest.GetInt32("id", Method.Get, 0);
            BLL.DomainUser bll = new BLL.DomainUser();
            // Id is 0 when the query has no usable id, and the lookup then filters on id=0.
            DomainUser = bll.GetList("*", -1, "id=" + Id, "").Tables[0].Rows;
            if (DomainUser.Count <= 0) { Web.Lib.Fast.ShowHttpError(404); }
            this.UI_Info.Visible = true;
            if (Request.HttpMethod.ToLower() == "post")
            {
                // Only the posted value "reject" takes this branch; any other post, including one
                // with no Method field, goes on to create the domain.
                if (GetRequest.GetString("Method", Method.Post, "") == "reject")
                {
                    //不通过审核申请
                    Model.DomainUser model = bll.GetModel((int)DomainUser[0]["Id"]);
                    // The new State comes straight from the form and is 0 when none is posted.
                    model.State = GetRequest.GetInt32("State", Method.Post, 0);
                    bll.Update(model);
                    Fast.ShowMsg("操作成功!", "返回列表页", Request.Path + "?Action=Info&id=" + Id);
                }
                else
                {
                    Model.DomainUser model = bll.GetModel((int)DomainUser[0]["Id"]);
                    // The outcome of CreateDomain picks only the message text; the redirect target
                    // is the same either way.
                    bool result = Web.API.Domain.DomainHelper.CreateDomain(model);
                    Fast.ShowMsg("操作成功!", result ? "开通申请已通过" : "开通失败!", Request.Path + "?Action=Info&id=" + Id);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int Id = GetRequest.GetInt32("id", Method.Get, 0);
            switch (this.Action)
            {
                case "Info":
                    Info();
                    break;
                case "Del":
                    if (this.AgentUserId == 1)
                    {
                        bdl.Delete(Id);
                        Fast.ShowMsg("操作成功!", "返回列表页!", Request.Path);
                    }
                    break;
                case "Edit":
                    UI_Edit.Visible = true;
                    // Loading first means BindModel overwrites only its six fields, so the id and
                    // any other stored values survive the Update.
                    mdl = bdl.GetModel(Id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (this.AgentUserId == 1)
                        {
                            BindModel();
                            bdl.Update(mdl);
                        }
                        // Runs even when the agent is not 1, so the price data is rewritten from
                        // the loaded, unchanged model.
                        Web.Lib.DomainPriceHelper.UpdateDomainPriceForDateBase(mdl, "ValviBex_DomainPrice");
                        Fast.ShowMsg("操作成功!", "返回列表页", Request.Path);
                    }
                    break;
                case "Add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (this.AgentUserId == 1)
                        {
                            BindModel();
                            // Uniqueness is judged on the pair of DomainRoot and DomainType, so
                            // the same root may exist once per type.
                            if (bdl.Exists(mdl.DomainRoot, mdl.DomainType))
                            {
                                Fast.ShowMsg("操作失败!", "该域名已存在!", "");
                            }
                            bdl.Add(mdl);
                            Web.Lib.DomainPriceHelper.UpdateDomainPriceForDateBase(mdl, "ValviBex_DomainPrice");
                            Fast.ShowMsg("操作成功!", "成功添加域名!", Request.Path);
                        }
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                default:
                    this.UI_List.Visible = true;
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        //更新顺序
                        if (this.AgentUserId == 1)
                        {
                            // Each entry reads the form field "order" plus its id, matching the
                            // inputs built in the list HTML; a missing field sets Orders to 0.
                            List<Model.DomainList> model = bdl.GetModelList("");
                            for (int i = 0; i < model.Count; i++)
                            {
                                Model.DomainList temp = model[i];
                                temp.Orders = GetRequest.GetInt32("order" + temp.id, Method.Post, 0);
                                bdl.Update(temp);
                            }
                            Fast.ShowMsg("操作成功!", "域名更新!", Request.Path);
                        }
                    }
                    else
                    {
                        DataRowCollection drc = bdl.GetList("").Tables[0].Rows;
                        foreach (DataRow drr in drc)
                        {
                            // A non-empty TitleColor becomes an inline colour style. A DomainType
                            // equal to the 二级域名 enum value shows "二级", and any other value shows
                            // "顶级".
                            ShowList += @"<tr class='list'>
			<td align='center' " + (string.IsNullOrEmpty(drr["TitleColor"].ToString()) ? "" : @"style='color:" + drr["TitleColor"] + ";'") + ">" + drr["ProductName"] + @"</span> (" + ((int)drr["DomainType"] == (int)CommonLib.Enums.DomainType.二级域名 ? "二级" : "顶级") + @")</td>
			<td align='center'>" + drr["DomainRoot"] + @"</td>
			<td align='center'>
			<input type='text' size='1' value='" + drr["Orders"] + @"' name='order" + drr["id"] + @"' />
			</td>
            <td align='center'>
               <a href='?Action=Edit&id=" + drr["id"] + @"' class='bluebtn'>编辑</a>
                " + (AgentUserId == 1 ? @"<a href='?Action=Del&id=" + drr["id"] + @"' onclick=""return myconfirm('确定要删除该域名吗?')"" class='redbtn'>移除</a>" : "") + @"
            </td>
			</tr>";
                        }
                    }
                    break;
            }
            // In the list and Info branches mdl is still the freshly constructed model, so the
            // price HTML is built from its default values.
            PriceHTML = Web.Lib.DomainPriceHelper.GetDomainPriceHTMLWithDataBase(mdl, "ValviBex_DomainPrice");
        }
    }
}
