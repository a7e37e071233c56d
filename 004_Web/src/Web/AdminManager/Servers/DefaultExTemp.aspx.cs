/*
 * Lists, adds, edits and deletes default extension templates, with the mode chosen by the "action"
 * query value: "del" deletes, "show" edits an existing record, "add" creates one, and any other
 * value renders the list. BindModel copies the posted form fields onto the shared mdet model. For
 * "show" it runs after the stored record is loaded, so the posted values overwrite that record.
 * Every write ends with a success message that points back to the same page path.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Web.Lib;
using BLL;
using Model;
namespace Web.AdminManager.Servers
{
    /// <summary>
    /// 默认常用例程
    /// </summary>
    public class DefaultExTemp : Web.AdminManager.PageBase
    {
        /// <summary>
        /// 用于输出列表
        /// </summary>
        protected string ShowList = "";
        /// <summary>
        /// 动作
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("action", CommonLib.Method.Get, "");
        /// <summary>
        /// 数据操作接口
        /// </summary>
        protected BLL.DefaultExTemp bdt = new BLL.DefaultExTemp();
        /// <summary>
        /// 数据模型接口
        /// </summary>
        protected Model.DefaultExTemp mdet = new Model.DefaultExTemp();
        /// <summary>
        /// 编辑区域
        /// </summary>
        protected HtmlGenericControl UI_Edit;
        /// <summary>
        /// 列表区域
        /// </summary>
        protected HtmlGenericControl UI_List;
        /// <summary>
        /// 绑定接口
        /// </summary>
        protected void BindModel()
        {
            // Only these three fields are overwritten; when ExName is not posted, the name becomes
            // "新模板".
            mdet.ExFloder = CommonLib.GetRequest.GetString("ExFloder", CommonLib.Method.Post, "");
            mdet.ExInfo = CommonLib.GetRequest.GetString("ExInfo", CommonLib.Method.Post, "");
            mdet.ExName = CommonLib.GetRequest.GetString("ExName", CommonLib.Method.Post, "新模板");
        }
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The id is 0 when it is missing or is not a number, and it is passed unchanged to
            // delete, load and update.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "del":
                    bdt.Delete(id);
                    Lib.Fast.ShowMsg("成功", "删除成功!", Request.Path);
                    break;
                case "show":
                    // The record is loaded before BindModel so that the update keeps its stored id
                    // and any fields the form does not post.
                    mdet = bdt.GetModel(id);
                    if (mdet == null) { Lib.Fast.ShowMsg("失败", "记录不存在", Request.Path); }
                    // Lowercasing makes the POST test case-insensitive; a GET request only reveals
                    // the edit area, which reads the loaded mdet.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bdt.Update(mdet);
                        Lib.Fast.ShowMsg("成功", "更新成功!", Request.Path);
                        // Breaking here leaves the switch with the edit area still hidden after
                        // saving.
                        break;
                    }
                    UI_Edit.Visible = true;
                    break;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bdt.Add(mdet);
                        Lib.Fast.ShowMsg("成功", "增加成功!", Request.Path);
                        break;
                    }
                    UI_Edit.Visible = true;
                    break;
                default:
                    UI_List.Visible = true;
                    // The empty filter string is passed to GetModelList, and an empty result
                    // leaves ShowList with no rows.
                    List<Model.DefaultExTemp> ls = bdt.GetModelList("");
                    for (int i = 0; i < ls.Count; i++)
                    {
                        ShowList += "<tr>";
                        // Names and folders are HTML-encoded before they are written into the
                        // table cells.
                        ShowList += "<td >" + HttpUtility.HtmlEncode(ls[i].ExName) + "</td>";
                        ShowList += "<td >" + HttpUtility.HtmlEncode(ls[i].ExFloder) + "</td>";
                        ShowList += "<td><a href=?action=show&id=" + ls[i].id + ">编辑</a> <a href=?action=del&id=" + ls[i].id + ">删除</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
        }
    }
}
