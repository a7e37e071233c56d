/*
 * Runs the back-office page for memory options, and the Action query value chooses between a list,
 * an add form, an edit form and a delete. A posted add or edit first copies the memory fields into
 * the shared mid model and saves it. BindProductPrice then stores one row of four period prices
 * per customer grade, tagged with the memory price type, and removes the item's other price rows.
 * Only agent 1 may add, delete or change memory records, while any agent's posted edit saves that
 * agent's own prices.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CommonLib;
using BLL;
using Model;
using System.Text;

namespace Web.AdminManager.IDC
{
    public class DDR : PageBase
    {
        /// <summary>
        /// Table rows built only in the default list branch; stays null for every other action.
        /// </summary>
        protected string ShowList;

        protected Model.IDC_DDR mid = new Model.IDC_DDR();
        protected BLL.IDC_DDR bid = new BLL.IDC_DDR();
        /// <summary>
        /// Read from the query string during field initialization, before Page_Load; an empty value
        /// shows the list.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", Method.Get, "");
        /// <summary>
        /// Owner of every price row touched here; only the value 1 permits changes to the memory
        /// records.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        /// <summary>
        /// Copies the posted memory fields into mid, falling back to empty strings; id is left as
        /// GetModel set it.
        /// </summary>
        protected void BindModel()
        {


            mid.DDRName = CommonLib.GetRequest.GetString("DDRName", Method.Form, "");
            mid.DDRType = CommonLib.GetRequest.GetString("DDRType", Method.Form, "");
            mid.rongliang = CommonLib.GetRequest.GetString("rongliang", Method.Form, "");
            mid.zhupin = CommonLib.GetRequest.GetString("zhupin", Method.Form, "");
            mid.Memo = CommonLib.GetRequest.GetString("Memo", Method.Form, "");

        }
        /// <summary>
        /// Saves this agent's prices for the memory item with key Id, one row per grade. Each price
        /// is read from a form field named after the price type, the period and the grade id, with
        /// 0 as the fallback: for DDRPrice and grade 4 the yearly price comes from
        /// "DDRPrice_Year_4".
        /// </summary>
        protected void BindProductPrice(int Id, Lib.ArtType at)
        {
            lmp = GetLMPP(Id, at);
            // When this returns no grades, nothing is written and the cleanup below is skipped.
            List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ((CommonLib.Enums.ClassType)(-5)).GetHashCode(), true);
            // Comma-separated ids of the rows kept by this call, used to delete the rest.
            string chek = "";
            foreach (Model.AllClass a in lac)
            {
                bool isedit = false;
                Model.ProductPrice pp = new Model.ProductPrice();
                foreach (Model.ProductPrice p in lmp)
                {
                    if (p.UserGrade == a.id)
                    {
                        pp = p;
                        isedit = true;
                        break;
                    }
                }
                // Every field is set on both paths, so a reused row is fully overwritten.
                pp.AgentUserId = AgentUserId;
                pp.ArtType = at.GetHashCode();
                pp.HfPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Hf_" + a.id, Method.Form, 0);
                pp.MonPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Mon_" + a.id, Method.Form, 0);
                pp.PriceId = Id;
                pp.PriceType = (Lib.PriceType.内存).GetHashCode();
                pp.ThPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Th_" + a.id, Method.Form, 0);
                pp.UserGrade = a.id;
                pp.YearPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Year_" + a.id, Method.Form, 0);
                if (isedit)
                {
                    bpp.Update(pp);
                    chek += pp.id + ",";
                }
                else
                {
                    // The id returned by Add is recorded so the cleanup keeps the new row.
                    chek += bpp.Add(pp) + ",";
                }
            }
            // Example: if the rows kept are 7 and 9, chek becomes "7,9", and every other memory
            // price row of this agent for this item is deleted.
            chek = chek.TrimEnd(',');
            if (!string.IsNullOrEmpty(chek))
            {
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (Lib.PriceType.内存).GetHashCode() + " and id not in (" + chek + ")");
                foreach (Model.ProductPrice pp in lmp)
                {
                    bpp.Delete(pp.id);
                }
            }
        }
        /// <summary>
        /// GetHashCode on the enums supplies their integer values for the filter.
        /// </summary>
        protected List<Model.ProductPrice> GetLMPP(int Id, Lib.ArtType at)
        {
            return bpp.GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (Lib.PriceType.内存).GetHashCode());
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults to 0 when absent.
            int id = CommonLib.GetRequest.GetInt32("id", Method.Get, 0);

            switch (Action)
            {
                case "Delete":
                    // Other agents get neither a deletion nor a message.
                    if (AgentUserId == 1)
                    {
                        bid.Delete(id);
                        Web.Lib.Fast.ShowMsg("操作成功", "操作成功", Request.Path);
                    }
                    break;
                case "Edit":
                    // Loaded before the POST check so that mid.id is set even when BindModel is
                    // skipped.
                    mid = bid.GetModel(id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {

                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bid.Update(mid);
                        }
                        BindProductPrice(mid.id, Lib.ArtType.DDRPrice);
                        Web.Lib.Fast.ShowMsg("操作成功", "编辑成功", Request.Path);
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                case "Add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {

                        if (AgentUserId == 1)
                        {
                            BindModel();
                            // The record must be saved first, because its new id becomes the
                            // PriceId of the price rows.
                            int nid = bid.Add(mid);
                            BindProductPrice(nid, Lib.ArtType.DDRPrice);
                            Web.Lib.Fast.ShowMsg("操作成功", "添加成功", Request.Path);
                        }
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }

                    break;
                default:
                    UI_List.Visible = true;
                    // An empty filter lists every memory record.
                    List<Model.IDC_DDR> lET = new BLL.IDC_DDR().GetModelList("");
                    for (int i = 0; i < lET.Count; i++)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td align='center'>" + HttpUtility.HtmlEncode(lET[i].DDRName) + "</td>";
                        ShowList += "<td align='center'>" + HttpUtility.HtmlEncode(lET[i].rongliang) + "</td>";

                        ShowList += "<td align='center'>";
                        // Agents other than 1 get a hidden edit link and no delete link; both
                        // handlers receive the raw numeric id.
                        ShowList += @" <a href=# onclick='mypic(" + lET[i].id + ")' " + (AgentUserId != 1 ? "style='display:none'" : "") + ">修改</a>" + (AgentUserId == 1 ? "|<a href=# onclick='delpic(" + lET[i].id + ")'>删除</a>" : "") + "</td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
        }
    }
}
