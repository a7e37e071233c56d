/*
 * Lets staff list, add, edit and delete mail-hosting plan templates on one page, choosing the mode
 * from the Action query value. Page_Load dispatches on Action: "Del" deletes by Id, "Edit" and
 * "Add" show the edit panel on GET, and on POST they fill mmt from the form with BindModel and
 * save it through bmt. Any other Action shows the list, built as HTML table rows in ShowList for
 * the markup to print. After each change, ShowMsg is called with Request.Path, so the user lands
 * back on the plain list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonLib;
using System.Web.UI.HtmlControls;
using System.Data;

namespace Web.AdminManager.Servers
{
    public class MailTemp : PageBase
    {
        protected string ShowList = "";
        /// <summary>
        /// Set in the field initializer, so it is read from the query string before Page_Load runs;
        /// a posted form must keep Action in its URL to reach the Add or Edit branch.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");
        protected BLL.MailTemp bmt = new BLL.MailTemp();
        protected Model.MailTemp mmt = new Model.MailTemp();
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;
        /// <summary>
        /// Copies posted form values onto whatever mmt currently holds: a fresh model for Add, or
        /// the stored record for Edit.
        /// </summary>
        protected void BindModel()
        {
            mmt.ModelName = GetRequest.GetString("ModelName");
            // A missing or unparsable field falls back to 10 users and 100 for size.
            mmt.mxUser = GetRequest.GetInt32("mxUser", Method.Post, 10);
            mmt.mxSize = GetRequest.GetInt32("mxSize", Method.Post, 100);
            // bool.Parse accepts only "true" or "false", in any case; any other posted value
            // throws a FormatException.
            mmt.Diy = bool.Parse(GetRequest.GetString("Diy", Method.Post, "false"));
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing Id becomes 0.
            int id = GetRequest.GetInt32("Id", Method.Get, 0);
            switch (Action)
            {
                case "Del":
                    bmt.Delete(id).ToString();
                    Lib.Fast.ShowMsg("成功", "删除成功", Request.Path);
                    break;
                case "Edit":
                    // The stored record is loaded first, so that fields BindModel does not set,
                    // such as id, reach Update unchanged.
                    mmt = bmt.GetModel(id);
                    if (mmt == null) { Lib.Fast.ShowMsg("失败", "记录不存在", Request.Path); }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bmt.Update(mmt);
                        Lib.Fast.ShowMsg("成功", "修改成功", Request.Path);
                        return;
                    }
                    UI_Edit.Visible = true;
                    break;
                case "Add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bmt.Add(mmt);
                        Lib.Fast.ShowMsg("成功", "增加成功", Request.Path);
                        return;
                    }
                    UI_Edit.Visible = true;
                    break;
                    default:
                    UI_List.Visible = true;
                    List<Model.MailTemp> list = bmt.GetModelList("");

                    for (int i = 0; i < list.Count; i++)
                    {
                        ShowList += "<tr>";
                        // ModelName is free text and is HTML-encoded; the numeric columns need no
                        // encoding.
                        ShowList += "<td>" + HttpUtility.HtmlEncode(list[i].ModelName) + "</td>";
                        ShowList += "<td>" + list[i].mxUser + "</td>";
                        ShowList += "<td>" + list[i].mxSize + "</td>";
                        // The links are relative query strings, so they resolve against this page;
                        // for example, a row with id 5 gives "?Action=Edit&Id=5".
                        ShowList += "<td><a href=?Action=Edit&Id=" + list[i].id + ">修改</a> <a href=?Action=Del&Id=" + list[i].id + ">删除</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }


        }
    }
}
