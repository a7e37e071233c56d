/*
 * Admin page for an agent's success cases. The ac query value chooses add, edit, delete or a paged
 * list, and each query is limited to the current AgentUserId. Bind gathers the posted fields and
 * an optional uploaded picture into ms. Each add, update or delete is followed by clearing the
 * cache entry named Success_Chche_Name plus the agent id, so readers of that cache reload the
 * changed data. The list view shows twenty records per page and looks up each case's class name
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CommonLib;
using Web.Lib;
using BLL;
using Model;
using Web.Lib.Cache;

namespace Web.AdminManager.Setting
{
    public class Success : PageBase
    {
        BLL.Success bs = new BLL.Success();
        protected Model.Success ms = new Model.Success();
        protected string ShowList = "";
        /// <summary>
        /// Read when the field is initialised, before Page_Load runs, so the action stays fixed for
        /// the whole request.
        /// </summary>
        protected string Action = GetRequest.GetString("ac", Method.Get, "");
        protected int AgentUserId = SysApplication.AgentUser();
        protected HtmlGenericControl ui_Edit;
        protected HtmlGenericControl ui_List;
        protected HtmlTableCell Pager;

        protected void Bind()
        {

            ms.AgentUserId = AgentUserId;
            // The posted ClassId defaults to the literal "Select" when absent and is converted by
            // ClassHelper.GetSelectId.
            ms.ClassId = ClassHelper.GetSelectId(GetRequest.GetString("ClassId", Method.Post, "Select"));
            ms.Info = GetRequest.GetString("Info", Method.Post, "");
            int id = ms.id;
            string picurl = "";
            // A new model still has id 0, so the upload folder is named from bs.GetMaxId()
            // instead; on edit the loaded record's own id names the folder.
            if (id == 0)
            {
                id = bs.GetMaxId();
            }
            string PresentPic = "/UploadFiles/2016/12/" + id + "/";
            List<string> filenames = Fast.UploadFile(PresentPic, "FileData", "image", 300);
            // Only the first uploaded file is used, and only its last path segment is stored, e.g.
            // a result of dir/sub/photo.jpg leaves picurl as photo.jpg.
            if (filenames.Count > 0 && !string.IsNullOrEmpty(filenames[0]))
            {
                picurl = filenames[0];
                string[] restmp = picurl.Split('/');
                picurl = restmp[restmp.Length - 1];
            }
            ms.PicUrl = string.IsNullOrEmpty(picurl) ? ms.PicUrl : picurl;//图片无上传的时候
            ms.SiteName = GetRequest.GetString("SiteName", Method.Post, "");
            ms.SiteUrl = GetRequest.GetString("SiteUrl", Method.Post, "");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = GetRequest.GetInt32("id", Method.Get, 0);
            switch (Action)
            {
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        Bind();
                        bs.Add(ms);

                        //清除缓存
                        Web.Lib.Cache.Cache_Base.ClearActiveCache(BLL.Cache.Success_Chche_Name + AgentUserId);

                        Fast.ShowMsg("操作成功!", "主人, 成功案例成功增加!", Request.Path);
                    }
                    else
                    {
                        ui_Edit.Visible = true;
                    }
                    break;
                case "edit":
                    // The filter includes the agent, so another agent's id is reported as not
                    // found instead of being edited.
                    ms = bs.GetModel("id=" + id + " and AgentUserId=" + AgentUserId);
                    if (ms == null)
                    {
                        Fast.ShowMsg("操作失败!", "主人, 该成功案例不存在!", Request.Path);
                        break;
                    }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        Bind();
                        bs.Update(ms);

                        //清除缓存
                        Web.Lib.Cache.Cache_Base.ClearActiveCache(BLL.Cache.Success_Chche_Name + AgentUserId);

                        Fast.ShowMsg("操作成功!", "主人, 成功案例成功修改!", Request.Path);
                    }
                    else
                    {
                        ui_Edit.Visible = true;
                    }
                    break;
                case "del":
                    // The cache is cleared whether or not any row matched the delete filter.
                    bs.Delete("id=" + id + " and AgentUserId=" + AgentUserId);

                    //清除缓存
                    Web.Lib.Cache.Cache_Base.ClearActiveCache(BLL.Cache.Success_Chche_Name + AgentUserId);

                    Fast.ShowMsg("操作成功!", "主人, 成功案例删除成功!", Request.Path);
                    break;
                default:
                    string sqlText = "AgentUserId=" + AgentUserId;
                    this.ui_List.Visible = true;
                    int RecordCount = bs.GetRecordCount(sqlText);
                    int pageSize = 20;
                    // GetPagerIndex reads the page query value and returns the two numbers
                    // GetModelListByPage takes as its paging bounds; Pager gets links built from
                    // the same count and page size, so both agree.
                    int[] PageIndexs = Fast.GetPagerIndex(RecordCount, pageSize, "page");
                    Pager.InnerHtml = Fast.GetPagerString("Success.aspx", RecordCount, pageSize, "page", "order_0200");
                    List<Model.Success> ml = bs.GetModelListByPage(sqlText, "id desc", PageIndexs[0], PageIndexs[1]);
          
                    foreach (Model.Success m in ml)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td style='text-align:center;'>" + HttpUtility.HtmlEncode(m.SiteName) + "</td>";
                        // One class lookup runs per row; a class that cannot be found shows a
                        // fallback label instead of failing.
                        Model.AllClass nAllClass = new BLL.AllClass().GetModel(m.ClassId);
                        ShowList += "<td style='text-align:center;'>" + (nAllClass == null ? "未指定" : HttpUtility.HtmlEncode(nAllClass.ClassName)) + "</td>";
                        ShowList += "<td style='text-align:center;'><a href='Success.aspx?ac=edit&id=" + m.id + "'>修改</a> | <a href='Success.aspx?ac=del&id=" + m.id + "'>删除</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
        }
    }
}
