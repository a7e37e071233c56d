/*
 * Manages download records for the current agent user, choosing the work from the GET "Action"
 * value. With "add" or "view", a POST runs Bind to fill md from the form and then adds or updates
 * the record. With "del", the record matching both the id and the agent is deleted. With no
 * action, a paged table of the agent's downloads is built. Every change clears the agent's cached
 * download list.
 */
namespace Web.AdminManager.Setting
{
	using BLL;
	using CommonLib.Enums;
	using CommonLib;
	using Model;
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Data;
	using System.Security.Cryptography;
	using System.Web.SessionState;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using System.Web.Security;
	using System.Web;
	using System.IO;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	public class Download : PageBase
{
	protected int AgentUserId = SysApplication.AgentUser();

	private BLL.Download bd = new BLL.Download();

	protected Model.Download md = new Model.Download();

	protected string ShowList = "";

	protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.GET
		, "");

	protected int ClassId;

	protected HtmlGenericControl ui_Edit;

	protected HtmlGenericControl ui_List;

	protected HtmlTableCell Pager;

	/// <summary>
	/// Fills md from the posted form. In "view", md is the loaded record, so its id and stored icon
	/// survive.
	/// </summary>
	protected void Bind()
	{
		this.md.DownloadName = CommonLib.GetRequest.GetString("DownloadName", CommonLib.Method.POST
			, "");
		this.md.ClassId = Web.Lib.ClassHelper.GetSelectId(CommonLib.GetRequest
			.GetString("Select_ShopClass", CommonLib.Method.POST, "0"));
		this.md.DownInfo = CommonLib.GetRequest.GetString("DownInfo", CommonLib.Method.POST
			, "");
		int id = this.md.id;
		string FileICO = "";
		// A new record has id 0, so the GetMaxId value names its upload folder instead.
		if (id == 0)
		{
			id = this.bd.GetMaxId();
		}
		string path = "uploadfiles/pic/Download/" + id + "/file/";
		List<string> FileUrlList = Web.Lib.Fast.UploadFile(path, "FileICO", "image"
			, 300L);
		if (FileUrlList.Count > 0 && !string.IsNullOrEmpty(FileUrlList[0]))
		{
			FileICO = FileUrlList[0];
			// Only the text after the last '/' is kept, so ".../file/a.png" becomes "a.png".
			string[] f = FileICO.Split('/');
			FileICO = f[f.Length - 1];
		}
		// When nothing is uploaded, the existing icon name is kept.
		this.md.FileICO = (string.IsNullOrEmpty(FileICO) ? this.md.FileICO : FileICO);
		this.md.FileUrl = CommonLib.GetRequest.GetString("FileUrl", CommonLib.Method.POST
			, "");
		this.md.AgentUserId = this.AgentUserId;
		this.md.TitleColor = CommonLib.GetRequest.GetString("TitleColor", CommonLib.Method.POST
			, "");
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.GET, 0);
		string sql;
		int PageSize;
		int recordCount;
		int[] Pageindex;
		List<Model.Download> list;
		Model.AllClass classname;
		switch (this.Action)
		{
			case "add":
			{
				this.ui_Edit.Visible = true;
				if (this.Request.HttpMethod.ToLower() == "post")
				{
					this.Bind();
					this.bd.Add(this.md);
					Web.Lib.Cache.Cache_Base.ClearActiveCache("DownloadModelList_" + this.AgentUserId);
					Web.Lib.Fast.ShowMsg("操作成功", "添加成功！", this.Request.Path);
					return;
				}
				break;
			}
			case "view":
			{
				this.ui_Edit.Visible = true;
				// The lookup filters on both id and agent, so records belonging to another agent
				// are not loaded.
				this.md = this.bd.GetModel("id=" + id + " and AgentUserId=" + this.AgentUserId);
				if (this.md == null) { Web.Lib.Fast.ShowMsg("操作失败", "记录不存在", this.Request.Path); }
				if (this.Request.HttpMethod.ToLower() == "post")
				{
					this.Bind();
					this.bd.Update(this.md);
					Web.Lib.Cache.Cache_Base.ClearActiveCache("DownloadModelList_" + this.AgentUserId);
					Web.Lib.Fast.ShowMsg("操作成功", "保存成功！", this.Request.Path);
					return;
				}
				break;
			}
			case "del":
			{
				// The delete is limited to this agent's records by the same pair of conditions.
				this.bd.Delete("id=" + id + " and AgentUserId=" + this.AgentUserId);
				Web.Lib.Cache.Cache_Base.ClearActiveCache("DownloadModelList_" + this.AgentUserId);
				Web.Lib.Fast.ShowMsg("操作成功", "删除成功！", this.Request.Path);
				return;
			}
			default:
			{
				sql = "agentuserid="
					 + this.AgentUserId;
				this.ui_List.Visible = true;
				PageSize = 20;
				recordCount = this.bd.GetRecordCount(sql);
				// The first two elements of the returned array are passed as the page bounds to
				// GetModelListByPage.
				Pageindex = Web.Lib.Fast.GetPagerIndex(recordCount, PageSize, "PageIndex"
					);
				this.Pager.InnerHtml = Web.Lib.Fast.GetPagerString(this.Request.Path + "?ClassId=" + this.ClassId + "&AgentUserId="
					 + this.AgentUserId, recordCount, PageSize, "PageIndex", "");
				list = this.bd.GetModelListByPage(sql, "", Pageindex[0], Pageindex
					[1]);
				foreach (Model.Download item in list)
				{
					this.ShowList += "<tr>";
					this.ShowList += "<td><INPUT type=\"text\"  onchange=\"SetTiltleColor(this)\" value=\""
						 + HttpUtility.HtmlEncode(item.DownloadName) + "\" " + (string.IsNullOrEmpty(item.TitleColor) ? (""
						) : ("style=\"color:" + HttpUtility.HtmlEncode(item.TitleColor) + "\"")) + " name=\"Title\" "
						 + " historyvalue=\"" + HttpUtility.HtmlEncode(item.DownloadName) + "\" /></td>";
					// The class is looked up once per row. A missing class shows fixed fallback
					// text instead of a class name.
					classname = new BLL.AllClass().GetModel(item.ClassId);
					this.ShowList += "<td>" + (classname == null ? ("无归属") : (HttpUtility.HtmlEncode(classname
						.ClassName))) + "</td>";
					// Each pair of radio buttons is named with its row id so it forms its own
					// group; neither button starts checked.
					this.ShowList += "<td> <input type=\"radio\" onclick=\"SetStatus(this);\"  name=\"IsEnable"
						 + item.id + "\"  />启用<input type=\"radio\"  onclick=\"SetStatus(this);\"  name=\"IsEnable" +
						 item.id + "\"  />禁用</td>";
					this.ShowList += "</tr>";
				}
				break;
			}
		}
	}
}

}
