/*
 * Admin page for listing, adding, editing and deleting application pool templates. Page_Load acts
 * on the GET "action" value: "add" and "edit" show the form on GET, and on POST copy the posted
 * fields into mapm through BindModel and then save; "del" deletes by id; any other value lists the
 * templates as HTML rows in ShowList. For "edit" the stored record is loaded first, so the fields
 * BindModel does not set, such as ID, keep their stored values when it is updated.
 */
namespace Web.AdminManager.Servers
{
    using System;
    using System.Collections.Generic;
    using BLL;
    using CommonLib;
    using Model;
    using Web.Lib;

    public class AppPoolTemp : Web.AdminManager.PageBase
    {
        protected string ShowList = "";
        /// <summary>
        /// Read when the page object is built, before Page_Load runs.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("action", Method.GET, "");
        protected BLL.AppPoolTemp bapm = new BLL.AppPoolTemp();
        protected Model.AppPoolTemp mapm = new Model.AppPoolTemp();
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_List;

        /// <summary>
        /// Each number falls back to its default when the field is absent. PingingEnabled and
        /// RapidFailProtection go through bool.Parse, which takes only "true" or "false" in any
        /// case, so other text throws a FormatException. enable32BitAppOnWin64 is always set to
        /// true, whatever was posted.
        /// </summary>
        protected void BindModel()
        {
            this.mapm.AppPoolQueueLength = CommonLib.GetRequest.GetInt32("AppPoolQueueLength", Method.POST, 0);
            this.mapm.CPUAction = CommonLib.GetRequest.GetInt32("CPUAction", Method.POST, 1);
            this.mapm.CPULimit = CommonLib.GetRequest.GetInt32("CPULimit", Method.POST, 30);
            this.mapm.CPUResetInterval = CommonLib.GetRequest.GetInt32("CPUResetInterval", Method.POST, 5);
            this.mapm.ModelName = CommonLib.GetRequest.GetString("ModelName", Method.POST, "");
            this.mapm.PeriodicRestartMemory = CommonLib.GetRequest.GetInt32("PeriodicRestartMemory", Method.POST, 0x200);
            this.mapm.PeriodicRestartPrivateMemory = CommonLib.GetRequest.GetInt32("PeriodicRestartPrivateMemory", Method.POST, 0x200);
            this.mapm.PeriodicRestartRequests = CommonLib.GetRequest.GetInt32("PeriodicRestartRequests", Method.POST, 0x88b8);
            this.mapm.PeriodicRestartSchedule = CommonLib.GetRequest.GetString("PeriodicRestartSchedule", Method.POST, "");
            this.mapm.PingingEnabled = bool.Parse(CommonLib.GetRequest.GetString("PingingEnabled", Method.POST, "false"));
            this.mapm.PingInterval = CommonLib.GetRequest.GetInt32("PingInterval", Method.POST, 30);
            this.mapm.RapidFailProtection = bool.Parse(CommonLib.GetRequest.GetString("RapidFailProtection", Method.POST, "false"));
            this.mapm.RapidFailProtectionInterval = CommonLib.GetRequest.GetInt32("RapidFailProtectionInterval", Method.POST, 5);
            this.mapm.RapidFailProtectionMaxCrashes = CommonLib.GetRequest.GetInt32("RapidFailProtectionMaxCrashes", Method.POST, 5);
            this.mapm.ShutdownTimeLimit = CommonLib.GetRequest.GetInt32("ShutdownTimeLimit", Method.POST, 90);
            this.mapm.StartupTimeLimit = CommonLib.GetRequest.GetInt32("StartupTimeLimit", Method.POST, 90);
            this.mapm.enable32BitAppOnWin64 = true;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing id becomes 0; only "edit" and "del" use it.
            int getID = CommonLib.GetRequest.GetInt32("id", Method.GET, 0);
            string action = this.Action;
            if (action == "add")
            {
                // HttpMethod is lower-cased so that a POST in any case counts.
                if (base.Request.HttpMethod.ToLower() == "post")
                {
                    this.BindModel();
                    this.bapm.Add(this.mapm);
                    Fast.ShowMsg("操作成功", "添加成功", base.Request.Path);
                    return;
                }
                this.UI_Edit.Visible = true;
                return;
            }
            if (action == "edit")
            {
                // Loaded before the POST check, so a GET fills the form from the stored values and
                // a POST updates that same record.
                this.mapm = this.bapm.GetModel(getID);
                if (this.mapm == null) { Fast.ShowMsg("操作失败", "记录不存在", base.Request.Path); }
                if (base.Request.HttpMethod.ToLower() == "post")
                {
                    this.BindModel();
                    this.bapm.Update(this.mapm);
                    Fast.ShowMsg("操作成功", "成功修改", base.Request.Path);
                    return;
                }
                this.UI_Edit.Visible = true;
                return;
            }
            if (action == "del")
            {
                // The string that ToString returns is thrown away; only the Delete call has an
                // effect.
                this.bapm.Delete(getID).ToString();
                Fast.ShowMsg("操作成功", "删除成功。", base.Request.Path);
                return;
            }
            this.UI_List.Visible = true;
            // Each template becomes one row holding its name, its 32-bit flag, its CPU limit, its
            // two memory limits, and edit and delete links that carry its ID.
            List<Model.AppPoolTemp> modelList = this.bapm.GetModelList("");
            for (int i = 0; i < modelList.Count; i++)
            {
                this.ShowList = this.ShowList + "<tr>";
                this.ShowList = this.ShowList + "<td>" + modelList[i].ModelName + "</td>";
                this.ShowList = this.ShowList + "<td>" + (modelList[i].enable32BitAppOnWin64 ? "是" : "否") + "</td>";
                this.ShowList = this.ShowList + "<td>" + modelList[i].CPULimit + "</td>";
                this.ShowList = this.ShowList + "<td>" + modelList[i].PeriodicRestartPrivateMemory + "</td>";
                this.ShowList = this.ShowList + "<td>" + modelList[i].PeriodicRestartMemory + "</td>";
                this.ShowList = this.ShowList + "<td><a href=?id=" + modelList[i].ID + "&action=edit>修改</a>  | <a href=?id=" + modelList[i].ID + "&action=del>删除</a></td>";
                this.ShowList = this.ShowList + "</tr>";
            }
        }
    }
}
