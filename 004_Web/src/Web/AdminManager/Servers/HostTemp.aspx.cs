/*
 * Manages virtual host plans with the same action-driven list, add, edit and delete flow as the
 * extension template page, using BindModel to copy posted fields onto the shared mht. After the
 * switch, Page_Load builds the pick lists for every action. These are app pool, SQL Server, MySQL
 * and mail options, plus a checkbox per default extension template, each marked against the ids
 * held in mht. Because the lists are built after the switch, a "show" request pre-selects the
 * loaded plan's choices. If no app pool template exists, a message points the admin to the app
 * pool page first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// 虚拟主机模板
    /// </summary>
    public class HostTemp : Web.AdminManager.PageBase
    {
        /// <summary>
        /// 数据库模板字符串
        /// </summary>
        protected string SqlTempList = "";
        /// <summary>
        /// MySql模板
        /// </summary>
        protected string MySqlTempList = "";
        /// <summary>
        /// 邮件模板
        /// </summary>
        protected string MailTempList = "";
        /// <summary>
        /// 默认例外模板
        /// </summary>
        protected string DefaultExTempList = "";
        /// <summary>
        /// 应用池文本
        /// </summary>
        protected string AppServerList = "";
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
        protected BLL.HostTemp bht = new BLL.HostTemp();
        /// <summary>
        /// 数据模型接口
        /// </summary>
        protected Model.HostTemp mht = new Model.HostTemp();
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
            // Every field falls back to a default when it is not posted; for example, a missing
            // Port gives 80 and a missing HostNum gives 10.
            mht.AppPoolTempId = CommonLib.GetRequest.GetInt32("AppPoolTempId", CommonLib.Method.Post, 0);
            // When BandWidth is not posted, it becomes 4194303.
            int bw= CommonLib.GetRequest.GetInt32("BandWidth", CommonLib.Method.Post, 4194303);
            mht.BandWidth = bw;
            mht.defaultDOC = CommonLib.GetRequest.GetString("defaultDOC", CommonLib.Method.Post, "default.aspx");
            // Convert.ToBoolean accepts only "true" or "false", in any letter case; other posted
            // text throws a FormatException.
            mht.Diy = Convert.ToBoolean(CommonLib.GetRequest.GetString("Diy", CommonLib.Method.Post, "false"));
            mht.Flow = CommonLib.GetRequest.GetInt32("Flow", CommonLib.Method.Post, 0);
            mht.FreeSQLType = Convert.ToBoolean(CommonLib.GetRequest.GetString("FreeSQLType", CommonLib.Method.Post, "false"));
            mht.HttpErrors = CommonLib.GetRequest.GetString("HttpErrors", CommonLib.Method.Post, "404.html");
            // A missing IIS value defaults to long.MaxValue, and a missing Space value defaults to
            // int.MaxValue.
            long iisv= CommonLib.GetRequest.GetInt64("IIS", CommonLib.Method.Post, long.MaxValue);
            mht.IIS = iisv;
            mht.IsaloneApp = Convert.ToBoolean(CommonLib.GetRequest.GetString("IsaloneApp", CommonLib.Method.Post, "false"));
            mht.MailTempId = CommonLib.GetRequest.GetInt32("MailTempId", CommonLib.Method.Post, 0);
            mht.ModelName = CommonLib.GetRequest.GetString("ModelName", CommonLib.Method.Post, "新模板");
            mht.MySqlTempId = CommonLib.GetRequest.GetInt32("MySqlTempId", CommonLib.Method.Post, 0);
            mht.Port = CommonLib.GetRequest.GetInt32("Port", CommonLib.Method.Post, 80);
            // The form field is named HostNum but fills ShareSiteNum.
            mht.ShareSiteNum = CommonLib.GetRequest.GetInt32("HostNum", CommonLib.Method.Post, 10);
            int sp= CommonLib.GetRequest.GetInt32("Space", CommonLib.Method.Post, int.MaxValue);
            mht.Space = sp;
            mht.SqlTempId = CommonLib.GetRequest.GetInt32("SqlTempId", CommonLib.Method.Post, 0);
            string vp = CommonLib.GetRequest.GetString("UserPath", CommonLib.Method.Post, "");
            mht.UserPath = vp;
            int pati = CommonLib.GetRequest.GetInt32("vPath", CommonLib.Method.Post, 0);
            mht.vPath = pati;
            // The selected extension templates are kept as one comma-separated id string, which
            // Page_Load splits on commas to tick the matching boxes.
            mht.DefaultExTempId = CommonLib.GetRequest.GetString("DefaultExTempId", CommonLib.Method.Post, "");
            mht.ScriptMaps = CommonLib.GetRequest.GetString("ScriptMaps", CommonLib.Method.Post, "");
        }
        /// <summary>
        /// 页面载入
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "del":
                    bht.Delete(id);
                    Lib.Fast.ShowMsg("成功", "删除成功!", Request.Path);
                    break;
                case "show":
                    // The plan is loaded before BindModel, so the posted values overwrite it and
                    // its id is kept for the update; the pick lists below also read this loaded
                    // plan.
                    mht = bht.GetModel(id);
                    if (mht == null) { Lib.Fast.ShowMsg("失败", "记录不存在", Request.Path); }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bht.Update(mht);
                        Lib.Fast.ShowMsg("成功", "更新成功!", Request.Path);
                        break;
                    }
                    UI_Edit.Visible = true;
                    break;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bht.Add(mht);
                        Lib.Fast.ShowMsg("成功", "增加成功!", Request.Path);
                        break;
                    }
                    UI_Edit.Visible = true;
                    break;
                default:
                    UI_List.Visible = true;
                    List<Model.HostTemp> ls = bht.GetModelList("");
                    for (int i = 0; i < ls.Count; i++)
                    {
                        ShowList += "<tr>";
                        ShowList += "<td >" + HttpUtility.HtmlEncode(ls[i].ModelName) + "</td>";
                        ShowList += "<td >" + ls[i].Space + "</td>";
                        ShowList += "<td >" + ls[i].IIS + "</td>";
                        // A Flow of 0 is shown as "无限制" instead of the number.
                        ShowList += "<td >" + (ls[i].Flow == 0?"无限制": ls[i].Flow.ToString()) + "</td>";
                        ShowList += "<td><a href=?action=show&id=" + ls[i].id + ">编辑</a> <a href=?action=del&id=" + ls[i].id + ">删除</a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
            // This runs after the switch for every action, so the selections below follow mht as
            // it stands at that point.
            List<Model.AppPoolTemp> apt = new BLL.AppPoolTemp().GetModelList("");
            if (apt.Count <= 0)
            {
                // The redirect target is made by lowercasing the current path and swapping the
                // host plan page path for the app pool page path.
                Lib.Fast.ShowMsg("错误", "请先<a href='/adminmanager/servers/apppooltemp.aspx?action=add'>添加应用服务器模板</a>", Request.Path.ToLower().Replace("/adminmanager/servers/hosttemp.aspx", "/adminmanager/servers/apppooltemp.aspx"));
            }
            for (int i = 0; i < apt.Count; i++)
            {
                // An option is marked selected when its ID equals the plan's AppPoolTempId.
                AppServerList += "<option value=\"" + apt[i].ID + "\" " + (apt[i].ID == mht.AppPoolTempId ? "selected=selected" : "") + ">" + HttpUtility.HtmlEncode(apt[i].ModelName) + "</option>";
            }
            List<Model.SqlTemp> sqlt = new BLL.SqlTemp().GetModelList("");
            for (int i = 0; i < sqlt.Count; i++)
            {
                // The SQL Server, MySQL and mail lists below use the same pattern, each matching
                // against its own id field on mht.
                SqlTempList += "<option value=\"" + sqlt[i].id + "\" " + (mht.SqlTempId == sqlt[i].id ? "selected=selected" : "") + ">" + HttpUtility.HtmlEncode(sqlt[i].ModelName) + "</option>";
            }
            List<Model.MySqlTemp> mysqlt = new BLL.MySqlTemp().GetModelList("");
            for (int i = 0; i < mysqlt.Count; i++)
            {
                MySqlTempList += "<option value=\"" + mysqlt[i].id + "\" " + (mht.MySqlTempId == mysqlt[i].id ? "selected=selected" : "") + ">" + HttpUtility.HtmlEncode(mysqlt[i].ModelName) + "</option>";
            }
            List<Model.MailTemp> mt = new BLL.MailTemp().GetModelList("");
            for (int i = 0; i < mt.Count; i++)
            {
                MailTempList += "<option value=\"" + mt[i].id + "\" " + (mht.MailTempId == mt[i].id ? "selected=selected" : "") + ">" + HttpUtility.HtmlEncode(mt[i].ModelName) + "</option>";
            }
            List<Model.DefaultExTemp> dft= new BLL.DefaultExTemp().GetModelList("");
            // sel counts the checkboxes written so far; a <br/> is appended only when it equals 1,
            // that is, after the first box.
            int sel = 0;
            for (int i = 0; i < dft.Count; i++)
            {
                // The stored id string is split again for each template; when it is empty, the
                // split yields a single empty entry that matches no id.
                string[] dfts = mht.DefaultExTempId.Split(',');
                string sels = "";
                foreach(string dftss in dfts)
                {
                    // Matching is on exact text, so "2,5" ticks the templates whose id prints as 2
                    // or 5.
                    if (dftss == dft[i].id.ToString())
                    {
                        sels = "checked=checked";
                    }
                }
                // Each checkbox has the name DefaultExTempId, so all ticked ids post under the one
                // field that BindModel reads.
                DefaultExTempList += "<label class=\"checkbox\"><input type=\"checkbox\" name=\"DefaultExTempId\" " + sels + " value='" + dft[i].id + "'/><span>" + HttpUtility.HtmlEncode(dft[i].ExName) + "</span></label>";
                sel++;
                if (sel == 1)
                {
                    DefaultExTempList += "<br/>";
                }
            }
        }
    }
}
