/*
 * Loads the settings record for the current agent user, creating one first if none exists, then
 * renders HTML for a feature-switch list and an agreement dropdown. On a first visit with no
 * record, BindModel fills the model from an empty request and the result is added. The stored
 * record is then reloaded into ms. On postback, BindModel lays the posted fields over that stored
 * record and saves it. It can also change the logged-in admin's password, and it clears the cached
 * site settings for this agent.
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

	public class Default : PageBase
{
	protected BLL.Setting bs = new BLL.Setting();

	protected Model.Setting ms = new Model.Setting();

	protected int AgentUserId = SysApplication.AgentUser();

	protected string AgreementString = "";

	protected string UIFunctionSwitch = "";

	protected HtmlForm Form1;

	/// <summary>
	/// Copies posted fields onto ms. It expects ms to already hold the stored record, so a blank
	/// SMTP password or a missing logo upload keeps the stored value.
	/// </summary>
	private void BindModel()
	{
		this.ms.AdminMail = CommonLib.GetRequest.GetString("AdminMail", CommonLib.Method.POST, "");
		this.ms.BackMoney = CommonLib.GetRequest.GetInt32("BackMoney", CommonLib.Method.POST, 0);
		this.ms.description = CommonLib.GetRequest.GetString("description", CommonLib.Method.POST, "");
		this.ms.FootContact = CommonLib.GetRequest.GetString("FootContact", CommonLib.Method.POST, "");
		this.ms.keywords = CommonLib.GetRequest.GetString("keywords", CommonLib.Method.POST, "");
		// bool.Parse accepts only "true" or "false" in any letter case; any other posted text
		// throws FormatException.
		this.ms.OpenMail = bool.Parse(CommonLib.GetRequest.GetString("OpenMail", CommonLib.Method.POST, "false"));
		this.ms.OpenPayOnline = bool.Parse(CommonLib.GetRequest.GetString("OpenPayOnline", CommonLib.Method.POST, "false"));
		this.ms.RegUserAgreement = CommonLib.GetRequest.GetInt32("RegUserAgreement", CommonLib.Method.POST, 0);
		this.ms.SiteName = CommonLib.GetRequest.GetString("SiteName", CommonLib.Method.POST, "");
		this.ms.SiteTitle = CommonLib.GetRequest.GetString("SiteTitle", CommonLib.Method.POST, "");
		this.ms.SiteTel = CommonLib.GetRequest.GetString("SiteTel", CommonLib.Method.POST, "");
		string inputData = CommonLib.GetRequest.GetString("SmtpPass", CommonLib.Method.POST, "");
		// A blank field keeps the current SmtpPass, while non-blank input is stored as the
		// EncryptDES output rather than plain text.
		this.ms.SmtpPass = ((!string.IsNullOrEmpty(inputData)) ? (CommonLib.Helper.EncryptDES(inputData)) : this.ms.SmtpPass);
		this.ms.SmtpSender = CommonLib.GetRequest.GetString("SmtpSender", CommonLib.Method.POST, "");
		this.ms.SmtpServer = CommonLib.GetRequest.GetString("SmtpServer", CommonLib.Method.POST, "");
		this.ms.SmtpUserName = CommonLib.GetRequest.GetString("SmtpUserName", CommonLib.Method.POST, "");
		this.ms.UseActivation = bool.Parse(CommonLib.GetRequest.GetString("UseActivation", CommonLib.Method.POST, "false"));
		this.ms.AgentUserId = this.AgentUserId;
		this.ms.vCurrency = CommonLib.GetRequest.GetInt32("vCurrency", CommonLib.Method.POST, 0);
		this.ms.RegUserAgreement = CommonLib.GetRequest.GetInt32("RegUserAgreement", CommonLib.Method.POST, 0);
		this.ms.MailTemplate = CommonLib.GetRequest.GetString("MailTemplate", CommonLib.Method.POST, "");
		this.ms.BindDomain = "";
		this.ms.FunctionSwitch = CommonLib.GetRequest.GetString("FunctionSwitch", CommonLib.Method.POST, "");
		// An empty switch list on postback shows an error message; on first-time creation it is
		// allowed.
		if (this.IsPostBack && string.IsNullOrEmpty(this.ms.FunctionSwitch))
		{
			Web.Lib.Fast.ShowMsg("错误", "整改配置错误！", "");
		}
		// On postback the shared cache gets the posted ids, so "1,3" becomes ["1","3"]; on
		// first-time creation it is set to null.
		Web.Lib.Cache.Cache_Base.FunctionSwitch = this.IsPostBack ? this.ms.FunctionSwitch.Split(','
			) : null;
		List<string> FileUrlList = Web.Lib.Fast.UploadFile("/uploadfiles/pic/Setting/"
			 + this.AgentUserId, "logo", "image", 300L);
		// The logo changes only when the first returned URL is non-empty; otherwise SiteLogo keeps
		// its earlier value.
		if (!string.IsNullOrEmpty(FileUrlList[0]))
		{
			this.ms.SiteLogo = FileUrlList[0];
		}
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// Multipart encoding is needed so the logo file input reaches UploadFile.
		this.Form.Enctype = "multipart/form-data";
		List<Model.Setting> msList = this.bs.GetModelList("agentuserid="
			 + this.AgentUserId);
		if (msList.Count == 0)
		{
			this.BindModel();
			this.bs.Add(this.ms);
		}
		// Reloading here gives ms the persisted record, including its key, before any postback
		// overlay and Update.
		this.ms = this.bs.GetModelList("agentuserid="
			 + this.AgentUserId)[0];
		if (this.IsPostBack)
		{
			this.BindModel();
			this.bs.Update(this.ms);
			string newPassword = CommonLib.GetRequest.GetString("NewPassword", CommonLib.Method.POST, ""
				);
			// The password changes only when NewPassword is filled. The account is the admin whose
			// id is in the Admin_UserId cookie, and cookie text that is not a number maps to id 0.
			if (!string.IsNullOrEmpty(newPassword))
			{
				BLL.Member memberBll = new BLL.Member();
				Model.Member model = memberBll.GetModel(CommonLib.ToObj.GetInt32(Web.Lib.CookiesHelper.GetCookiesValue
					(Web.Lib.CookiesType.Admin_UserId.ToString()), 0));
				if (model != null)
				{
					if (newPassword != CommonLib.GetRequest.GetString("ReNewPassword", CommonLib.Method.POST, ""
						))
					{
						Web.Lib.Fast.ShowMsg("", "新密码和确认密码 不相等", this.Request.Path);
					}
					// The password is stored as the md5 helper's output, not as plain text.
					model.PassWord = CommonLib.Helper.md5(newPassword, 32
						);
					memberBll.Update(model);
				}
			}
			// The cache key ends with the agent id, so only this agent's cached settings are
			// dropped.
			Web.Lib.Cache.Cache_Base.ClearActiveCache("Cache_SiteSetting" + this.AgentUserId);
			Web.Lib.Cache.Cache_Base.FunctionSwitch = null;
			Web.Lib.Fast.ShowMsg("操作成功", "保存成功!", this.Request.Path
				);
		}
		System.Type Enum_ClassType = typeof(CommonLib.Enums.ClassType);
		int[] myEnumValues = ((int[])System.Enum.GetValues(Enum_ClassType));
		foreach (string EnumName in System.Enum.GetNames(Enum_ClassType))
		{
			// The cast to int[] above means the enum is int-based, so GetHashCode returns the
			// member's numeric value. Members whose value is -1 are left out of the list.
			int enumValue = System.Enum.Parse(Enum_ClassType, EnumName).GetHashCode();
			if (enumValue != -1)
			{
				// A member gets the "checked" class when its number is among the stored
				// comma-separated ids. For example, with "2,5", the member with value 5 is
				// checked.
				UIFunctionSwitch += "<li class=\"col-xs-2 " + (System.Array.
					IndexOf<string>(this.ms.FunctionSwitch.Split(','), enumValue.ToString
					()) > -1 ? ("checked") : ("")) + "\" onclick=\"checkLi(this);\"> <I FunctionId="
					 + enumValue + " ></I> " + EnumName + "</li>";
			}
		}
		BLL.Agreement bll = new BLL.Agreement();
		List<Model.Agreement> all = bll.GetModelList("agentuserid="
			 + this.AgentUserId);
		for (int i = 0; i < all.Count; i++)
		{
			// An option is marked selected when its id equals the stored RegUserAgreement.
			this.AgreementString += "<option " + (all[i].id == this.ms.RegUserAgreement ? "selected"
				 : "") + " value=\"" + all[i].id + "\">" + HttpUtility.HtmlEncode(all[i].AgreeName) + "</option>";
		}
	}
}

}
