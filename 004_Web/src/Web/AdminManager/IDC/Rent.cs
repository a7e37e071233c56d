/*
 * Serves an admin page that lists, adds, edits and deletes IDC rent records, picking the operation
 * from the Action query parameter. The constructor reads Action before Page_Load runs, and
 * Page_Load switches on it; a missing or unknown Action falls through to the list view. On a POST,
 * Add and Edit call BindModel to copy form fields onto the shared mir model before saving through
 * bir. Edit first loads the stored record, so values BindModel does not set, such as the id, are
 * kept.
 */
using System;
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
    public class Rent : PageBase
    {
        /// <summary>
        /// HTML table rows for the list view, appended in Page_Load; it starts null, which string
        /// concatenation treats as empty.
        /// </summary>
        protected string ShowList; 
        protected Model.IDC_Rent mir;
        protected BLL.IDC_Rent bir; 
        protected string Action; 
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        public Rent()
        {
            mir = new Model.IDC_Rent();
            bir = new BLL.IDC_Rent();
            // Read here so Page_Load can branch on it; a missing parameter gives an empty string,
            // which selects the list view.
            Action = GetRequest.GetString("Action" + "", CommonLib.Method.Get, "");
        }

        protected void BindModel()
        {
             mir.RentName = GetRequest.GetString("RentName" + "", CommonLib.Method.Form, "");
             mir.Box = GetRequest.GetInt32("Box" + "", CommonLib.Method.Form, 0);
             mir.BW = GetRequest.GetInt32("BW" + "", CommonLib.Method.Form, 0);
             mir.Flow = GetRequest.GetInt32("Flow" + "", CommonLib.Method.Form, 0);
             mir.CPT = GetRequest.GetInt32("CPT" + "", CommonLib.Method.Form, 0);
             mir.CPU = GetRequest.GetInt32("CPU" + "", CommonLib.Method.Form, 0);
             mir.DDR = GetRequest.GetInt32("DDR" + "", CommonLib.Method.Form, 0);
             mir.SATA = GetRequest.GetInt32("SATA" + "", CommonLib.Method.Form, 0);
             mir.Hf_PTR = GetRequest.GetString("Hf_PTR" + "", CommonLib.Method.Form, "");
             mir.Ips = GetRequest.GetInt32("Ips" + "", CommonLib.Method.Form, 0);
             mir.Mon_PTR = GetRequest.GetString("Mon_PTR" + "", CommonLib.Method.Form, "");
             mir.Th_PTR = GetRequest.GetString("Th_PTR" + "", CommonLib.Method.Form, "");
             mir.Year_PTR = GetRequest.GetString("Year_PTR" + "", CommonLib.Method.Form, "");
             // bool.Parse accepts only "True" or "False" in any letter case and throws
             // FormatException on other text, so the form must post one of these or omit the
             // field.
             mir.Diy = bool.Parse(GetRequest.GetString("Diy" + "", CommonLib.Method.Form, "False"));
             mir.Memo = GetRequest.GetString("Memo" + "", CommonLib.Method.Form, "");
         }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Record key from the query string, falling back to 0; used by Delete and Edit.
            int Id = GetRequest.GetInt32("Id" + "", CommonLib.Method.Get, 0);

            switch (Action)
            {
            case ("Delete"):
                //删除
                bir.Delete(Id).ToString();
                Web.Lib.Fast.ShowMsg("success", "删除成功！", Request.Path);
                break;
            case ("Edit"):
                //编辑
                UI_Edit.Visible = true;
                // Loading first means BindModel overwrites only form-backed fields, so Update
                // keeps the record's id.
                mir = bir.GetModel(Id);
                 if (Request.HttpMethod.ToLower() == ("post" + ""))
                 {
                BindModel();
                bir.Update(mir);
				 Web.Lib.Fast.ShowMsg("success", "修改成功！", Request.Path);
                }
                else
                {
                    UI_Edit.Visible = true;
                }
                    break;
            case ("Add"):
                //添加
                 if (Request.HttpMethod.ToLower() == ("post" + ""))
                 {
                BindModel();
                            bir.Add(mir);
				 Web.Lib.Fast.ShowMsg("success", "添加成功！", Request.Path);
                }
                else
                {
                    UI_Edit.Visible = true;
                }
            break;
            default:
                //查看
                UI_List.Visible = true;
                // Rows are requested ordered by id descending, and each becomes one table row.
                DataRowCollection drc = new BLL.IDC_Rent().GetList("", -1, "", "id Desc").Tables[0].Rows;
                for (int i = 0; i < drc.Count; i++)
                {
                    ShowList += "<tr>";
                    ShowList += "<td>" + HttpUtility.HtmlEncode(Convert.ToString(drc[i]["RentName"])) + "</td>";
                    ShowList += "<td>" + HttpUtility.HtmlEncode(Convert.ToString(drc[i]["Flow"])) + "</td>";
                    // Edit and delete links point back to this page with the row's id; delete asks
                    // for confirmation in the browser first.
                    ShowList += @"<td><div class=""am-btn-group-xs""><a href=""?Action=Edit&Id="+drc[i]["id"]+@"""> 编辑</a>
                               <span>| </span><a onclick=""if(confirm('您确定要删除此条菜单？')){ location.href='?Action=Delete&Id=" + drc[i]["id"] + @"'; }"" href=""#""> 删除</a></div></td>";
                    ShowList += "</tr>";
                }
                break;
            }
        }
    }
}
