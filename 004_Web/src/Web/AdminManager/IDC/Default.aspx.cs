/*
 * Manages data-centre rooms (IDC_ServerHome) on one page by switching on the "action" query value:
 * delete, edit, add, or, by default, either list the rooms or save their sort order. Room fields
 * are written only when AgentUserId is 1. Every edit or add post then calls BindProductPrice three
 * times, for IP, bandwidth and traffic prices, so the current agent's price rows match the posted
 * form. GET requests show either the UI_Edit or the UI_List panel, and the list is built as HTML
 * rows in ShowList. Each post that succeeds ends with ShowMsg pointing back to the bare
 * Request.Path.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using CommonLib;
using CommonLib.Enums;

namespace Web.AdminManager.IDC
{
    public class Default : PageBase
    {
        /// <summary>
        /// HTML table rows appended by the default GET branch; it stays null when no action renders
        /// the list.
        /// </summary>
        protected string ShowList;
        /// <summary>
        /// On edit this is replaced by the loaded record, so BindModel overwrites fields of that
        /// record and its id is kept.
        /// </summary>
        protected Model.IDC_ServerHome mish = new Model.IDC_ServerHome();
        protected BLL.IDC_ServerHome bish = new BLL.IDC_ServerHome();
        /// <summary>
        /// Read while the page instance is built, before Page_Load runs; a missing value gives the
        /// empty string, which falls to the default branch.
        /// </summary>
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        /// <summary>
        /// Copies posted room fields onto mish. HomeInfo is overwritten only for AgentUserId 1;
        /// otherwise the loaded value is left as it was.
        /// </summary>
        protected void BindModel()
        {
            mish.HomeName = GetRequest.GetString("HomeName", Method.Post, "机房名称");
            mish.NetType = GetRequest.GetString("NetType", Method.Post, "网络类型");
            mish.Memo = GetRequest.GetString("Memo", Method.Post, "");
            if (AgentUserId == 1)
            {
                mish.HomeInfo = GetRequest.GetString("HomeInfo", Method.Post, "");
            }
        }

        /// <summary>
        /// Reconciles one price kind (at) for item Id against every grade class of this agent. Each
        /// class gets a row that is updated or added, and any other row with the same ArtType,
        /// PriceId, AgentUserId and PriceType is deleted afterwards.
        /// </summary>
        protected void BindProductPrice(int Id, Web.Lib.ArtType at)
        {
            lmp = GetLMPP(Id, at);
            // The grade classes drive the loop, so a price row is kept only for grades that exist
            // now.
            List<Model.AllClass> lcc = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ClassType.明细.GetHashCode(), true);
            string idlist = "";
            foreach (Model.AllClass cc in lcc)
            {
                // Set when a stored row is reused, so that row is updated in place instead of a
                // duplicate being added.
                bool updateType = false;
                Model.ProductPrice pp = new Model.ProductPrice();
                foreach (Model.ProductPrice p in lmp)
                {
                    if (p.UserGrade == cc.id)
                    {
                        pp = p;
                        updateType = true;
                        break;
                    }
                }
                pp.AgentUserId = AgentUserId;
                pp.ArtType = at.GetHashCode();
                // Form field names are the enum name, the price name and the class id, e.g.
                // ArtType.IPPrice with class 3 reads "IPPriceHfPrice3"; a missing field stores 0.
                pp.HfPrice = GetRequest.GetDecimal(at + "HfPrice" + cc.id, Method.Post, 0);
                pp.MonPrice = GetRequest.GetDecimal(at + "MonPrice" + cc.id, Method.Post, 0);
                pp.PriceId = Id;
                pp.PriceType = Web.Lib.PriceType.机房.GetHashCode();
                pp.ThPrice = GetRequest.GetDecimal(at + "ThPrice" + cc.id, Method.Post, 0);
                pp.UserGrade = cc.id;
                pp.YearPrice = GetRequest.GetDecimal(at + "YearPrice" + cc.id, Method.Post, 0);
                if (updateType)
                {
                    bpp.Update(pp);
                    idlist += pp.id + ",";
                }
                else
                {
                    // Add returns the new row id, which is collected so the cleanup below does not
                    // delete the row just added.
                    idlist += bpp.Add(pp) + ",";
                }
            }
            idlist = idlist.TrimEnd(',');
            // When the agent has no grade classes the list is empty and no cleanup runs, so older
            // rows stay in place.
            if (!string.IsNullOrEmpty(idlist))
            {
                // E.g. kept ids 7 and 9 give "id not in (7,9)", and every other row for this item,
                // price kind and agent is deleted.
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + Web.Lib.PriceType.机房.GetHashCode() + " and id not in (" + idlist + ")");
                foreach (Model.ProductPrice pp in lmp)
                {
                    bpp.Delete(pp.id);
                }
            }
        }

        /// <summary>
        /// Loads the stored rows that BindProductPrice compares with, using the same four filters
        /// as its cleanup query.
        /// </summary>
        protected List<Model.ProductPrice> GetLMPP(int Id, Web.Lib.ArtType at)
        {
            return bpp.GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + Web.Lib.PriceType.机房.GetHashCode());
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            switch (Action)
            {
                case "delete":
                    if (AgentUserId == 1)
                    {
                        bish.Delete(id);
                        Web.Lib.Fast.ShowMsg("提醒", "删除成功", Request.Path);
                        return;
                    }
                    // A non-top agent asking to delete leaves the switch with neither panel made
                    // visible.
                    break;
                case "edit":
                    // Loaded on both GET and POST; the POST path needs it so Update and the price
                    // keys use the stored id.
                    mish = bish.GetModel(id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        // Other agents skip the room update but still save their own prices below.
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bish.Update(mish);
                        }
                        BindProductPrice(mish.id, Web.Lib.ArtType.IPPrice);
                        BindProductPrice(mish.id, Web.Lib.ArtType.BWPrice);
                        BindProductPrice(mish.id, Web.Lib.ArtType.FlowPrice);
                        Web.Lib.Fast.ShowMsg("提醒", "编辑成功", Request.Path);
                        return;
                    }
                    // A GET shows the edit form; returning here keeps the list from being built.
                    UI_Edit.Visible = true;
                    return;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            // The id returned by Add keys the price rows, so prices can only be
                            // saved after the room exists.
                            int hid = bish.Add(mish);
                            BindProductPrice(hid, Web.Lib.ArtType.IPPrice);
                            BindProductPrice(hid, Web.Lib.ArtType.BWPrice);
                            BindProductPrice(hid, Web.Lib.ArtType.FlowPrice);
                            Web.Lib.Fast.ShowMsg("提醒", "添加成功", Request.Path);
                            return;
                        }
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                        return;
                    }
                    // A post from a non-top agent saves nothing and shows neither panel.
                    break;
                default:
                    if (Request.HttpMethod.ToLower() == "post" )
                    {
                        if (AgentUserId == 1)
                        {
                            List<Model.IDC_ServerHome> l = bish.GetModelList("");
                            foreach (Model.IDC_ServerHome h in l)
                            {
                                // Each room's order comes from the "Orders{id}" input written in
                                // the list; a room with no posted field is set to 0.
                                h.Orders = GetRequest.GetInt32("Orders" + h.id, Method.Post, 0);
                                bish.Update(h);
                            }
                            Web.Lib.Fast.ShowMsg("提醒", "保存排序成功", Request.Path);
                            return;
                        }
                    }
                    else
                    {
                        UI_List.Visible = true;
                        List<Model.IDC_ServerHome> l = new BLL.IDC_ServerHome().GetModelList("", -1, "", "Orders");
                        for (int i = 0; i < l.Count; i++)
                        {
                            ShowList += "<tr class=\"row1\" >";
                            ShowList += "<td align=\"center\" class=\"row1\">" + HttpUtility.HtmlEncode(l[i].HomeName) + "</td>";
                            ShowList += "<td align=\"center\" class=\"row1\">" + HttpUtility.HtmlEncode(l[i].NetType) + "</td>";
                            // The input name matches the field read when sort orders are posted.
                            ShowList += "<td align=\"center\" class=\"row1\">" + @"<input type=""text"" maxlength=""850"" name=""Orders" + l[i].id + @""" style=""width:50px"" value=""" + l[i].Orders + @""" class=""sort-number"">" + "</td>";
                            // Non-top agents see the edit link labelled for prices and no delete
                            // link.
                            ShowList += "<td align=\"center\" class=\"row1\"><a class=\"btn_select\" href='?action=edit&id=" + l[i].id + "'><span class=\"config\">" + (AgentUserId == 1 ? "编辑" : "价格") + "</span></a>" + (AgentUserId == 1 ? "&nbsp;<a class=\"btn_select\" href='?action=delete&id=" + l[i].id + "'><span class=\"link\">删除</span></a>" : "") + "</td>";
                            ShowList += "</tr>";
                        }
                    }
                    break;
            }
        }
    }
}
