/*
 * Manages MySQL database plan templates in the same way as the mail template page, on a single
 * page switched by the Action query value. GET requests for Add or Edit only reveal the UI_Edit
 * panel. POST requests copy the name, the size limit and the Diy flag into mst and then call Add
 * or Update on bst. Del removes the row whose Id is given. Without an Action, every template is
 * written into ShowList as table rows with edit and delete links.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using System.Web.UI.HtmlControls;
using System.Data;

namespace Web.AdminManager.Servers
{
    public class MySqlTemp : PageBase
    {
        protected string ShowList = "";
        /// <summary>
        /// Read once, at construction, from the query string only.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");
        protected BLL.MySqlTemp bst = new BLL.MySqlTemp();
        protected Model.MySqlTemp mst = new Model.MySqlTemp();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;
        protected void BindModel()
        {
            // A missing or non-numeric size falls back to 20.
            mst.db_MaxSize = GetRequest.GetInt32("db_MaxSize", Method.Post, 20);
            mst.ModelName = GetRequest.GetString("ModelName");
            // Only "true" or "false" (case-insensitive) parse; anything else throws.
            mst.Diy = bool.Parse(GetRequest.GetString("Diy", Method.Post, "false"));
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing Id becomes 0, which then goes to Delete or GetModel as is.
            int id = GetRequest.GetInt32("Id", Method.Get, 0);
            switch (Action)
            {
                case "Del":
                    bst.Delete(id);
                    Lib.Fast.ShowMsg("成功","删除成功", Request.Path);
                    break;
                case "Edit":
                    // Loading first keeps the record's id and unbound fields for the Update that
                    // follows.
                    mst = bst.GetModel(id);
                    if (mst == null) { Lib.Fast.ShowMsg("失败", "记录不存在", Request.Path); }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bst.Update(mst);
                        Lib.Fast.ShowMsg("成功", "修改成功", Request.Path);
                        return;
                    }
                    UI_Edit.Visible = true;
                    break;
                case "Add":
                    // Add starts from the empty mst field, so only the fields set in BindModel
                    // carry posted values.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bst.Add(mst);
                        Lib.Fast.ShowMsg("成功", "增加成功", Request.Path);
                        return;
                    }
                    UI_Edit.Visible = true;
                    break;
                    default:
                    UI_List.Visible = true;
                    List<Model.MySqlTemp> list = bst.GetModelList("");

                    for (int i = 0; i < list.Count; i++)
                    {
                        ShowList += "<tr>";
                        // Only the free-text name is encoded; db_MaxSize is numeric.
                        ShowList += "<td>" + HttpUtility.HtmlEncode(list[i].ModelName) + "</td>";
                        ShowList += "<td>" + list[i].db_MaxSize + "</td>";
                        // The links are relative, so they return to this page; for example, id 3
                        // yields "?Action=Del&Id=3".
                        ShowList += "<td><a href=?Action=Edit&Id=" + list[i].id + ">修改</a> <a href=?Action=Del&Id=" + list[i].id + ">删除</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }


         
        }
 
    }
}
