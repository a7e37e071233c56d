/*
 * Runs the motherboard (IDC_CPT) admin page with the same Action switch as the chassis page:
 * delete, edit, add or list. On saves, BindProductPrice writes per-grade prices under PriceType.主板
 * and ArtType.CPTPrice. Here the existing price rows are loaded into lmp by Page_Load on edit,
 * before BindProductPrice reads them. On add lmp stays empty, so every grade gets a new row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.AdminManager.IDC
{
    public partial class CPT : PageBase
    {
        protected string ShowList;
        protected Model.IDC_CPT mic = new Model.IDC_CPT();
        protected BLL.IDC_CPT bic = new BLL.IDC_CPT();
        protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, ""); //Action
        /// <summary>
        /// Agent of the current request; 1 is the only value allowed to change or delete
        /// motherboard records.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        /// <summary>
        /// Must be filled with the board's current price rows before BindProductPrice runs, or
        /// every grade is added as a new row.
        /// </summary>
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bp = new BLL.ProductPrice();
        
        protected void BindModel()
        {
            mic.CPTName = CommonLib.GetRequest.GetString("CPTName", CommonLib.Method.Post, "");
            mic.CardNum = CommonLib.GetRequest.GetInt32("CardNum", CommonLib.Method.Post, 0);
            mic.NetCard = CommonLib.GetRequest.GetString("NetCard", CommonLib.Method.Post, "");
            mic.Memo = CommonLib.GetRequest.GetString("Memo", CommonLib.Method.Post, "");
        }
        /// <summary>
        /// Writes one price row per user grade for board Id from the posted fields. It then deletes
        /// this agent's board price rows whose ids were not written in this pass. It relies on lmp
        /// having been loaded by the caller.
        /// </summary>
        protected void BindProductPrice(int Id)
        {            
            //搜索用户组
            List<Model.AllClass> llc = new BLL.AllClass()
                .GetModelList("AgentUserId=" + AgentUserId + " And ClassType=" + CommonLib.Enums.ClassType.UserGrade.GetHashCode(), true);
            string BindUserGrade = "";
            foreach (Model.AllClass ac in llc)
            {
                bool IsInDB = false;
                Model.ProductPrice ppp = new Model.ProductPrice();
                foreach (Model.ProductPrice p in lmp)
                {
                    // A row for this grade is taken as already stored and updated in
                    // place.
                    if (p.UserGrade == ac.id)
                    {
                        ppp = p;
                        IsInDB = true;
                        break;
                    }
                }
                ppp.AgentUserId = AgentUserId;
                ppp.ArtType = Web.Lib.ArtType.CPTPrice.GetHashCode();                
                // Fields are named CPTPrice_Ary plus price kind plus grade id, so grade 3's
                // half-year price comes from CPTPrice_AryHfPrice_3; 0 is the fallback.
                ppp.HfPrice = CommonLib.GetRequest.GetDecimal("CPTPrice_AryHfPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.MonPrice = CommonLib.GetRequest.GetDecimal("CPTPrice_AryMonPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.PriceId = Id;
                ppp.PriceType = Web.Lib.PriceType.主板.GetHashCode();
                ppp.ThPrice = CommonLib.GetRequest.GetDecimal("CPTPrice_AryThPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.UserGrade = ac.id;
                ppp.YearPrice = CommonLib.GetRequest.GetDecimal("CPTPrice_AryYearPrice_" + ac.id, CommonLib.Method.Post, 0);
                if (IsInDB)
                {
                    bp.Update(ppp);
                    // The kept row's id goes into the keep list; added rows contribute the int
                    // returned by Add.
                    BindUserGrade += ppp.id+",";
                }
                else
                {
                    BindUserGrade += bp.Add(ppp) + ",";
                }
            }
            // Turns a list like 4,9, into 4,9 for the Not in clause.
            BindUserGrade = BindUserGrade.TrimEnd(',');
            // Skipped when no grade exists, so no empty Not in list is sent.
            if (!string.IsNullOrEmpty(BindUserGrade))
            {
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + Web.Lib.ArtType.CPTPrice.GetHashCode() + " And PriceId=" + Id
                    + " And AgentUserId=" + AgentUserId + " And PriceType=" + Web.Lib.PriceType.主板.GetHashCode()
                    + " And id Not in (" + BindUserGrade + ")");
                foreach (Model.ProductPrice ppp in lmp)
                {
                    bp.Delete(ppp.id);
                }
            }

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("ID", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "Del":
                    // Non-top agents fall through without deleting or showing a message.
                    if (AgentUserId == 1)
                    {
                        bic.Delete(id);
                        Lib.Fast.ShowMsg("提示", "删除成功", Request.Path);
                    }
                    break;
                case "Edit":
                    mic = bic.GetModel(id);
                    // Loads this agent's current board prices so BindProductPrice can update
                    // rather than duplicate them.
                    lmp = bp.GetModelList("ArtType=" + Web.Lib.ArtType.CPTPrice.GetHashCode() + " And PriceId=" + id
                    + " And AgentUserId=" + AgentUserId + " And PriceType=" + Web.Lib.PriceType.主板.GetHashCode());
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            // Only agent 1 changes the board record; prices are saved below for
                            // any agent.
                            bic.Update(mic);
                        }
                        BindProductPrice(mic.id);
                        Lib.Fast.ShowMsg("提示", "修改成功", Request.Path);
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
                            // Add runs first and its returned int is the PriceId for the new
                            // board's prices.
                            BindProductPrice(bic.Add(mic));
                            Lib.Fast.ShowMsg("提示", "添加成功", Request.Path);
                        }
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                default:
                    UI_List.Visible = true;
                    // Empty filter returns every board for the table.
                    List<Model.IDC_CPT> lic = new BLL.IDC_CPT().GetModelList("");
                    for (int i = 0; i < lic.Count; i++)
                    {
                        ShowList += "<tr>";
                        // Encoded because the text is concatenated into raw HTML.
                        ShowList += "<td>" + HttpUtility.HtmlEncode(lic[i].CPTName) + "</td>";
                        ShowList += "<td>" + HttpUtility.HtmlEncode(lic[i].NetCard) + "</td>";
                        ShowList += "<td>";
                        ShowList += "<a href='?Action=Edit&id=" + lic[i].id + "'>编辑</a> ";
                        // Agents other than 1 see a placeholder delete link that goes nowhere and
                        // no fixed-price link.
                        ShowList += (AgentUserId == 1 ? "<a href='?Action=Del&id=" + lic[i].id + "' onclick=\"return confirm('数据删除不可恢复，您确认要删除吗？')\">" : "<a href='#'>");
                        ShowList += "删除</a>";
                        ShowList += (AgentUserId == 1 ? "<a href=Index.aspx?PriceId=" + lic[i].id + " style=\"color:gold;\">一口价</a>" : "");
                        ShowList += "</td></tr>";
                    }
                    break;
            }
        }
    }
}
