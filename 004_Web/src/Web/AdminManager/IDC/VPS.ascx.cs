/*
 * Handles VPS records with the same Action dispatch as TTS, and also stores per-grade prices for
 * each VPS. On a posted add or edit, the VPS row is saved first, because its id becomes the
 * PriceId. BindProductPrice then runs three times, once each for the CPU, DDR and SATA ArtType
 * values. The constructor reads AgentUserId once, and that value scopes every grade and price
 * query. After the switch, SystemTypeString is always built from miv.system, whichever branch ran.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;

namespace Web.AdminManager.IDC
{
    public class VPS : PageBase
    {
        protected string ShowList;
        protected Model.IDC_VPS miv;
        protected BLL.IDC_VPS biv;
        protected string Action;
        protected string SystemTypeString;
        protected int AgentUserId;
        /// <summary>
        /// Holds the existing price rows of the ArtType being processed. BindProductPrice replaces
        /// it several times, so it only holds meaningful data during that method.
        /// </summary>
        protected List<Model.ProductPrice> lmp;
        protected BLL.ProductPrice bpp;
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;


        #region 绑定Model
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindModel()
        {
            miv.VPSName = GetRequest.GetString("VPSName", Method.Post);
            miv.Server = GetRequest.GetString("Server", Method.Post);
            miv.system = GetRequest.GetString("system", Method.Post);
            miv.BW = GetRequest.GetInt32("BW", Method.Post);
            miv.Flow = GetRequest.GetInt32("Flow", Method.Post);
            miv.CPUNum = GetRequest.GetInt32("CPUNum", Method.Post);
            miv.DDR = GetRequest.GetInt32("DDR", Method.Post);
            miv.SATA = GetRequest.GetInt32("SATA", Method.Post);
            miv.Ips = GetRequest.GetInt32("Ips", Method.Post);
            miv.Diy = bool.Parse(GetRequest.GetString("Diy", Method.Post, "false"));
            miv.Memo = GetRequest.GetString("Memo", Method.Post);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindProductPrice(int Id, ArtType at)
        {
            lmp = GetLMPP(Id, at);
            var allclassb = new BLL.AllClass();
            //获取所有组
            var allclasslist = allclassb.GetModelList("AgentUserId=" + AgentUserId +
                                                      " and ClassType=" + ClassType.UserGrade.GetHashCode(), true);
            var sids_id = "";
            foreach (var items in allclasslist)
            {
                // isUpdate records whether a row from lmp was matched. If one was, it is updated
                // in place; if not, a fresh ProductPrice is added.
                var isUpdate = false;
                var mpp = new Model.ProductPrice();
                foreach (var items2 in lmp)
                {
                    if (items2.UserGrade == items.id)
                    {
                        mpp = items2;
                        isUpdate = true;
                        break;
                    }
                }
                mpp.AgentUserId = AgentUserId;
                mpp.ArtType = at.GetHashCode();
                mpp.HfPrice = GetRequest.GetDecimal(at + "[3]" + items.id, Method.Post, 0);
                mpp.MonPrice = GetRequest.GetDecimal(at + "[1]" + items.id, Method.Post, 0);
                mpp.PriceId = Id;
                mpp.PriceType = PriceType.VPS.GetHashCode();
                mpp.ThPrice = GetRequest.GetDecimal(at + "[4]" + items.id, Method.Post, 0);
                mpp.UserGrade = items.id;
                mpp.YearPrice = GetRequest.GetDecimal(at + "[2]" + items.id, Method.Post, 0);
                if (isUpdate)
                {
                    bpp.Update(mpp);
                    // sids_id collects the ids of rows kept in this pass. Updated rows give their
                    // own id, and added rows give the id that bpp.Add returns, so updating 12 and
                    // adding 15 yields "12,15,".
                    sids_id = sids_id + mpp.id + ",";
                }
                else
                {
                    sids_id = sids_id + bpp.Add(mpp) + ",";
                }
            }
            sids_id = sids_id.TrimEnd(',');
            // With no grade classes the list is empty and the cleanup is skipped, so existing rows
            // stay untouched.
            if (!string.IsNullOrEmpty(sids_id))
            {
                // Re-queries this VPS's rows of the same ArtType that were not kept, and deletes
                // each one. This removes prices left from grades that no longer exist.
                lmp =
                    new BLL.ProductPrice().GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id +
                                                    " and AgentUserId=" + AgentUserId +
                                                    " and PriceType=" + PriceType.VPS.GetHashCode() +
                                                    " and id not in (" + sids_id + ")");
                foreach (var items in lmp)
                {
                    bpp.Delete(items.id);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<Model.ProductPrice> GetLMPP(int Id, ArtType at)
        {
            return
                bpp.GetModelList("ArtType=" + at.GetHashCode() + " and PriceId=" + Id +
                                 " and AgentUserId=" + AgentUserId +
                                 " and PriceType=" + PriceType.VPS.GetHashCode());
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            //根据Action分发响应
            int Id = GetRequest.GetInt32("Id", Method.Get);
            switch (Action)
            {
                case "del":
                    biv.Delete(Id);
                    Web.Lib.Fast.ShowMsg(L.GO, L.已删除, Request.Path);
                    break;
                case "edit":
                    // Loads the stored VPS first, so BindModel overwrites only the posted fields
                    // and miv.id remains the PriceId.
                    miv = biv.GetModel(Id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        biv.Update(miv);
                        // Runs after biv.Update so that prices follow the saved record. The three
                        // calls are independent, and each one touches only its own ArtType.
                        BindProductPrice(miv.id, ArtType.VPSCPUPrice);
                        BindProductPrice(miv.id, ArtType.VPSDDRPrice);
                        BindProductPrice(miv.id, ArtType.VPSSATAPrice);
                        Web.Lib.Fast.ShowMsg(L.GO, L.已修改, Request.Path);
                    }
                    else
                    { UI_Edit.Visible = true; }
                    break;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        // The id returned by biv.Add links the new prices to this record.
                        var newid = biv.Add(miv);
                        BindProductPrice(newid, ArtType.VPSCPUPrice);
                        BindProductPrice(newid, ArtType.VPSDDRPrice);
                        BindProductPrice(newid, ArtType.VPSSATAPrice);
                        Web.Lib.Fast.ShowMsg(L.GO, L.已添加, Request.Path);
                    }
                    else
                    { UI_Edit.Visible = true; }
                    break;
                default:
                    UI_List.Visible = true;
                    var dt = new BLL.IDC_VPS().GetList("", -1, "", "id").Tables[0].Rows;
                    for (int i = 0; i < dt.Count; i++)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td>" + HttpUtility.HtmlEncode(dt[i]["VPSName"]) + "</td>";
                        ShowList += "<td>" + HttpUtility.HtmlEncode(dt[i]["Server"]) + "</td>";
                        ShowList += "<td><a href ='javascript:Edit(" + dt[i]["id"] + ")'><i class='fa fa-edit'></i>" + L.编辑 + "</a> | <a href ='javascript:DelItem(" + dt[i]["id"] + ")'><i class='fa fa-remove'></i>"+L.删除+"</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
            // Runs on every branch. On list, delete and add, miv is still the constructor's new
            // model. On edit it is the loaded one, and its comma-separated system values are split
            // and passed to Fast.StringFromEnum.
            SystemTypeString = Fast.StringFromEnum(typeof(SystemType), "SystemType", miv.system.Split(','), "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VPS()
        {
            miv = new Model.IDC_VPS();
            biv = new BLL.IDC_VPS();
            Action = GetRequest.GetString("Action", Method.Get, "");
            SystemTypeString = "";
            // Fixed for the request. Every price filter and grade lookup uses this value.
            AgentUserId = BLL.SysApplication.AgentUser();
            lmp = new List<Model.ProductPrice>();
            bpp = new BLL.ProductPrice();
        }
    }
}
