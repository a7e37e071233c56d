/*
 * Lets an agent manage the ads placed in the ad slots of the site template they have chosen.
 * Page_Load loads the agent's settings and makes sure a template is chosen and exists. It then
 * loads that template's slots, picks the current slot from AdPlaceId (by default the first one)
 * and sends Action to Del, Edit, Add or DefaultAction. Each query is filtered by AgentUserId
 * together with the current AdPlaceId, and every ShowMsg target carries AdPlaceId, so the user
 * stays on the same slot. Add and Edit share Bind, which fills ma from the form and stores any
 * uploaded picture in a per-agent folder.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using System.IO;

namespace Web.AdminManager.Setting
{
    public class Ad : PageBase
    {
        /// <summary>
        /// Resolved when the page object is created; it feeds every query filter and the upload
        /// folder path.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected BLL.Ad ba = new BLL.Ad();
        protected Model.Ad ma = new Model.Ad();
        protected string ShowList ="";
        protected string Action ="";
        protected int Id;
        /// <summary>
        /// Rows of the slots belonging to the agent's template, filled in Page_Load.
        /// </summary>
        protected DataRowCollection AdPlace;
        protected int AdPlaceId;
        protected Model.Template SettingTemplate;
        protected Model.Setting ms;
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;
        /// <summary>
        /// Fills ma from the form and attaches the uploaded picture; Edit has already loaded ma,
        /// while Add uses the fresh instance.
        /// </summary>
        protected void Bind()
        {
            ma.AdInfo = GetRequest.GetString("AdInfo", Method.Post, "");
            ma.AgentUserId = AgentUserId;
            ma.Link = GetRequest.GetString("Link", Method.Post, "");
            ma.AdPlaceId = AdPlaceId;
            string path = "/Web/" + AgentUserId + "/Resource/adpic/";
            // An ad loaded by Edit has an id and keeps its own folder. A new ad has none yet, so
            // the folder is named from GetMaxId instead.
            if (ma.id > 0)
            {
                path += "/" + ma.id;
            }
            else
            {
                path += "/" + ba.GetMaxId();
            }
            // Only the first returned file is used.
            List<string> files = Lib.Fast.UploadFile(path, "adpic", "", 300);
            // PicUrl changes only when a file actually came back, so an edit posted without a new
            // picture keeps the old one.
            if (files.Count > 0 && !string.IsNullOrEmpty(files[0]))
            {
                ma.PicUrl = files[0];
            }
        }
        protected void DefaultAction()
        {
            UI_List.Visible = true;
            // A POST here saves the display order: for every ad in the slot, the value of the
            // Orders_{id} field is written back, and a missing field becomes 0. The Link and
            // AdInfo inputs in the rows are not read.
            if (Request.HttpMethod.ToLower() == "post")
            {
                List<Model.Ad> datalist = ba.GetModelList("AgentUserId=" + AgentUserId + " and AdPlaceId=" + AdPlaceId);
                foreach (Model.Ad m in datalist)
                {
                    m.Orders = GetRequest.GetInt32("Orders_" + m.id, Method.Post, 0);
                    ba.Update(m);
                }
                Lib.Fast.ShowMsg("成功", "增加成功", Request.Path + "?AdPlaceId=" + AdPlaceId);
            }

            // Listed by Orders descending, so an ad with order 5 appears above one with order 2.
            List<Model.Ad> alist = ba.GetModelList("", -1, "AgentUserId=" + AgentUserId + " and AdPlaceId=" + AdPlaceId, "Orders desc");
            foreach (Model.Ad m in alist)
            {
                ShowList += @"
<tr>
<td class=""imgtd""><img style=""max-width:100px; max-height:100px; "" src=""" + HttpUtility.HtmlAttributeEncode(m.PicUrl) + @"""></td>
<td><input type=""text"" name=""Orders_" + m.id + @""" value=""" + m.Orders + @""" /></td>
<td><input type=""text"" name=""Link"" value=""" + HttpUtility.HtmlAttributeEncode(m.Link) + @""" /></td>
<td><input type=""text""  name=""AdInfo"" value=""" + HttpUtility.HtmlAttributeEncode(m.AdInfo) + @""" /></td>
<td><a href=""?action=Edit&AdPlaceId=" + AdPlaceId + "&id=" + m.id + @""">修改</a>
    <a href=""?action=Del&AdPlaceId=" + AdPlaceId + "&id=" + m.id + @""">删除</a>
</td>
</tr>";
            }
        }
        protected void Edit()
        {
            // The lookup matches the agent, the ad id and the slot together, so an id from another
            // agent or slot does not match.
            ma = ba.GetModel("AgentUserId=" + AgentUserId + " and Id=" + Id + " and AdPlaceId=" + AdPlaceId);
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                ba.Update(ma);
                Lib.Fast.ShowMsg("成功", "修改成功", Request.Path + "?AdPlaceId=" + AdPlaceId);
                return;
            }
            UI_Edit.Visible = true;
        }
        protected void Add()
        {
            BLL.AdPlace bap = new BLL.AdPlace();
            // When the slot does not allow several ads, the count checks whether one already
            // exists. The count filters by agent and slot together.
            Model.AdPlace map = bap.GetModel(AdPlaceId);
            if (!map.IsPlural)
            {
                int count = ba.GetRecordCount("AgentUserId=" + AgentUserId + " and AdPlaceId=" + AdPlaceId);
                if (count >= 1)
                {
                    Lib.Fast.ShowMsg("警告","该广告位只能插入1个广告","");
                }
            }
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                ba.Add(ma);
                Lib.Fast.ShowMsg("成功", "增加成功", Request.Path + "?AdPlaceId=" + AdPlaceId);
                return;
            }
            UI_Edit.Visible = true;
        }
        protected void Del()
        {
            ba.Delete("AgentUserId=" + AgentUserId + " and Id=" + Id + " and AdPlaceId=" + AdPlaceId).ToString();
            Lib.Fast.ShowMsg("成功", "删除成功", Request.Path + "?AdPlaceId=" + AdPlaceId);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            ms = new BLL.Setting().GetModel("AgentUserId=" + AgentUserId);
            // A TemplateId of 0 means no template has been chosen. The target URL is built by
            // lowercasing the path and swapping the page name; for example,
            // "/AdminManager/Setting/Ad.aspx" becomes "/adminmanager/setting/Template.aspx".
            if (ms.TemplateId == 0)
            {
                Web.Lib.Fast.ShowMsg("成功", "请先选择模板", Request.Path.ToLower().Replace("ad.aspx", "Template.aspx"));
            }
            BLL.Template bt = new BLL.Template();
            SettingTemplate = bt.GetModel(ms.TemplateId);
            if (SettingTemplate == null)
            {
                Web.Lib.Fast.ShowMsg("成功", "您选择的模板不存在", Request.Path.ToLower().Replace("ad.aspx", "Template.aspx"));
            }
            // Slots are taken from the agent's template, so the slot list changes when the
            // template changes.
            AdPlace =new BLL.AdPlace().GetList("TemplateId=" + ms.TemplateId).Tables[0].Rows;

            AdPlaceId = GetRequest.GetInt32("AdPlaceId", Method.Get, 0);

            if (AdPlaceId == 0)
            {
                // With no AdPlaceId in the query, the first slot of the template is used; this
                // needs the template to have at least one slot, because indexing an empty row
                // collection throws.
                AdPlaceId = (int)AdPlace[0]["id"];
            }
            Id = GetRequest.GetInt32("Id", Method.Get, 0);
            // Read after the slot is settled, so every action handler sees the final AdPlaceId and
            // Id.
            Action = GetRequest.GetString("Action", Method.Get, "");

            switch (Action)
            {
                case "Del":
                    Del();
                    break;
                case "Edit":
                    Edit();
                    break;
                case "Add":
                    Add();
                    break;
                default:
                    DefaultAction();
                    break;
            }
        }
    }
}
