/*
 * Serves an admin page for SATA drive records and the per-grade prices attached to each one,
 * dispatched on the Action query parameter read in the constructor. AgentUserId, taken from
 * BLL.SysApplication.AgentUser(), gates the work: only the value 1 may add, delete or change drive
 * fields, while other agents can still post Edit to set their own prices. BindModel fills mis from
 * the form, and BindProductPrice syncs ProductPrice rows for a record against the current agent's
 * grades, updating matches, adding missing ones and deleting the rest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CommonLib;
using Web.Lib;
using Model;

namespace Web.AdminManager.IDC
{
    public class SATA : PageBase
    {
        protected string ShowList; 
        protected Model.IDC_SATA mis;
        protected BLL.IDC_SATA bis;
        protected string Action; 
        /// <summary>
        /// Decides what this request may change; 1 is the only value allowed to alter drive
        /// records, and it also scopes every price query and grade lookup.
        /// </summary>
        protected int AgentUserId; 
        /// <summary>
        /// Holds the record's stored prices during the sync, then is reused for the leftover rows
        /// to delete.
        /// </summary>
        protected List<Model.ProductPrice> lmp;  //声明实例            
        protected BLL.ProductPrice bpp; 
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        public SATA()
        {
            mis = new Model.IDC_SATA();
            bis = new BLL.IDC_SATA();
            Action = GetRequest.GetString("Action" + "", CommonLib.Method.Get, "");
            AgentUserId = BLL.SysApplication.AgentUser();
            lmp = new List<Model.ProductPrice>();
            bpp = new BLL.ProductPrice();
        }

        protected void BindModel() 
        {
            mis.SATAName = GetRequest.GetString("SATAName" + "", CommonLib.Method.Form, "");
            mis.jiekou = GetRequest.GetString("jiekou" + "", CommonLib.Method.Form, "");
            mis.rongliang = GetRequest.GetString("rongliang" + "", CommonLib.Method.Form, "");
            mis.zhuansu = GetRequest.GetString("zhuansu" + "", CommonLib.Method.Form, "");
            mis.Memo = GetRequest.GetString("Memo" + "", CommonLib.Method.Form, "");
        }

        /// <summary>
        /// Form fields are named ArtType name + period + grade id; for at = SATAPrice and grade 5
        /// it reads SATAPriceHf_5, SATAPriceMon_5, SATAPriceTh_5 and SATAPriceYear_5, each
        /// defaulting to 0. Ids of every row kept or added are collected so the final query can
        /// remove the others.
        /// </summary>
        protected void BindProductPrice(int Id, ArtType at) //传主键进来
        {
            lmp = GetLMPP(Id, at);
            //遍历全部等级
            List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.代理等级, true);             
            string ids = "";
            foreach (Model.AllClass ac in lac)
            {
                bool IsUpData = false;
                // Starts as a new price; if a stored price already has this grade, mpp becomes
                // that object so Update keeps its id.
                Model.ProductPrice mpp = new Model.ProductPrice();
                //已存在则修改
                foreach (Model.ProductPrice mp in lmp)
                {
                    if (mp.UserGrade == ac.id)
                    {
                        mpp = mp;
                        IsUpData = true;
                        break;
                    }
                }
                //组装
                mpp.AgentUserId = AgentUserId;
                mpp.ArtType = (int)at;
                mpp.HfPrice = GetRequest.GetDecimal(at.ToString() + "Hf_" + ac.id, CommonLib.Method.Form, 0);
                mpp.MonPrice = GetRequest.GetDecimal(at.ToString() + "Mon_" + ac.id, CommonLib.Method.Form, 0);
                mpp.PriceId = Id;
                mpp.PriceType = (int)Lib.PriceType.硬盘;
                mpp.ThPrice = GetRequest.GetDecimal(at.ToString() + "Th_" + ac.id, CommonLib.Method.Form, 0);
                mpp.UserGrade = ac.id;
                mpp.YearPrice = GetRequest.GetDecimal(at.ToString() + "Year_" + ac.id, CommonLib.Method.Form, 0);
                //是否修改
                if (IsUpData)
                {
                    bpp.Update(mpp);
                    ids += mpp.id + ",";
                }
                else
                {
                    // The value Add returns is recorded as the new row's id, so the cleanup below
                    // keeps it.
                    ids += bpp.Add(mpp) + ",";
                }
            }
            ids = ids.TrimEnd(',');
            // With no grades for this agent ids stays empty and the cleanup is skipped, leaving
            // stored prices in place.
            if (!string.IsNullOrEmpty(ids))
            {
                // Same filter as GetLMPP plus the exclusion, so only this record's drive prices
                // for this agent that were not just written are removed.
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + (int)at + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)Lib.PriceType.硬盘 + " and id not in(" + ids + ")");
                //删除无策略的代理等级
                foreach (Model.ProductPrice mp in lmp)
                {
                    bpp.Delete(mp.id);
                }
            }
        }

        //获取实列
        protected List<Model.ProductPrice> GetLMPP(int Id, ArtType at)//传主键进来
        {
            // Matches what BindProductPrice writes: price kind, record id, agent and the drive
            // price type.
            return bpp.GetModelList("ArtType=" + (int)at + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)Lib.PriceType.硬盘);

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            int Id = GetRequest.GetInt32("Id" + "", CommonLib.Method.Get, 0);

            switch (Action)
            {
            case ("Delete"):
                //删除
                if (AgentUserId == 1)
                {
                    bis.Delete(Id);
                    Web.Lib.Fast.ShowMsg("success", "删除成功！", Request.Path);
                }
                break;
            case ("Edit"):
                //编辑
                mis = bis.GetModel(Id);
                if (Request.HttpMethod.ToLower() == ("post" + ""))
                {
                    if (AgentUserId == 1)
                    {
                        BindModel();
                        bis.Update(mis);
                    }
                    // Runs for any agent, using the loaded record's id, so agents other than 1
                    // save only their prices here.
                    BindProductPrice(mis.id, Lib.ArtType.SATAPrice);
                    Web.Lib.Fast.ShowMsg("success", "修改成功！", Request.Path);
                }
                else
                {
                    UI_Edit.Visible = true; //引用模板
                }
                break;
            case ("Add"):
                //添加
                if (Request.HttpMethod.ToLower() == ("post" + ""))
                {
                    if (AgentUserId == 1)
                    {
                        BindModel();
                        // The id returned by Add links the new drive to its prices.
                        int fpid = bis.Add(mis);
                        BindProductPrice(fpid, Lib.ArtType.SATAPrice);
                        Web.Lib.Fast.ShowMsg("success", "添加成功！", Request.Path);
                    }
                }
                else
                {
                    UI_Edit.Visible = true;     //引用编辑模板
                }
                break;
            default:
                //查看
                UI_List.Visible = true; //引用菜单表
                List<Model.IDC_SATA> lbs = new BLL.IDC_SATA().GetModelList("");
                for (int i = 0; i < lbs.Count; i++)
                {
                    ShowList += "<tr>";
                    ShowList += "<td>" + HttpUtility.HtmlEncode(lbs[i].SATAName) + "</td>";
                    ShowList += "<td>" + HttpUtility.HtmlEncode(lbs[i].rongliang) + "</td>";
                    // Agent 1 sees an edit button and a delete link; other agents see a button to
                    // the same Edit form for setting prices.
                    ShowList += @"<td><div class=""am-btn-group-xs""><a class=""am-btn am-btn-default"" href=""?Action=Edit&Id=" + lbs[i].id + @"""><span class=""am-icon-edit""></span> " + (AgentUserId == 1 ? "编辑" : "设置策略") + @"</a>
                                " + (AgentUserId == 1 ? "<a onclick=\"if(confirm('您确定要删除此条菜单？')){ location.href='?Action=Delete&Id=" + lbs[i].id + "'; }\" class=\"am-btn am-btn-default\" href=\"#\"><span class=\"am-icon-trash-o\"></span> 删除</a>" : "") + "</div></td>";
                    ShowList += "</tr>";
                }
                break;
            }
        }
    }
}
