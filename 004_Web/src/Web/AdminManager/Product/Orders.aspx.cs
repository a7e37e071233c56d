/*
 * Serves the admin order page: Page_Load reads "action" from the query string and either adds a
 * domain order, opens a product's management, edits or deletes one order, or, by default, lists
 * orders of the type given by "classtype". Each list method builds a SQL WHERE string from the
 * search fields, counts matching rows in its own view, asks the pager helpers for one page, and
 * appends HTML rows to ShowList with matching header cells in TheadString. AgentUserId 1 sees
 * every order, while any other agent is limited to rows whose userid is in AgentIds. The
 * request-derived fields are set when the page object is created, so every method reads the same
 * values during one request.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Model;
using Newtonsoft.Json;

namespace Web.AdminManager.Product
{
	/// <summary>   
	///订单页面处理
	/// </summary>  

	public class Orders : PageBase
	{
		/// <summary>
		/// Agent account for this request; the value 1 is treated as the top-level account
		/// everywhere below: no userid restriction, extra action links in the lists, and the only
		/// account whose POST in Edit is applied.
		/// </summary>
		protected int AgentUserId = BLL.SysApplication.AgentUser();
		/// <summary>
		/// Recomputed on every read: takes the agent's child ids and passes them through SafeIds
		/// before they are pasted into the "userid in(...)" clauses.
		/// </summary>
		protected string AgentIds { get { return SafeIds(Web.Lib.Fast.GetUserChildIds(AgentUserId)); } }
		/// <summary>
		/// ShowList collects table rows and TheadString the header cells; the list methods append
		/// to or overwrite them.
		/// </summary>
		protected string ShowList = "", TheadString = "", ProductList = "";
		/// <summary>
		/// Rows per page, passed to both the pager index and the pager link helpers so the two
		/// agree.
		/// </summary>
		private int PageSize = 20; //每页数量   

		/// <summary>
		/// Order data access shared by Edit, Control, the delete check and the insert in
		/// AddDomainUser.
		/// </summary>
		BLL.Order bo = new BLL.Order();
		/// <summary>
		/// Order currently being edited or created; Edit and Control replace it with the loaded
		/// record.
		/// </summary>
		protected Model.Order mo = new Model.Order();

		/// <summary>
		/// Set from GET "id" (default 0) at the start of Page_Load, before any action method builds
		/// its "id=" condition.
		/// </summary>
		protected int Id;
		/// <summary>
		/// The action comes only from the query string, so a form post keeps the action of the URL
		/// it was posted to.
		/// </summary>
		protected string Action = CommonLib.GetRequest.GetString("action", CommonLib.Method.Get, "");


		//搜索相关
		protected int sClassType = CommonLib.GetRequest.GetInt32("classtype", CommonLib.Method.All, 0);//类型
		/// <summary>
		/// Search fields below read from GET or POST, so pager links (GET) and the search form
		/// (POST) both feed them.
		/// </summary>
		protected string SSN = CommonLib.Helper.SafeStr(CommonLib.GetRequest.GetString("ssn", CommonLib.Method.All, ""));//编号
		protected string susername = CommonLib.Helper.SafeStr(CommonLib.GetRequest.GetString("susername", CommonLib.Method.All, ""));//用户名
		protected string SEndTime = CommonLib.Helper.SafeStr(CommonLib.GetRequest.GetString("SEndTime", CommonLib.Method.All, "")); //截止日期
		/// <summary>
		/// Only the exact string "true" turns the filter on; the pager URL writes "true" or an
		/// empty value to match.
		/// </summary>
		protected bool SIsEndDate = CommonLib.GetRequest.GetString("SIsEndDate", CommonLib.Method.All, "") == "true";//截止日

		protected HtmlGenericControl UI_AddDomainUser;
		protected HtmlGenericControl UI_Edit;
		protected HtmlGenericControl UI_List;
		/// <summary>
		/// Receives the pager HTML built by each list method.
		/// </summary>
		protected HtmlTableCell Pager;

		/// <summary>
		/// Drops every character that is not a digit or a comma, e.g. "12, 34;" becomes "12,34"; a
		/// null list is returned as null.
		/// </summary>
		private static string SafeIds(string ids)
		{
			return ids == null ? null : Regex.Replace(ids, "[^0-9,]", "");
		}

		/// <summary>
		/// 订单修改
		/// </summary>
		protected void Edit()
		{
			// The edit panel is shown for every visitor, even though only AgentUserId 1 can apply
			// the changes below.
			UI_Edit.Visible = true;
			// The order is found by id, and for a non-top agent only if it belongs to one of that
			// agent's users.
			string sqlwhere = "id=" + Id;
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			mo = bo.GetModel(sqlwhere);
			// Changes are applied only on a POST by the top-level account; other requests just
			// load mo for display.
			if (AgentUserId == 1 && Request.HttpMethod.ToLower() == "post")
			{
				// Missing or unparsable form dates fall back to the values already stored on the
				// order.
				mo.BuyDate = CommonLib.GetRequest.GetDateTime("startdate", CommonLib.Method.Post, mo.BuyDate);
				// bool.Parse accepts only "true" or "false" (any case), so any other value in
				// "isdate" throws.
				mo.CanUpdate = bool.Parse(CommonLib.GetRequest.GetString("isdate", CommonLib.Method.Post, "false"));
				mo.EndDate = CommonLib.GetRequest.GetDateTime("enddate", CommonLib.Method.Post, mo.EndDate);
				string username = CommonLib.GetRequest.GetString("username", CommonLib.Method.Post, "");
				// The new owner is looked up by user name after the name is passed through
				// reSetStr.
				username = Web.Lib.Fast.reSetStr(username);
				BLL.Member bm = new BLL.Member();
				Model.Member im = bm.GetModel(" username='" + username + "'");
				if (im == null)
				{
					Web.Lib.Fast.ShowMsg("错误", "没有此代理商帐户", "");
				}

				// Moves the order to the found member, saves it, then shows a message that points
				// back to the list of the same class type.
				mo.UserId = im.id;
				bo.Update(mo);
				Web.Lib.Fast.ShowMsg("操作成功", "修改完成", Request.Path + "?classtype=" + sClassType);

			}

		}

		/// <summary>
		/// 管理页
		/// </summary>
		protected void Control()
		{
			// Same id and ownership scope as Edit, so an agent can only reach management for its
			// own users' orders.
			string sqlwhere = "id=" + Id;
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";

			mo = bo.GetModel(sqlwhere);

			// The stored integer type is turned into the enum through its string form; Enum.Parse
			// accepts a numeric string even if no member has that value.
			CommonLib.Enums.ClassType classtype = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), mo.ClassType.ToString());
			switch (classtype)
			{
				// Domain orders go through DomainHelper; every other type goes to
				// OrderControl.Helper.GoToManager.
				case CommonLib.Enums.ClassType.Domain:
					var msginfo1 = Web.API.Domain.DomainHelper.GoToManage(Id);
					// On failure BackInfo is shown as the error text.
					if (!msginfo1.ReturnState)
					{
						Web.Lib.Fast.ShowMsg("错误", msginfo1.BackInfo.ToString(), "");
					}
					// On success BackInfo is cast to a dictionary with "returnType" and
					// "returnString" keys; a missing key throws.
					var createWhois = (System.Collections.Generic.Dictionary<string, string>)msginfo1.BackInfo;
					// "url" means a redirect to returnString; any other type writes returnString
					// into the response as-is and ends it.
					if (createWhois["returnType"] == "url")
					{
						Response.Redirect(createWhois["returnString"], true);
					}
					else
					{
						Response.Write(createWhois["returnString"]);
						Response.End();
					}
					break;
				default:
					Web.OrderControl.Helper.GoToManager(Id);
					break;
			}
		}

		/// <summary>
		/// Builds the user-name label and text box for the search form, prefilled with susername;
		/// the eight listed types get it and any other type gets an empty string.
		/// </summary>
		protected string GetUserSelecter()
		{
			// Any exception here, such as an unexpected class type, yields an empty string instead
			// of breaking the page.
			try
			{
				CommonLib.Enums.ClassType classtype = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), sClassType.ToString());
				string reString = "";
				bool reState = true;
				switch (classtype)
				{
					case CommonLib.Enums.ClassType.IDC_VPS:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.IDC_TTS:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.IDC_Rent:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.Domain:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.MySQL:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.SQL:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.Host:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					case CommonLib.Enums.ClassType.Mail:
						reString = "<span id=\"l_username\" class=\"syi-font\">用户帐户:</span>";
						break;
					default:
						reState = false;
						break;
				}
				if (reState)
				{
					// The current search name is written into the input's value attribute so the
					// box keeps it after a search.
					return reString + " <input type=\"text\" class=\"bKuang006\" id=\"username\" value=\"" + susername + "\" name=\"username\">";
				}
				return "";
			}
			catch { return ""; }
		}

		/// <summary>
		/// 获取所有MySQL列表
		/// </summary>
		protected void GetMySQList()
		{
			// Lists MySQL orders; the other list methods below repeat this pattern with their own
			// view and columns.
			BLL.MySQLUser bll = new BLL.MySQLUser();
			#region 拼接查询条件
			// "1=1" lets every later filter be appended with a leading " and " whether or not
			// earlier ones were added.
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			// The date is normalized to yyyy-MM-dd (today if it cannot be parsed) and written back
			// to SEndTime, so the pager links carry the normalized form; the filter keeps rows
			// bought before today and started after that date.
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "' ";
			// Keeps only rows whose end date is today or earlier.
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			// The count and the page query use the same view and WHERE string, so page bounds
			// match the rows returned.
			int count = bll.GetRecordCount("v_AdminOrder_MySQL", sqlwhere);
			// The two returned indexes are passed on as the page bounds for GetListByPage, read
			// from the "page" request value.
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			// Pager links repeat every search field so moving between pages keeps the current
			// filters.
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			// Newest ids come first.
			DataSet ds = bll.GetListByPage("v_AdminOrder_MySQL", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>数据库所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				// The edit link carries "id,classtype" in its value; the top-level account also
				// gets a disOrder link with the same value.
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["DBName"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// Same flow as GetMySQList, reading the v_AdminOrder_SQL view.
		/// </summary>
		protected void GetSQList()
		{
			BLL.SQLUser bll = new BLL.SQLUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "' ";
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_SQL", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_SQL", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["DBName"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// Same flow over v_AdminOrder_VPS; the user-name filter is added before the date filter,
		/// which does not change the result of the AND chain.
		/// </summary>
		protected void GetVPSList()
		{
			BLL.IDC_VPSUser bll = new BLL.IDC_VPSUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "' ";
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_VPS", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_VPS", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				// VPS rows show the IP column, and the top-level account also gets a goManager
				// link carrying only the order id, besides the disOrder link.
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["IP"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='goManager' alt='管理产品' title='管理产品' value='" + item["id"] + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>进入管理</a> |   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}


		/// <summary>
		/// Same flow and row layout as GetVPSList over v_AdminOrder_TTS.
		/// </summary>
		protected void GetTTSList()
		{
			BLL.IDC_TTSUser bll = new BLL.IDC_TTSUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "' ";
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_TTS", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_TTS", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["IP"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='goManager' alt='管理产品' title='管理产品' value='" + item["id"] + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>进入管理</a> |   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// Same flow and row layout as GetVPSList over v_AdminOrder_Rent.
		/// </summary>
		protected void GetRentList()
		{
			BLL.IDC_RentUser bll = new BLL.IDC_RentUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "' ";
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_Rent", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_Rent", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["IP"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='goManager' alt='管理产品' title='管理产品' value='" + item["id"] + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>进入管理</a> |   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}


		/// <summary>
		/// Same flow over v_AdminOrder_Host; rows show HostName and only the edit and disOrder
		/// links.
		/// </summary>
		protected void GetHostList()
		{
			BLL.HostUser bll = new BLL.HostUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")";
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "'"; //会员名
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_Host", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_Host", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>所在主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["HostName"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}


		/// <summary>
		/// Same flow over v_AdminOrder_Mail; rows show the Domain column.
		/// </summary>
		protected void GetMailList()
		{
			BLL.MailUser bll = new BLL.MailUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")"; //属主代理商编号  
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "'"; //会员名
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}

			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_Mail", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_Mail", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>主机</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["Domain"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// Same flow over v_AdminOrder_Domain, with an extra state column in the header.
		/// </summary>
		protected void GetDomainList()
		{
			BLL.DomainUser bll = new BLL.DomainUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")"; //属主代理商编号  
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(susername))
				sqlwhere += " and username='" + susername + "'"; //会员名
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_Domain", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_Domain", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>域名</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th>域名状态</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				// The name cell joins Domain and DomainRoot, e.g. "a" and ".b.c" give "a.b.c",
				// matching how AddDomainUser splits a name.
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + item["Domain"] + "" + item["DomainRoot"] + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + Enum.Parse(typeof(CommonLib.Enums.OrderState), item["State"].ToString()) + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? (((int)item["State"]) == ((int)CommonLib.Enums.OrderState.Payed) ? "|   <a id='goManager' alt='域名管理' title='域名管理' value='" + item["id"] + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>进入管理</a>" : "") + "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// 加载店铺。
		/// </summary>
		protected void GetShopList()
		{
			// Same flow over v_AdminOrder_Shop, but no user-name filter is applied even though
			// susername is still written into the pager links.
			BLL.ShopUser bll = new BLL.ShopUser();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")"; //属主代理商编号  
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'";
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder_Shop", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder_Shop", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>购买日</th>
					<th>所在主机</th>
					<th>规格</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				// Shop rows show "-" for the host column, and the goManager link is given to every
				// agent, not only to the top-level account.
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>-</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
									|   <a id='goManager' alt='管理产品' title='管理产品' value='" + item["id"] + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>进入管理</a>
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// 获取所有订单列表
		/// </summary>
		protected void GetAllList()
		{
			// Fallback list over the combined v_AdminOrder view, with the same filters as the shop
			// list and no user-name filter.
			BLL.Order bll = new BLL.Order();
			#region 拼接查询条件
			string sqlwhere = "1=1";
			if (AgentUserId != 1)
				sqlwhere += " and userid in(" + AgentIds + ")"; //属主代理商编号  
			if (!string.IsNullOrEmpty(SSN))
				sqlwhere += " and sn='" + SSN + "'"; //编号
			if (!string.IsNullOrEmpty(SEndTime))
			{
				SEndTime = CommonLib.ToObj.GetDateTime(SEndTime, DateTime.Now).ToString("yyyy-MM-dd");
				sqlwhere += " and buydate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "' and startdate>'" + SEndTime + "'";
			}
			if (SIsEndDate)
				sqlwhere += " and enddate<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'"; ;
			#endregion
			int count = bll.GetRecordCount("v_AdminOrder", sqlwhere);
			int[] indexs = Web.Lib.Fast.GetPagerIndex(count, PageSize, "page");
			string nowUrl = "?classtype=" + sClassType + "&ssn=" + SSN + "&susername=" + susername + "&SEndTime=" + SEndTime + "&SIsEndDate=" + (SIsEndDate ? "true" : "");
			Pager.InnerHtml = Web.Lib.Fast.GetPagerString(nowUrl, count, PageSize, "page", "");
			DataSet ds = bll.GetListByPage("v_AdminOrder", sqlwhere, "id desc", indexs[0], indexs[1]);
			TheadString = @"<th style='width: 100px;'>ID</th>
					<th>属主</th>
					<th>购买日</th>
					<th>所在主机</th>
					<th>规格</th>
					<th>贵金额</th>
					<th>到期时间</th>
					<th style='width: 90px;'>操作</th>";
			foreach (DataRow item in ds.Tables[0].Rows)
			{
				string url = item["Url"].ToString();
				ShowList += @"<tr>
								<td>" + item["sn"] + @"</td>
								<td>" + item["UserName"] + @"</td>
								<td>" + item["OrderName"] + @"</td>
								<td>" + (string.IsNullOrEmpty(url) ? "" : "<a href='http://" + url + "' target='_blank'>" + url + "</a>") + @"</td>
								<td>" + item["Money"] + @"</td>
								<td>" + (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), item["ClassType"].ToString()) + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["StartDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td>" + CommonLib.ToObj.GetDateTime(item["EndDate"].ToString(), DateTime.Now).ToString("yyyy-MM-dd") + @"</td>
								<td><a id='openEdit' alt='订单编辑' title='订单编辑' value='" + item["id"] + "," + sClassType + @"' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>订单编辑</a> 
								 " + (AgentUserId == 1 ? "|   <a id='disOrder' alt='信息下放' title='信息下放' value='" + item["id"] + "," + sClassType + "' href='javascript:void();' style='width: auto;' class='highslide-active-anchor'>信息下放</a>" : "") + @"
							 </td></tr>";
			}
		}

		/// <summary>
		/// 添加域名
		/// </summary>
		protected void AddDomainUser()
		{
			// The add form is shown on every request; the record is created only on POST.
			UI_AddDomainUser.Visible = true;
			if (Request.HttpMethod.ToLower() == "post")
			{
				string domain = CommonLib.GetRequest.GetString("domain", CommonLib.Method.Post, "");
				// The whole name must match the domain pattern before it is split.
				if (!CommonLib.Helper.CheckRegex(domain, CommonLib.RegexString.RegEx_Domain))
				{
					Web.Lib.Fast.ShowMsg("错误", "域名格式有误", "");
				}
				// Everything after the first label, with its leading dots, becomes the root:
				// "a.b.c" gives root ".b.c", and the first label "a" becomes mnou.Domain further
				// down.
				string[] domainArray = domain.Split('.');
				string domainRoot = "";
				for (int i = 0; i < domainArray.Length; i++)
				{
					if (i > 0)
						domainRoot += "." + domainArray[i];
				}
				// The root must also match the root pattern; the message includes the root that
				// was rejected.
				if (!CommonLib.Helper.CheckRegex(domainRoot, CommonLib.RegexString.RegEx_DomainRoot))
				{
					Web.Lib.Fast.ShowMsg("错误", "域名格式有误" + domainRoot, "");
				}
				string username = CommonLib.GetRequest.GetString("username", CommonLib.Method.Post, "");
				username = CommonLib.Helper.SafeStr(username);
				// SafeStr runs before the emptiness check, so a name it reduces to nothing is
				// rejected too.
				if (string.IsNullOrEmpty(username))
				{
					Web.Lib.Fast.ShowMsg("错误", "代理商帐户格式有误", "");
				}

				BLL.Member bm = new BLL.Member();
				// The member must belong to the current agent (agentuserid equal to AgentUserId),
				// not just exist.
				Model.Member im = bm.GetModel(" username='" + username + "' and agentuserid=" + AgentUserId);
				if (im == null)
				{
					Web.Lib.Fast.ShowMsg("错误", "要转移的代理商用户不存在", "");
				}

				BLL.DomainUser bnou = new BLL.DomainUser();
				Model.DomainUser mnou = new Model.DomainUser();
				// Both the domain record's AddDate and the order's BuyDate come from the posted
				// "startdate", defaulting to now.
				mnou.AddDate = CommonLib.GetRequest.GetDateTime("startdate", CommonLib.Method.Post, DateTime.Now);
				mnou.APIType = CommonLib.GetRequest.GetInt32("APIType", CommonLib.Method.Post, 0);
				mnou.Domain = domainArray[0];
				// StrIsCH on the full name picks the Chinese or English label, and DomainType is
				// then derived from that label.
				if (CommonLib.Helper.StrIsCH(domain))
				{
					mnou.DomainENC = "中文域名";
				}
				else
				{
					mnou.DomainENC = "英文域名";
				}
				mnou.DomainRoot = domainRoot;
				mnou.DomainType = mnou.DomainENC == "英文域名" ? (int)CommonLib.Enums.DomainType.English : (int)CommonLib.Enums.DomainType.Chinese; ;
				// A manually added domain starts in the Running state.
				mnou.State = (int)CommonLib.Enums.OrderState.Running;

				BLL.DomainList bdl = new BLL.DomainList();
				// A DomainList entry with the same root and type must exist; its id becomes the
				// order's ProductId.
				Model.DomainList idl = bdl.GetModel(" DomainRoot ='" + domainRoot + "' and DomainType=" + mnou.DomainType + "");

				if (idl == null)
				{
					Web.Lib.Fast.ShowMsg("错误", "该域名配置不存在" + domainRoot, "");
				}

				// The domain record is inserted first because its new id becomes the order's
				// ControlId, which links the order to it.
				mnou.id = bnou.Add(mnou);

				// A fresh order replaces mo, owned by the found member and tagged with this agent
				// and the Domain class type.
				mo = new Model.Order();
				mo.AgentUserId = this.AgentUserId;
				mo.UserId = im.id;
				mo.BuyDate = CommonLib.GetRequest.GetDateTime("startdate", CommonLib.Method.Post, DateTime.Now);
				mo.CanUpdate = false;
				mo.ClassType = (int)CommonLib.Enums.ClassType.Domain;//域名
				mo.ControlId = mnou.id;
				mo.DiyPar = "";
				mo.EndDate = CommonLib.GetRequest.GetDateTime("enddate", CommonLib.Method.Post, DateTime.Now);
				mo.IsDate = true;
				// OrderName keeps the full posted name, while the domain record stores it split
				// into Domain and DomainRoot.
				mo.OrderName = domain;
				mo.PlaceId = 0;
				mo.ProductId = idl.id;
				mo.SN = CommonLib.GetRequest.GetString("sn", CommonLib.Method.Post, "");
				mo.id = bo.Add(mo);
				Web.Lib.Fast.ShowMsg("操作成功", "", Request.Path + "?classtype=10");
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Id must be read before dispatch since every action builds its condition from it.
			Id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
			switch (Action)
			{
				case "add":
					AddDomainUser();
					break;
				case "control":
					Control();
					break;
				case "edit":
					Edit();
					break;
				case "del":
					// Deletion is allowed only if the order is found within the same ownership
					// scope as Edit and Control.
					string delWhere = "id=" + Id;
					if (AgentUserId != 1)
						delWhere += " and userid in(" + AgentIds + ")";
					if (bo.GetModel(delWhere) == null)
					{
						Web.Lib.Fast.ShowMsg("错误", "没有此订单", "");
						// The break skips DelOrder when no visible order matches.
						break;
					}
					Web.OrderControl.Helper.DelOrder(Id);
					Web.Lib.Fast.ShowMsg("操作成功", "", Request.Path + "?classtype=" + sClassType);
					break;
				default:
					// Default action: show the list panel and pick the list method from classtype.
					UI_List.Visible = true;
					// A classtype with no matching case below, including a number with no named
					// member, falls through to GetAllList.
					CommonLib.Enums.ClassType classtype = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), sClassType.ToString());

					switch (classtype)
					{
						case CommonLib.Enums.ClassType.IDC_VPS:
							GetVPSList();
							break;
						case CommonLib.Enums.ClassType.IDC_TTS:
							GetTTSList();
							break;
						case CommonLib.Enums.ClassType.IDC_Rent:
							GetRentList();
							break;
						case CommonLib.Enums.ClassType.Host:
							GetHostList();
							break;
						case CommonLib.Enums.ClassType.Mail:
							GetMailList();
							break;
						case CommonLib.Enums.ClassType.Domain:
							GetDomainList();
							break;
						case CommonLib.Enums.ClassType.MySQL:
							GetMySQList();
							break;
						case CommonLib.Enums.ClassType.SQL:
							GetSQList();
							break;
						case CommonLib.Enums.ClassType.GameShop:
							GetShopList();
							break;
						default:
							GetAllList();
							break;

					}
					break;
			}
		}
	}
}
