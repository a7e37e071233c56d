/*
 * Runs the back-office page for CPU options, and the Action query value chooses between a list, an
 * add form, an edit form and a delete. A posted add or edit first copies the CPU fields into the
 * shared mic model and saves it. BindProductPrice then writes one price row per customer grade for
 * that CPU and removes the CPU's other price rows. Only agent 1 may add, delete or change CPU
 * details, but any agent may post an edit, which still saves that agent's own prices.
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
    public class CPU : PageBase
    {
        /// <summary>
        /// Table rows built only in the default list branch; stays null for every other action.
        /// </summary>
        protected string ShowList;

        protected Model.IDC_CPU mic = new Model.IDC_CPU();
        protected BLL.IDC_CPU bic = new BLL.IDC_CPU();
        /// <summary>
        /// Read from the query string during field initialization, so it is fixed before Page_Load
        /// runs; an empty value selects the list view.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", Method.Get, "");
        /// <summary>
        /// Owner of every price row read or written here; only the value 1 permits changes to the
        /// CPU records themselves.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        /// <summary>
        /// Copies the posted CPU fields into mic, falling back to empty strings; it never sets id,
        /// so on edit the id loaded by GetModel is kept.
        /// </summary>
        protected void BindModel()
        {


            mic.CPUName = CommonLib.GetRequest.GetString("CPUName", Method.Form, "");
            mic.erji = CommonLib.GetRequest.GetString("erji", Method.Form, "");
            mic.hexinNum = CommonLib.GetRequest.GetString("hexinNum", Method.Form, "");
            mic.yiji = CommonLib.GetRequest.GetString("yiji", Method.Form, "");
            mic.zhupin = CommonLib.GetRequest.GetString("zhupin", Method.Form, "");
            mic.zongxian = CommonLib.GetRequest.GetString("zongxian", Method.Form, "");
            mic.Memo = CommonLib.GetRequest.GetString("Memo", Method.Form, "");

        }
        /// <summary>
        /// Saves this agent's prices for the CPU with key Id, one row per grade. Each price is read
        /// from a form field named after the price type, the period and the grade id, with 0 as the
        /// fallback: for CPUPrice and grade 3 the monthly price comes from "CPUPrice_Mon_3".
        /// </summary>
        protected void BindProductPrice(int Id, Lib.ArtType at)
        {
            lmp = GetLMPP(Id, at);
            // When this returns no grades, nothing is written and the cleanup below is skipped.
            List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + ((CommonLib.Enums.ClassType)(-5)).GetHashCode(), true);
            // Comma-separated ids of the rows kept by this call; rows not listed are deleted
            // afterwards.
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
                // Every field is set on both paths, so a reused row is fully overwritten by the
                // posted values.
                pp.AgentUserId = AgentUserId;
                pp.ArtType = at.GetHashCode();
                pp.HfPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Hf_" + a.id, Method.Form, 0);
                pp.MonPrice = CommonLib.GetRequest.GetDecimal(at.ToString() + "_Mon_" + a.id, Method.Form, 0);
                pp.PriceId = Id;
                pp.PriceType = (Lib.PriceType.CPU).GetHashCode();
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
                    // Add returns the new row id, which is recorded so the cleanup keeps the row.
                    chek += bpp.Add(pp) + ",";
                }
            }
            // Example: if the two grades end with rows 11 and 12, chek is "11,12," here and
            // "11,12" after trimming, so every other CPU price row of this agent for this CPU is
            // deleted.
            chek = chek.TrimEnd(',');
            if (!string.IsNullOrEmpty(chek))
            {
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (Lib.PriceType.CPU).GetHashCode() + " and id not in (" + chek + ")");
                foreach (Model.ProductPrice pp in lmp)
                {
                    bpp.Delete(pp.id);
                }
            }
        }
        /// <summary>
        /// GetHashCode on the enums gives their integer values for the filter.
        /// </summary>
        protected List<Model.ProductPrice> GetLMPP(int Id, Lib.ArtType at)
        {
            return bpp.GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (Lib.PriceType.CPU).GetHashCode());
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
                        bic.Delete(id);
                        Web.Lib.Fast.ShowMsg("操作成功", "操作成功", Request.Path);
                    }
                    break;
                case "Edit":
                    // Loaded before the POST check so that mic.id is set even when BindModel is
                    // skipped.
                    mic = bic.GetModel(id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {

                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bic.Update(mic);
                        }
                        BindProductPrice(mic.id, Lib.ArtType.CPUPrice);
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
                            // The CPU must be saved first, because its new id becomes the PriceId
                            // of the price rows.
                            int nid = bic.Add(mic);
                            BindProductPrice(nid, Lib.ArtType.CPUPrice);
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
                    // An empty filter lists every CPU record.
                    List<Model.IDC_CPU> lET = new BLL.IDC_CPU().GetModelList("");
                    for (int i = 0; i < lET.Count; i++)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td align='center'>" + HttpUtility.HtmlEncode(lET[i].CPUName) + "</td>";
                        ShowList += "<td align='center'>" + HttpUtility.HtmlEncode(lET[i].hexinNum) + "</td>";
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
