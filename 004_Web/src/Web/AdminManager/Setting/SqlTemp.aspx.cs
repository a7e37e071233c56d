/*
 * Manages SQL template records (name, two size limits, an SQL file path and a Diy flag) through
 * BLL.SqlTemp. Page_Load branches on Action. For Add and Edit, a non-POST request only shows the
 * edit panel, and a POST copies form fields into mst with BindModel and saves it. DEL removes a
 * record by id. Any other action renders every record as table rows into ShowList.
 */
namespace Web.AdminManager.Setting
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class SqlTemp : PageBase
    {
        protected string ShowList;
        protected string Action;
        protected BLL.SqlTemp bst;
        protected Model.SqlTemp mst;
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindModel()
        {
            this.mst.db_MaxSize = CommonLib.GetRequest.GetInt32("hint9", CommonLib.Method.Form, 20);
            this.mst.lg_MaxSize = CommonLib.GetRequest.GetInt32("hint91", CommonLib.Method.Form, 10);
            this.mst.ModelName = CommonLib.GetRequest.GetString("hint1", CommonLib.Method.Form, "Test");
            this.mst.SQLFilePath = CommonLib.GetRequest.GetString("hint8", CommonLib.Method.Form, "../../mySQL.SQL");
            this.mst.Diy = bool.Parse(CommonLib.GetRequest.GetString("Radio_Diy", CommonLib.Method.Form, "False"));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            // Action is compared case-sensitively, so only "Add", "DEL" and "Edit" are handled.
            // Anything else, including an empty value, falls through to the list.
            switch (this.Action)
            {
                case "Add":
                    if (base.Request.HttpMethod.ToLower() != "post")
                    {
                        this.UI_Edit.Visible = true;
                        return;
                    }
                    this.BindModel();
                    this.bst.Add(this.mst);
                    Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
                    return;

                case "DEL":
                    this.bst.Delete(id).ToString();
                    Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
                    return;

                case "Edit":
                    // Edit loads the stored record first, so BindModel overwrites only its five
                    // fields and the id is kept for Update. Add instead binds onto the blank model
                    // made in the constructor.
                    this.mst = this.bst.GetModel(id);
                    if (this.mst == null)
                    {
                        Web.Lib.Fast.ShowMsg("False", "失败", base.Request.Path);
                        return;
                    }
                    if (base.Request.HttpMethod.ToLower() != "post")
                    {
                        this.UI_Edit.Visible = true;
                        return;
                    }
                    this.BindModel();
                    this.bst.Update(this.mst);
                    Web.Lib.Fast.ShowMsg("True", "成功", base.Request.Path);
                    return;
            }
            this.UI_List.Visible = true;
            // An empty filter string is passed, and each returned record becomes one row. The name
            // and path are HTML-encoded, and the edit and delete links carry the record id.
            System.Collections.Generic.List<Model.SqlTemp> modelList = this.bst.GetModelList("");
            for (int i = 0; i < modelList.Count; i++)
            {
                this.ShowList = this.ShowList + "<tr>";
                this.ShowList = this.ShowList + "<td height=\"22\" align=\"center\">" + HttpUtility.HtmlEncode(modelList[i].ModelName) + "</td>";
                this.ShowList = this.ShowList + "<td align=\"center\">" + modelList[i].db_MaxSize + "</td>";
                this.ShowList = this.ShowList + "<td height=\"22\" align=\"center\">" + modelList[i].lg_MaxSize + "</td>";
                this.ShowList = this.ShowList + "<td align=\"center\">" + HttpUtility.HtmlEncode(modelList[i].SQLFilePath) + "</td>";
                this.ShowList = this.ShowList + "<td height=\"22\" align=\"center\"><a href=\"SqlTemp.aspx?action=Edit&id=" + modelList[i].id + "\">编辑</a>|<a href=\"SqlTemp.aspx?action=DEL&id=" + modelList[i].id + "\">删除</a></td>";
                this.ShowList = this.ShowList + "</tr>";
            }
        }

        public SqlTemp()
        {
            this.ShowList = "";
            this.Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, "");
            this.bst = new BLL.SqlTemp();
            this.mst = new Model.SqlTemp();
        }
    }
}
