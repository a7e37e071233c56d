/*
 * Back-office page for listing, adding, editing and deleting products and for keeping their prices
 * per place and per grade class; Page_Load picks the branch from the Action query value. Add and
 * the Edit POST path copy form fields into the shared mp model through BindModel, save it, store
 * an uploaded cover picture, then call BindProductPrice. BindProductPrice inserts or updates one
 * ProductPrice row per place id and grade class, then deletes this product's other price rows.
 * GetPriceHTML builds the price-entry markup used by Edit, Add and the SelPriceByPlaceId action,
 * and it overwrites the shared lmp list on each call. After the switch, Page_Load builds agreement
 * options that are marked selected against mp.BuyAgreement.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using CommonLib;
using BLL;
using Model;
using Web.Lib;

namespace Web.AdminManager.Product
{
    public class Default : PageBase
    {
        /// <summary>
        /// Agent id used in every price query and row; the value 1 is the only one that allows
        /// adding, deleting, or saving product fields, and it changes the list's link text.
        /// </summary>
        protected int AgentUserId = SysApplication.AgentUser();
        /// <summary>
        /// Filled at the end of Page_Load with one option element per agreement of this agent.
        /// </summary>
        protected string AgreementString = "";//合作商合作商

        protected string ShowList = "";
        /// <summary>
        /// Read from the query string once per request; an unmatched or empty value falls to
        /// DefaultAction in Page_Load.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Url, "");
        protected string ServersList = "";

        /// <summary>
        /// Placeholder markup, replaced by Add and by the Edit GET path with real selects.
        /// </summary>
        protected string ClassIdSelect = "<select id=ClassId name=ClassId><option value='0' selected>选择一个栏目</option></select>";
        protected string TempIdSelect = "<select id=TempId name=TempId><option value='0' selected>选择一个模板</option></select>";
        /// <summary>
        /// Accumulates price-entry HTML from GetPriceHTML, one fragment per place id on Edit.
        /// </summary>
        protected string EditPriceSettingStr = "";
        protected string PlaceIdsSelect = "";//关联主机

        /// <summary>
        /// Integer values of the group class types, kept as a protected array for the page's
        /// markup.
        /// </summary>
        protected int[] DisType = new int[]{
                    (int)CommonLib.Enums.ClassType.DedicatedServerGroup,//独立服务器
                    (int)CommonLib.Enums.ClassType.InternetServicesGroup,//互联网服务
                    (int)CommonLib.Enums.ClassType.DedicatedLineGroup,//专线接入
                    (int)CommonLib.Enums.ClassType.IPDataServicesGroup,//IP与数据服务
                    (int)CommonLib.Enums.ClassType.SecurityService,//安全服务
                    (int)CommonLib.Enums.ClassType.NewServerUpgrade,//新服务器与服务器升级
                    (int)CommonLib.Enums.ClassType.ProductSolution//产品解决方案
                };
        protected BLL.Product bp = new BLL.Product();
        protected Model.Product mp = new Model.Product();
        /// <summary>
        /// Class type from the clsType query value, default 1; it filters the list, chooses selects
        /// in Add and forms every redirect URL.
        /// </summary>
        protected int clstype = GetRequest.GetInt32("clsType", Method.Url, 1);//栏目类型


        #region LMP
        /// <summary>
        /// Shared between BindProductPrice and GetPriceHTML, each of which reassigns it; in the
        /// SelPriceByClsType action it is still the empty initial list.
        /// </summary>
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();
        #endregion

        /// <summary>
        /// Edit panel and list panel; Add and Edit show UI_Edit, DefaultAction shows UI_List.
        /// </summary>
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        #region 接收、绑定Model
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindModel()
        {
            mp.FreeDays = GetRequest.GetInt32("sys_freedays", Method.Form, 0);
            #region 判断栏目绑定是否正确
            // A zero id only triggers the message below; the zero is still written to mp.ClassId.
            int ClassId = ClassHelper.GetSelectId(GetRequest.GetString("ClassId", Method.Form, ""));
            if(ClassId == 0){
                Fast.ShowMsg("加载失败", "您必须选择一个正确的栏目", "");
            }
            mp.ClassId = ClassId;
            #endregion
            mp.ClassType = GetRequest.GetInt32("sys_classtype", Method.Form, 0);
            // bool.Parse accepts only True or False in any letter case, so any other posted value
            // throws a FormatException.
            mp.CanUpdate = bool.Parse(GetRequest.GetString("SelCanUpdate", Method.Form, "False"));
            mp.DisAgent = bool.Parse(GetRequest.GetString("SelDisAgent", Method.Form, "False"));
            mp.ProductName = GetRequest.GetString("sys_productname", Method.Form, "未知产品");
            mp.ProductInfo = GetRequest.GetString("sys_productinfo", Method.Form, "");
            // Keeps an existing serial, as on Edit where mp was loaded first; otherwise builds PI
            // plus year, month, day, 12-hour hour and minute, two digits each.
            mp.ProductSN =string.IsNullOrEmpty(mp.ProductSN)? "PI" + DateTime.Now.ToString("yyMMddhhmm") :mp.ProductSN;
            mp.TempId = GetRequest.GetInt32("TempId", Method.Form, 0);
            mp.BeSlp = bool.Parse(GetRequest.GetString("SelBeSlp", Method.Form, "False"));
            mp.vCurrency = bool.Parse(GetRequest.GetString("SelvCurrency", Method.Form, "False"));
            #region 产品所关联的协议
            //协议1表示产品出售协议
            mp.BuyAgreement = GetRequest.GetInt32("BuyAgreement", Method.Form, 0);
            #endregion
            // The default of a single comma splits into two empty strings in BindProductPrice, so
            // its loop still runs.
            mp.PlaceIds = GetRequest.GetString("PlaceIds", Method.Form, ",");
            // A sys_classtype query value overrides the form value read above; without it the form
            // value stays.
            mp.ClassType = GetRequest.GetInt32("sys_classtype", Method.Url, mp.ClassType);
            // Overwrites the sys_productinfo value read earlier, so the ProductInfo form field
            // decides the stored text and is empty when absent.
            mp.ProductInfo = GetRequest.GetString("ProductInfo", Method.Form, "");
            mp.TitleColor = GetRequest.GetString("TitleColor", Method.Form, "");
            // Same True/False parsing rule as the other boolean fields.
            mp.IsOneOf = bool.Parse(GetRequest.GetString("isOneOf", Method.Form, "False"));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindProductPrice(int Id, string PlaceIds)
        {
            // With null or empty PlaceIds nothing is written and no stale price rows are removed.
            if (!string.IsNullOrEmpty(PlaceIds))
            {
                string[] ids = PlaceIds.Split(',');
                // Collects the ids of every price row kept or created, comma separated, for the
                // cleanup query.
                string ppsid = "";
                BLL.AllClass ac;
                List<Model.AllClass> AllClassmp;
                Model.ProductPrice prp;
                bool isupdate;

                // Each comma-separated piece is a place id; GetInt32 with fallback 0 turns it into
                // the PlaceId stored on the row.
                foreach (string wsid in ids)
                {
                    ac = new BLL.AllClass();
                    // Grade classes that list this agent in their AgentUserId set; the &-5 clears
                    // the bit worth 4, so a type equal to DedicatedServerGroup with or without
                    // that bit matches. The same query runs again for every place id.
                    AllClassmp = ac.GetModelList("find_in_set(" + AgentUserId + ",AgentUserId) <> 0 and (ClassType &-5)=" + (int)CommonLib.Enums.ClassType.DedicatedServerGroup, true);
                    foreach (Model.AllClass mpd in AllClassmp)
                    {
                        prp = new Model.ProductPrice();
                        //判断是否添加还是修改，如果修改则给条件加上
                        isupdate = false;
                        // Looks for an existing row keyed by grade, place, product and agent; a
                        // hit is updated in place, otherwise a new row is added.
                        lmp = bpp.GetModelList(" and UserGrade=" + mpd.id + " and PlaceId=" + CommonLib.ToObj.GetInt32(wsid, 0) + " and ArtType=" + (int)ArtType.ProductPrice + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)PriceType.产品);
                        if (lmp.Count > 0)
                        {
                            prp = lmp[0];
                            isupdate = true;
                        }
                        //模型共有的属性
                        prp.AgentUserId = AgentUserId;
                        prp.ArtType = (int)ArtType.ProductPrice;
                        // Form fields are named by grade id then place id, e.g. grade 3 and place
                        // 7 read HfPrice_3_7; a missing field stores 0.
                        prp.HfPrice = GetRequest.GetDecimal("HfPrice_" + mpd.id + "_" + wsid, Method.Form, 0M);
                        prp.MonPrice = GetRequest.GetDecimal("MonPrice_" + mpd.id + "_" + wsid, Method.Form, 0M);
                        prp.PriceId = Id;
                        prp.PriceType = (int)PriceType.产品;
                        prp.ThPrice = GetRequest.GetDecimal("ThPrice_" + mpd.id + "_" + wsid, Method.Form, 0M);
                        prp.UserGrade = mpd.id;
                        prp.YearPrice = GetRequest.GetDecimal("YearPrice_" + mpd.id + "_" + wsid, Method.Form, 0M);

                        prp.PlaceId = CommonLib.ToObj.GetInt32(wsid, 0);

                        //定义添加还是修改
                        if (isupdate)
                        {
                            bpp.Update(prp);
                            // Updated rows contribute their existing id, new rows the id returned
                            // by Add, so ppsid lists every row this call touched.
                            ppsid += prp.id + ",";
                        }
                        else
                        {
                            ppsid += bpp.Add(prp) + ",";
                        }
                    }
                }
                //删除不存在的主机
                ppsid = ppsid.TrimEnd(',');
                if (!string.IsNullOrEmpty(ppsid))
                {
                    // Deletes this agent's price rows for the product whose ids were not touched
                    // above, e.g. ppsid 5,9 removes all others. Skipped when nothing was saved.
                    lmp = new BLL.ProductPrice().GetModelList(" and ArtType=" + (int)ArtType.ProductPrice + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)PriceType.产品 + " and id not in(" + ppsid + ") ");
                    foreach (Model.ProductPrice mpprice in lmp)
                    {
                        bpp.Delete(mpprice.id);
                    }
                }
            }
        }
        #endregion
        #region 显示产品价格
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetPriceHTML(int PlaceId, int PriceId, int clsType)
        {
            // Stays empty when the server or home record for PlaceId is not found.
            string siteprice = "";
            // Loads stored prices for one place and product so the grid can show current values.
            lmp = bpp.GetModelList(" and PlaceId=" + PlaceId + " and ArtType=" + (int)ArtType.ProductPrice + " and PriceId=" + PriceId + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)PriceType.产品);
            #region 独立主机
            //判断显示类型，如果是服务器，那么SiteName应该是主机的ServerName,否则为空间的HomeName
            if (clsType == (int)CommonLib.Enums.ClassType.DedicatedServer || clsType == (int)CommonLib.Enums.ClassType.InternetServices || clsType == (int)CommonLib.Enums.ClassType.DedicatedLine || clsType == (int)CommonLib.Enums.ClassType.IPDataServices)
            {
                // Server-like types label the block with the server's ServerName and a checkbox
                // named PlaceId_ plus the id.
                Model.Servers serversmp = new BLL.Servers().GetModel(PlaceId);
                if (serversmp != null)
                {
                    siteprice = "<th colspan='5'><input name=PlaceId_" + PlaceId + " type='checkbox' value=" + PlaceId + " />客户拥有 " + serversmp.ServerName + " 时的价格区间</th>";
                    // Field prefixes join PlaceId and PriceId with no separator, so place 7 and
                    // product 12 give a first prefix beginning HfPrice_712.
                    siteprice += new BLL.ProductPrice().GetPriceHTML(lmp, "HfPrice_" + PlaceId + "" + PriceId + "',MonPrice_" + PlaceId + "" + PriceId + "',YearPrice_" + PlaceId + "" + PriceId + "',ThPrice_" + PlaceId + "" + PriceId + "'", AgentUserId);
                    siteprice += "</table>";
                }
            #endregion
            }
            else if(clsType == (int)CommonLib.Enums.ClassType.虚拟主机 || clsType == (int)CommonLib.Enums.ClassType.MySQL数据库 || clsType == (int)CommonLib.Enums.ClassType.SQLServer数据库)
            {
                #region 虚拟主机
                // Hosting and database types label the block with the home record's HomeName
                // instead.
                Model.IDC_ServerHome homemp = new BLL.IDC_ServerHome().GetModel(PlaceId);
                if (homemp != null)
                {
                    siteprice = "<th colspan='5'><input name=PlaceId_" + PlaceId + " type='checkbox' value=" + PlaceId + " />适应产品 <font color=red>" + homemp.HomeName + "</font> 时的价格区间</th>";
                    siteprice += new BLL.ProductPrice().GetPriceHTML(lmp, "HfPrice_" + PlaceId + "" + PriceId + "',MonPrice_" + PlaceId + "" + PriceId + "',YearPrice_" + PlaceId + "" + PriceId + "',ThPrice_" + PlaceId + "" + PriceId + "'", AgentUserId);
                    siteprice += "</table>";
                }
                #endregion
            }
            else
            {
                // Any other type, including PlaceId 0 from Add and Edit, gets only the grid, with
                // no header and no closing table tag.
                siteprice += new BLL.ProductPrice().GetPriceHTML(lmp, "HfPrice_" + PlaceId + "" + PriceId + "',MonPrice_" + PlaceId + "" + PriceId + "',YearPrice_" + PlaceId + "" + PriceId + "',ThPrice_" + PlaceId + "" + PriceId + "'", AgentUserId);
            }
            return siteprice;
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DefaultAction()
        {
            // Base condition so each filter can be appended with a leading and.
            string strWhere = " 1=1";
            // A POST here is the sort-order form built below from Int_ inputs.
            if (HttpContext.Current.Request.HttpMethod.ToLower() == "post")
            {
                strWhere += " and ClassType=" + clstype;
                #region 修改排序
                // Every product of the current class type; each gets its Orders from field Int_
                // plus its id, and a missing field sets 0.
                List<Model.Product> prls = bp.GetModelList("", -1, strWhere, "Orders asc");

                for (int i = 0; i < prls.Count; i++)
                {
                    int orders = GetRequest.GetInt32("Int_" + prls[i].id, Method.Form, 0);
                    prls[i].Orders = orders;
                    bp.Update(prls[i]);
                }
                // Reports success with a link back to the list for the same class type.
                Fast.ShowMsg("加载成功", "作用栏目列表更新顺序成功！", Request.Path + "?Action=Default&clsType=" + clstype);
                #endregion
            }
            UI_List.Visible = true;
            // Appends the class type filter again; on a POST it was already added above, which
            // leaves the result unchanged.
            strWhere += " and ClassType=" + clstype;
            List<Model.Product> lp = bp.GetModelList("", -1, strWhere, "id desc");
            for (int i = 0; i < lp.Count; i++)
            {
                ShowList += "<tr>";
                ShowList += "<td>";
                ShowList += lp[i].id;
                ShowList += "</td>";
                ShowList += "<td>";
                // A colour span opens only when TitleColor is set, while the closing span is
                // always written.
                ShowList += string.IsNullOrEmpty(lp[i].TitleColor)?"":"<span style='color:" + lp[i].TitleColor + "'>";
                ShowList += lp[i].ProductName+"</span>";
                ShowList += "</td>";
                ShowList += "<td>";
                // Shows the enum member name; a number with no matching member prints as that
                // number.
                ShowList += Enum.Parse(typeof(CommonLib.Enums.ClassType), lp[i].ClassType.ToString());
                ShowList += "</td>";
                ShowList += "<td>";
                // Input name must match the Int_ lookup in the POST branch above.
                ShowList += "<input style='text-align:center' size=2 name=Int_" + lp[i].id + " type=text value=" + lp[i].Orders + " />";
                ShowList += "</td>";
                // Agent 1 gets an edit link and a delete link; other agents get only a price-edit
                // link.
                ShowList += "<td align=center><a class='admin_edit' href=?Action=Edit&clsType=" + clstype + "&id=" + lp[i].id + ">" + (AgentUserId == 1 ? "修改" : "修改价格") + "</a> " + (AgentUserId == 1 ? "<a class='admin_del' href=?Action=del&clsType=" + clstype + "&id=" + lp[i].id + ">删除</a>" : "") + "</td>";
                ShowList += "</tr>";
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Add()
        {
            // Other agents get neither the form nor the save path, so nothing is shown.
            if (AgentUserId == 1)
            {
                // Class select for the current clstype with nothing preselected.
                ClassIdSelect = ClassHelper.GetStepSelect(clstype, AgentUserId, 0, "ClassId");
                //模板
                TempIdSelect = Fast.GetTempSelect((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), clstype.ToString()), 0);
                // GetTempSelect supplies only the options; the select element is added here.
                TempIdSelect = "<select class='fast' name='TempId' id='TempId'>" + TempIdSelect + "</select>";

                PlaceIdsSelect = ProductHelper.GetPlaceIdsSelect(clstype, "PlaceIds", mp.PlaceIds, "");
                #region 空间价格体系
                // The 空间产品 type starts with a price grid for place 0.
                if ((int)CommonLib.Enums.ClassType.空间产品 == clstype)
                {
                    EditPriceSettingStr += GetPriceHTML(0, mp.id, (int)CommonLib.Enums.ClassType.空间产品);
                }
                #endregion

                //添加
                if (HttpContext.Current.Request.HttpMethod.ToLower() == "post")
                {
                    BindModel();
                    // The id returned by Add names the upload and keys the price rows.
                    int savetemp = bp.Add(mp);
                    #region 文件上传
                    // Reads the first entry of the returned list, so UploadFile must return at
                    // least one item; an empty first entry means no file was stored.
                    List<string> file = Fast.UploadFile("/Upload/Product/", "Product" + savetemp + "", "900", 0);
                    if (!string.IsNullOrEmpty(file[0]))
                    {
                        string[] filearr = file[0].Split('/');
                        // Keeps only the file name after the last slash, which is what the delete
                        // branch joins to /Upload/Product.
                        mp.FacePic = filearr[filearr.Length - 1];
                        mp.id = savetemp;
                    }
                    #endregion
                    // Second save writes the picture name after the row exists.
                    bp.Update(mp);
                    // Prices are keyed to savetemp rather than mp.id.
                    BindProductPrice(savetemp, mp.PlaceIds);
                    Fast.ShowMsg("加载成功", "产品添加成功！", Request.Path + "?Action=Default&clsType=" + clstype);
                    return;
                }
                UI_Edit.Visible = true;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Product id from the Id query value, 0 when absent; used by Edit, del and
            // SelPriceByPlaceId.
            int id = GetRequest.GetInt32("Id", Method.Url, 0);
            switch (Action)
            {
                case "SelPriceByClsType":
                    // Unlike the clstype field, this read defaults to 0.
                    int spaceClsType = GetRequest.GetInt32("clsType", Method.Url, 0);
                    if (spaceClsType == (int)CommonLib.Enums.ClassType.空间产品)
                    {
                        // Writes the grid with prefixes ending in _0 from the still-empty lmp.
                        Fast.ShowMsg(new BLL.ProductPrice().GetPriceHTML(lmp, "HfPrice_0',MonPrice_0',YearPrice_0',ThPrice_0'", AgentUserId));
                    }
                    else
                    {
                        Fast.ShowMsg("");
                    }
                    break;
                case "SelPriceByPlaceId":
                    int placeid = GetRequest.GetInt32("PlaceId", Method.Url, 0);
                    int clsType = GetRequest.GetInt32("clsType", Method.Url, 0);
                    // Place id and product id come from the query string; the markup comes from
                    // GetPriceHTML.
                    Fast.ShowMsg(GetPriceHTML(placeid, id, clsType));
                    break;
                case "Edit":
                    // mp holds the stored product, so BindModel below only overwrites form fields
                    // and keeps id and ProductSN.
                    mp = bp.GetModel(id);
                    UI_Edit.Visible = true;
                    //空间产品显示之前绑定的数据
                    if (!string.IsNullOrEmpty(mp.PlaceIds))
                    {
                        string[] ids = mp.PlaceIds.Split(',');
                        //绑定数据
                        foreach (string wsid in ids)
                        {
                            // One price block per stored place id, rendered with the product's own
                            // class type.
                            EditPriceSettingStr += GetPriceHTML(CommonLib.ToObj.GetInt32(wsid, 0), mp.id, mp.ClassType);
                        }
                    }
                    else
                    {
                        // Uses the query clsType, not mp.ClassType, to decide on the place-0 grid.
                        if ((int)CommonLib.Enums.ClassType.空间产品 == clstype)
                        {
                            EditPriceSettingStr += GetPriceHTML(0, mp.id, mp.ClassType);
                        }
                    }

                    if (HttpContext.Current.Request.HttpMethod.ToLower() == "post")
                    {
                        // Only agent 1 rewrites product fields and the picture; for others
                        // mp.PlaceIds stays as stored, so prices save against the stored places.
                        if (AgentUserId == 1)
                        {
                        BindModel();
                        #region 文件上传
                        List<string> file = Fast.UploadFile("/Upload/Product/", "Product" + id + "", "900", 0);
                        if (!string.IsNullOrEmpty(file[0]))
                        {
                            string[] filearr = file[0].Split('/');
                            mp.FacePic = filearr[filearr.Length - 1];
                        }
                        #endregion
                        bp.Update(mp);
                        }
                        //无论管理员还是合作商都能修改自己的价格，但不能删除用户，所以细分条件
                        BindProductPrice(mp.id, mp.PlaceIds);
                        // The break below leaves the switch, so the select-building lines run only
                        // on GET.
                        Fast.ShowMsg("加载成功", "作用栏目列表更新顺序成功！", Request.Path + "?Action=Default&clsType=" + clstype);
                        break;
                    }
                    // GET path: selects preselect the product's places, class and template by its
                    // stored class type.
                    PlaceIdsSelect = ProductHelper.GetPlaceIdsSelect(mp.ClassType, "PlaceIds", mp.PlaceIds, "");
                    ClassIdSelect = ClassHelper.GetStepSelect(mp.ClassType, AgentUserId, mp.ClassId, "ClassId");
                    //模板
                    TempIdSelect = Fast.GetTempSelect((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), mp.ClassType.ToString()), mp.TempId);
                    TempIdSelect = "<select class='fast' name='TempId' id='TempId'>" + TempIdSelect + "</select>";
                    break;
                case "del":
                    // Other agents get nothing, and the agreement list still builds.
                    if (AgentUserId == 1)
                    {
                        mp = bp.GetModel(id);
                        if (mp != null)
                        {
                            // Removes the cover picture under /Upload/Product by its stored file
                            // name before the row is deleted.
                            Helper.DelFile(HttpContext.Current.Server.MapPath("/Upload/Product") + "/" + mp.FacePic);
                        }
                        // Runs even when the model was not found.
                        bp.Delete(id);
                        Fast.ShowMsg("加载成功", "删除产品信息成功！", Request.Path + "?Action=Default&clsType=" + clstype);
                    }
                    break;
                case "Add":
                    Add();
                    break;
                default:
                    DefaultAction();
                    break;
            }
            #region 初始化合作协议
            BLL.Agreement ag = new BLL.Agreement();
            // Agreements for this agent only; the one equal to mp.BuyAgreement is marked selected.
            List<Model.Agreement> lagm = ag.GetModelList(" AgentUserId=" + AgentUserId);
            for (int i = 0; i < lagm.Count; i++)
            {
                AgreementString += "<option " + (lagm[i].id == mp.BuyAgreement ? "selected" : "") + " value=" + lagm[i].id + ">" + lagm[i].AgreeName + "</option>";
            }
            #endregion
        }
    }
}
