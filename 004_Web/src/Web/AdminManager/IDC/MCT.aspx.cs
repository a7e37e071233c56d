/*
 * Manages server racks (IDC_MCT) with the same action switch as the room page: delete and rack
 * writes are limited to AgentUserId 1, while any agent's edit post saves that agent's own prices.
 * Prices cover one kind only, MCTPrice, stored under PriceType 机柜. BindProductPrice adds or
 * updates a row per grade class of the agent and then deletes the item's other rows for that kind.
 * The default branch renders the rack list into ShowList and has no sort-order saving, so a post
 * without an action simply renders the list again.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using CommonLib;
using CommonLib.Enums;

namespace Web.AdminManager.IDC
{
    public class MCT : PageBase
    {
        protected string ShowList;
        /// <summary>
        /// Replaced by the loaded rack on edit, so BindModel changes that record and its id is
        /// kept.
        /// </summary>
        protected Model.IDC_MCT mim = new Model.IDC_MCT();
        protected BLL.IDC_MCT bim = new BLL.IDC_MCT();
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        /// <summary>
        /// Sets every posted rack field; a missing field clears it to an empty string.
        /// </summary>
        protected void BindModel()
        {
            mim.MCTName = GetRequest.GetString("MCTName", Method.Post, "");
            mim.MCTType = GetRequest.GetString("MCTType", Method.Post, "");
            mim.Power = GetRequest.GetString("Power", Method.Post, "");
            mim.Memo = GetRequest.GetString("Memo", Method.Post, "");
        }

        /// <summary>
        /// Makes this agent's MCTPrice rows for rack Id match the posted form: one row per grade
        /// class is updated or added, then other rows for the rack are deleted.
        /// </summary>
        protected void BindProductPrice(int Id, Web.Lib.ArtType at)
        {
            lmp = GetLMPP(Id, at);
            List<Model.AllClass> lcc = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ClassType.明细.GetHashCode(), true);
            string idlist = "";
            foreach (Model.AllClass cc in lcc)
            {
                // True once a stored row is reused, so it is updated instead of a second row being
                // added.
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
                // Field names combine the enum name, the price name and the class id, e.g.
                // "MCTPriceMonPrice5"; absent fields are stored as 0.
                pp.HfPrice = GetRequest.GetDecimal(at + "HfPrice" + cc.id, Method.Post, 0);
                pp.MonPrice = GetRequest.GetDecimal(at + "MonPrice" + cc.id, Method.Post, 0);
                pp.PriceId = Id;
                pp.PriceType = Web.Lib.PriceType.机柜.GetHashCode();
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
                    // The new id is kept so the cleanup query does not remove this row.
                    idlist += bpp.Add(pp) + ",";
                }
            }
            idlist = idlist.TrimEnd(',');
            // With no grade classes nothing was kept, and the cleanup is skipped so existing rows
            // remain.
            if (!string.IsNullOrEmpty(idlist))
            {
                // Deletes rows whose ids are not among those just updated or added, e.g. "id not
                // in (4,6)".
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + Web.Lib.PriceType.机柜.GetHashCode() + " and id not in (" + idlist + ")");
                foreach (Model.ProductPrice pp in lmp)
                {
                    bpp.Delete(pp.id);
                }
            }
        }

        /// <summary>
        /// Returns the rows BindProductPrice compares with, filtered like its cleanup query.
        /// </summary>
        protected List<Model.ProductPrice> GetLMPP(int Id, Web.Lib.ArtType at)
        {
            return bpp.GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + Web.Lib.PriceType.机柜.GetHashCode());
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            switch (Action)
            {
                case "delete":
                    if (AgentUserId == 1)
                    {
                        bim.Delete(id);
                        Web.Lib.Fast.ShowMsg("提醒", "删除成功", Request.Path);
                        return;
                    }
                    // A delete by another agent leaves the switch with no panel shown.
                    break;
                case "edit":
                    // Loaded before the method check so a post updates this record and keys the
                    // prices on its id.
                    mim = bim.GetModel(id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bim.Update(mim);
                        }
                        // Runs for every agent, whether or not the rack fields were written.
                        BindProductPrice(mim.id, Web.Lib.ArtType.MCTPrice);
                        Web.Lib.Fast.ShowMsg("提醒", "编辑成功", Request.Path);
                        return;
                    }
                    UI_Edit.Visible = true;
                    return;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            // Prices need the new rack id returned by Add.
                            int mctid = bim.Add(mim);
                            BindProductPrice(mctid, Web.Lib.ArtType.MCTPrice);
                            Web.Lib.Fast.ShowMsg("提醒", "添加成功", Request.Path);
                            return;
                        }
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                        return;
                    }
                    // A post from a non-top agent adds nothing and shows no panel.
                    break;
                default:
                    // Any unknown or empty action, including a post, ends here and renders the
                    // list.
                    UI_List.Visible = true;
                    List<Model.IDC_MCT> lm = new BLL.IDC_MCT().GetModelList("");
                    for (int i = 0; i < lm.Count; i++)
                    {
                        ShowList += "<tr class=\"row1\" >";
                        ShowList += "<td align=\"center\" class=\"row1\">" + HttpUtility.HtmlEncode(lm[i].MCTName) + "</td>";
                        ShowList += "<td align=\"center\" class=\"row1\">" + HttpUtility.HtmlEncode(lm[i].MCTType) + "</td>";
                        // Non-top agents get a price link to the edit action and no delete link.
                        ShowList += "<td align=\"center\" class=\"row1\"><a class=\"btn_select\" href='?action=edit&id=" + lm[i].id + "'><span class=\"config\">" + (AgentUserId == 1 ? "编辑" : "价格") + "</span></a>" + (AgentUserId == 1 ? "&nbsp;<a class=\"btn_select\" href='?action=delete&id=" + lm[i].id + "'><span class=\"link\">删除</span></a>" : "") + "</td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
        }
    }
}
