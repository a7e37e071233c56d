/*
 * Serves one admin control that lists, adds, edits and deletes TTS records, picking a branch from
 * the Action query value read in the constructor. The constructor creates an empty mit model and a
 * bit business object for every request. On a posted add or edit, Page_Load calls BindModel to
 * copy form fields onto mit, saves it through bit, then calls Fast.ShowMsg with Request.Path. A
 * GET for add or edit only shows UI_Edit. Any other Action fills ShowList with table rows for
 * UI_List.
 */
using System;
using System.Web;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CommonLib;
using CommonLib.Enums;

namespace Web.AdminManager.IDC
{
    public class TTS : PageBase
    {
        /// <summary>
        /// Holds HTML rows built by the default branch. It stays null on other branches.
        /// </summary>
        protected string ShowList;
        protected Model.IDC_TTS mit;
        protected BLL.IDC_TTS bit;
        protected string Action;
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        #region 绑定Model
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindModel()
        {
            mit.TTSName = GetRequest.GetString("TTSName", Method.Post);
            mit.Box = GetRequest.GetInt32("Box", Method.Post);
            mit.BW = GetRequest.GetInt32("BW", Method.Post);
            mit.MCT = GetRequest.GetInt32("MCT", Method.Post);
            mit.Ips = GetRequest.GetInt32("Ips", Method.Post);
            mit.Flow = GetRequest.GetInt32("Flow", Method.Post);
            mit.Memo = GetRequest.GetString("Memo", Method.Post);
            // If Diy is missing, "false" is used. bool.Parse takes only true or false in any
            // letter case, and throws FormatException on any other text.
            mit.Diy = bool.Parse(GetRequest.GetString("Diy", Method.Post, "false"));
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
                    bit.Delete(Id);
                    Web.Lib.Fast.ShowMsg(L.GO, L.已删除, Request.Path);
                    break;
                case "edit":
                    // Loads the stored row first, so an update keeps its id and any column that
                    // BindModel does not set.
                    mit = bit.GetModel(Id);
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bit.Update(mit);
                        Web.Lib.Fast.ShowMsg(L.GO, L.已修改, Request.Path);
                    }
                    else
                    { UI_Edit.Visible = true; }
                    break;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        // Saves the empty model from the constructor after BindModel has filled
                        // the posted fields.
                        bit.Add(mit);
                        Web.Lib.Fast.ShowMsg(L.GO, L.已添加, Request.Path);
                    }
                    else
                    { UI_Edit.Visible = true; }
                    break;
                default:
                    UI_List.Visible = true;
                    var dt = new BLL.IDC_TTS().GetList("", -1, "", "id").Tables[0].Rows;

                    for (int i = 0; i < dt.Count; i++)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td>" + HttpUtility.HtmlEncode(dt[i]["TTSName"]) + "</td>";
                        // Shows Memo in the second column, or id when Memo is empty.
                        ShowList += "<td>" + HttpUtility.HtmlEncode(string.IsNullOrEmpty(dt[i]["Memo"].ToString()) ? dt[i]["id"] : dt[i]["Memo"]) + "</td>";
                        // The row id goes unencoded into the page's Edit(id) and DelItem(id)
                        // script calls. Those calls lead back here with a different Action.
                        ShowList += "<td><a href ='javascript:Edit(" + dt[i]["id"] + ")'><i class='fa fa-edit'></i>"+L.编辑+"</a> | <a href ='javascript:DelItem(" + dt[i]["id"] + ")'><i class='fa fa-remove'></i>"+L.删除+"</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TTS()
        {
            mit = new Model.IDC_TTS();
            bit = new BLL.IDC_TTS();
            Action = GetRequest.GetString("Action", Method.Get, "");
        }
    }
}
