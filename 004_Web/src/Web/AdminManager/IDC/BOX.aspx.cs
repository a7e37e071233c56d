/*
 * Runs the chassis admin page. The query's Action chooses between deleting, editing, adding and
 * listing IDC_Box records. When a record is saved, BindProductPrice writes one ProductPrice row
 * per customer grade for that chassis. BindModel copies posted fields into the shared mib before
 * bib.Add or bib.Update, so on edit it must run after mib is loaded. Only agent 1 may change or
 * delete the chassis record, but on edit every agent's grade prices are still saved, and the list
 * view builds its table rows as an HTML string in ShowList.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.AdminManager.IDC
{
    public partial class BOX : PageBase
    {
        protected string ShowList;
        /// <summary>
        /// Record being worked on: replaced by bib.GetModel on edit, then overwritten field by
        /// field by BindModel from the post.
        /// </summary>
        protected Model.IDC_Box mib = new Model.IDC_Box();
        protected BLL.IDC_Box bib = new BLL.IDC_Box();
        /// <summary>
        /// Read from the query string when the page object is built; an empty or unknown value
        /// falls through to the list view.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, ""); //Action
        /// <summary>
        /// Agent of the current request; the value 1 gates every change to base records and the
        /// delete and fixed-price links.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        /// <summary>
        /// Holds the chassis's existing price rows first, then is reused for the stale rows to be
        /// deleted.
        /// </summary>
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();

        protected void BindModel()
        {
            mib.BoxName = CommonLib.GetRequest.GetString("BoxName", CommonLib.Method.Post, "");
            mib.Power= CommonLib.GetRequest.GetString("Power", CommonLib.Method.Post, "");
            mib.Memo = CommonLib.GetRequest.GetString("Memo", CommonLib.Method.Post, "");
        }
        /// <summary>
        /// Saves the posted prices for chassis Id, one row per user grade of this agent. It then
        /// deletes this agent's chassis price rows that were not written in this pass, so prices of
        /// removed grades disappear. Id must already exist, as after bib.Add.
        /// </summary>
        protected void BindProductPrice(int Id, Web.Lib.ArtType at)
        {
            //搜索用户组
            lmp = GetLMPP(Id, at);
            List<Model.AllClass> llc = new BLL.AllClass()
                .GetModelList("AgentUserId=" + AgentUserId + " And ClassType=" + CommonLib.Enums.ClassType.UserGrade.GetHashCode(), true);
            string BindUserGrade = "";
            foreach (Model.AllClass ac in llc)
            {
                // An existing row for this grade is reused and updated; otherwise a
                // fresh row is added for the grade.
                bool IsInDB = false;
                Model.ProductPrice ppp = new Model.ProductPrice();
                foreach (Model.ProductPrice p in lmp)
                {
                    if (p.UserGrade == ac.id)
                    {
                        ppp = p;
                        IsInDB = true;
                        break;
                    }
                }
                ppp.AgentUserId = AgentUserId;
                ppp.ArtType = at.GetHashCode();
               
                // Field names join the enum name, price kind and grade id, so grade 7 reads
                // BOXPrice_AryHfPrice_7; 0 is passed as the fallback value.
                ppp.HfPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_AryHfPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.MonPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_AryMonPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.PriceId = Id;
                ppp.PriceType = Web.Lib.PriceType.机箱.GetHashCode();
                ppp.ThPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_AryThPrice_" + ac.id, CommonLib.Method.Post, 0);
                ppp.UserGrade = ac.id;
                ppp.YearPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_AryYearPrice_" + ac.id, CommonLib.Method.Post, 0);
                if (IsInDB)
                {
                    bpp.Update(ppp);
                    // Every row kept or added this pass is collected, so the cleanup below spares
                    // it.
                    BindUserGrade += ppp.id + ",";
                }
                else
                {
                    BindUserGrade += bpp.Add(ppp) + ",";
                }
            }
            // Drops the trailing comma, so 12,15, becomes 12,15 for the Not in list.
            BindUserGrade = BindUserGrade.TrimEnd(',');
            // With no grades nothing was written and the cleanup is skipped, so an empty Not in
            // list is never built.
            if (!string.IsNullOrEmpty(BindUserGrade))
            {
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " And PriceId=" + Id
                    + " And AgentUserId=" + AgentUserId + " And PriceType=" + Web.Lib.PriceType.机箱.GetHashCode()
                    + " And id Not in (" + BindUserGrade + ")");
                foreach (Model.ProductPrice ppp in lmp)
                {
                    bpp.Delete(ppp.id);
                }
            }

        }
        protected List<Model.ProductPrice> GetLMPP(int Id, Web.Lib.ArtType at)
        {
             return bpp.GetModelList("ArtType=" + at.GetHashCode() + " And PriceId=" + Id
                        + " And AgentUserId=" + AgentUserId + " And PriceType=" + Web.Lib.PriceType.机箱.GetHashCode());
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("ID", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "Del":
                    // Only agent 1 deletes; any other agent reaches break with nothing done.
                    if (AgentUserId == 1)
                    {
                        bib.Delete(id);
                        Lib.Fast.ShowMsg("提示", "删除成功", Request.Path);
                    }
                    break;
                case "Edit":
                    // Loaded before BindModel, so id and any field BindModel does not set keep
                    // their stored values.
                    mib = bib.GetModel(id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bib.Update(mib);
                        }
                        // Runs for every agent, even when the chassis fields above were not
                        // updated.
                        BindProductPrice(mib.id, Web.Lib.ArtType.BOXPrice);
                        Lib.Fast.ShowMsg("提示", "修改成功", Request.Path);
                    }
                    else
                    {
                        UI_Eidt.Visible = true;
                    }
                    break;
                case "Add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            // The int returned by Add becomes PriceId of the new price rows, so
                            // Add must come first.
                            int Idbx = bib.Add(mib);
                            BindProductPrice(Idbx, Web.Lib.ArtType.BOXPrice);
                            Lib.Fast.ShowMsg("提示", "添加成功", Request.Path);
                        }
                    }
                    else
                    {
                        UI_Eidt.Visible = true;
                    }
                    break;
                default:
                    UI_List.Visible = true;
                    // Empty filter lists every chassis.
                    List<Model.IDC_Box> lib = new BLL.IDC_Box().GetModelList("");
                    for (int i = 0; i < lib.Count; i++)
                    {
                        ShowList += "<tr>";
                        // Names are HTML-encoded because they go straight into the page markup.
                        ShowList += "<td>" + HttpUtility.HtmlEncode(lib[i].BoxName) + "</td>";
                        ShowList += "<td>" + HttpUtility.HtmlEncode(lib[i].Power) + "</td>";
                        ShowList += "<td>";
                        ShowList += "<a href='?Action=Edit&id=" + lib[i].id + "'>编辑</a> ";
                        // Other agents get a dead delete link and, below, no fixed-price link.
                        ShowList += (AgentUserId == 1 ? "<a href='?Action=Del&id=" + lib[i].id + "' onclick=\"return confirm('数据删除不可恢复，您确认要删除吗？')\">" : "<a href='#'>");
                        ShowList += "删除</a>";
                        ShowList += (AgentUserId == 1 ? "<a href=Index.aspx?PriceId=" + lib[i].id + " style=\"color:gold;\">一口价</a>" : "");
                        ShowList += "</td></tr>";
                    }
                    break;
            }
        }
    }
}
