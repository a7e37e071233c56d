/*
 * Handles every action on the sub-site page for the logged-in host user: creating and deleting
 * sub-sites, adding and removing extra domains on a sub-site, listing those domains, and
 * cancelling queued requests. Page_Load resolves the user's host record from the login cookie,
 * loads that user's live sub-sites, and dispatches on the "action" query value to one handler.
 * Each handler takes the host record and checks that the target row belongs to it. When the user's
 * server has DomainBindCheckBeian set, create and add-domain requests become HostDomainBindVerify
 * queue rows rather than immediate PublicClass calls. After any handler, the queued sub-site
 * requests and the host record are put into the template and rendered.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using CommonLib;
using Web.Lib;

namespace Web.manage.host
{
    public class vPath : Web.Lib.PageBase
    {
        /// <summary>
        /// Host user rows, queried by login name to find the current account.
        /// </summary>
        protected BLL.HostUser BHU;
        /// <summary>
        /// Sub-site rows; the field is shared by Page_Load, DelVpath and DelPathVerify.
        /// </summary>
        protected BLL.VPath bvp;
        /// <summary>
        /// Queue rows for requests held for review; PlaceId is the host user id for sub-site
        /// requests and the sub-site id for domain requests.
        /// </summary>
        protected BLL.HostDomainBindVerify bhdbv;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        public vPath()
        {
            BHU = new BLL.HostUser();
            bvp = new BLL.VPath();
            bhdbv = new BLL.HostDomainBindVerify();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string Action = CommonLib.GetRequest.GetString("action", Method.GET, "");
            // The second argument is the lower-cased request path with this page replaced by
            // default.aspx, e.g. /manage/host/vpath.aspx becomes /manage/host/default.aspx.
            string UserName = Fast.GetLoginUser(CookiesType.Control_FtpUser.ToString(), Request.Path.ToLower().Replace("vpath.aspx", "default.aspx"));
            // The login name is placed inside a quoted SQL literal, so single quotes are doubled
            // first (a'b becomes a''b); a null name becomes an empty string and matches no row.
            DataRowCollection HostUser = BHU.GetList("*", -1, "FtpUser='" + (UserName ?? "").Replace("'", "''") + "'", "").Tables[0].Rows;

            if (HostUser.Count <= 0)
            {
                Fast.ShowHttpError(404);
            }

            // The live sub-sites of this user, used by the default view and by AddVpath's limit
            // check.
            DataRowCollection VPathList = bvp.GetList("HostUserId=" + HostUser[0]["id"]).Tables[0].Rows;

            switch (Action)
            {
                case "delbind":
                    DelBind(HostUser);
                    break;
                case "addbind":
                    AddBind(HostUser);
                    break;
                case "getbindlist":
                    GetBindList(HostUser);
                    break;
                case "delvpath":
                    DelVpath(HostUser);
                    break;
                case "addvpath":
                    AddVpath(HostUser, VPathList);
                    break;
                case "delverify":
                    DelVerify(HostUser);
                    break;
                case "delpathverify":
                    DelPathVerify(HostUser);
                    break;
                // The sub-site list goes into the template only for the default view, so action
                // requests render without it.
                default:
                    th.Put("VPathList", VPathList);
                    break;
            }

            // Always runs after the handler, giving the template the user's pending new-sub-site
            // requests so they can be shown and cancelled through delverify.
            th.Put("VerifyList", bhdbv.GetList("PlaceId=" + HostUser[0]["id"] + " AND BindType=" + ((int)HostBindType.新建子站).GetHashCode()).Tables[0].Rows);
            th.Put("HostUser", HostUser[0]);
            th.Display("runtime/vpath.html");
        }

		/// <summary>
		/// 添加子站
		/// </summary>
		protected string AddVPath(DataRowCollection HostUser,DataRowCollection VPathList)
        {
            // Queued requests count against the limit too: with vPath 5, three live
            // sub-sites and two queued requests give 3 + 2 >= 5, so the request is refused.
            int SiteCount = bhdbv.GetRecordCount("PlaceId=" + HostUser[0]["id"] + " AND BindType=" + ((int)HostBindType.新建子站).GetHashCode());

            if (VPathList.Count + SiteCount >= (int)HostUser[0]["vPath"])
            {
                Fast.ShowMsg("操作提示", ((int)WebErr.子站个数超出数量限制).ToString(), "");
            }

            string BindDomain = CommonLib.GetRequest.GetString("txtBindDomain", Method.POST, "");
            string BindPath = CommonLib.GetRequest.GetString("txtBindPath", Method.POST, "");

            if (!Helper.CheckRegex(BindDomain, RegexString.RegEx_Domain))
            {
                Fast.ShowMsg("操作提示", ((int)WebErr.域名格式不正确).ToString(), "");
            }

            if (!Helper.CheckRegex(BindPath, RegexString.RegEx_UrlPath))
            {
                Fast.ShowMsg("操作提示", ((int)WebErr.目录格式不正确).ToString(), "");
            }

            BLL.Servers bll = new BLL.Servers();
            Model.Servers sModel = bll.GetModel((int)HostUser[0]["ServerId"]);

            if (sModel.DomainBindCheckBeian)
            {
                // One queue row per domain, owner and request type; an existing match returns at
                // once without adding another.
                Model.HostDomainBindVerify hdbv = bhdbv.GetModel("BindDomain='" + (BindDomain ?? "").Replace("'", "''") + "' AND PlaceId=" + HostUser[0]["id"] + " AND BindType=" + ((int)HostBindType.新建子站).GetHashCode());

                if (hdbv != null)
                {
                    return "绑定列队已存在！";
                }
                else
                {
                    hdbv = new Model.HostDomainBindVerify();
                }

                hdbv.BindDomain = BindDomain;
                hdbv.BindType = ((int)HostBindType.新建子站).GetHashCode();
                hdbv.PlaceId = (int)HostUser[0]["id"];
                hdbv.BindPath = BindPath;
                hdbv.AddTime = System.DateTime.Now;
                bhdbv.Add(hdbv);

                return "您所绑定域名未经过备案，需要进行审核操作，预计需要10分钟等待时间！";
            }

            // Without the review requirement the sub-site is created immediately through the
            // shared API helper.
            ReturnModel ApiInfo = PublicClass.CreateVPath(HostUser, BindDomain, BindPath);
            if (ApiInfo.ReturnState)
            {
                return "success:建站成功！";
            }

            return "fail:" + ApiInfo.BackInfo;
		}
		
		protected void DelVpath(DataRowCollection HostUser)
		{
            int VPath = CommonLib.GetRequest.GetInt32("You_Id", Method.GET, 0);
            // The owner is part of the query, so another user's sub-site id finds no row.
            Model.VPath ModelVPath = bvp.GetModel("HostUserId=" + HostUser[0]["id"] + " AND id=" + VPath);

            if (ModelVPath == null)
            {
                Fast.ShowMsg("操作提示", ((int)WebErr.参数错误).ToString(), "");
            }

            if (ModelVPath.HostUserId != (int)HostUser[0]["id"])
            {
                Fast.ShowMsg("操作提示", ((int)WebErr.参数错误).ToString(), "");
            }

            //加载计划任务
            StringBuilder TaskBody = new StringBuilder();
            // The task body is only the sub-site's PathName; the delete task is queued for the
            // user's server before the row is deleted here.
            TaskBody.Append(ModelVPath.PathName);
            //添加任务
            Fast.SendMsg(Enums.ActionClass.Delete, Enums.ActionHost.虚拟目录, TaskBody.ToString(), (int)HostUser[0]["ServerId"]);

            bvp.Delete(VPath);

            Fast.ShowMsg("操作提示", "操作成功！", Request.Path.Replace("?", ""));
        }

		protected void GetBindList(DataRowCollection HostUser)
		{
			//获取子站信息
			int VPath = CommonLib.GetRequest.GetInt32("You_Id", Method.GET, 0);
			BLL.VPath bll = new BLL.VPath();
			// Both the id and the owner are in the filter, so the lookup fails for sub-sites of
			// other users.
			Model.VPath ModelVPath = bll.GetModel("id=" + VPath + " AND HostUserId=" + HostUser[0]["id"]);

			if (ModelVPath == null)
			{
				Fast.ShowHttpError(404);
			}
            // Pending domain requests are keyed by the sub-site id, unlike new-sub-site requests,
            // which use the host user id.
            DataRowCollection HostDominBindVerify = bhdbv.GetList("PlaceId=" + VPath + " AND BindType=" + ((int)HostBindType.子站域名).GetHashCode()).Tables[0].Rows;

			string BindDomain = "";

            foreach (DataRow DRHDBV in HostDominBindVerify)
			{
                // Each pending entry becomes "domain#yyyy-MM-dd HH:mm:ss#queueId" followed by a
                // comma; the trailing comma is trimmed below.
                BindDomain += DRHDBV["BindDomain"] + "#" + ((DateTime)DRHDBV["AddTime"]).ToString("yyyy-MM-dd HH:mm:ss") + "#" + DRHDBV["id"] + ",";
			}

			if (!string.IsNullOrEmpty(BindDomain))
			{
				BindDomain = BindDomain.Trim(',');
			}

			// The stored domains are a comma-separated list; stray leading or trailing commas are
			// removed before output.
			ModelVPath.BindDomain = ModelVPath.BindDomain.Trim(',');
            Fast.ShowMsg(ModelVPath.BindDomain + (!string.IsNullOrEmpty(ModelVPath.BindDomain) && !string.IsNullOrEmpty(BindDomain) ? "," : "") + BindDomain);
		}

        #region 子站接口

        protected void AddVpath(DataRowCollection HostUser,DataRowCollection VPathList)
        {
            // Only a POST creates a sub-site; a GET with this action does nothing here.
            if (Request.HttpMethod.ToLower() == "post")
            {
                // The reply is split on ':', so "fail:IP绑定错误！" yields "fail" and the reason; any
                // reply without the fail prefix, including the queued replies, takes the success
                // branch.
                string[] ReturnInfo = AddVPath(HostUser,VPathList).Split(':');

                if (ReturnInfo[0] == "fail")
                {
                    string Paramenter = ReturnInfo[1];

                    // Two known API reasons are replaced with friendlier text; any other reason is
                    // shown unchanged.
                    switch (ReturnInfo[1])
                    {
                        case "IP绑定错误！":
                            Paramenter = "您的网站未指向服务器IP，请尝试DNS解析！";
                            break;
                        case "虚拟主机创建失败，您已经使用了当前授权许可的最大数量！":
                            Paramenter = "服务器最大子站数量上限，请更换其它服务器！";
                            break;
                        default:
                            break;
                    }

                    Fast.ShowMsg("操作提示", "操作失败！错误原因：" + Paramenter, Request.Path.Replace("?", ""));
                }
                else
                {
                    Fast.ShowMsg("操作提示", "操作成功！", Request.Path.Replace("?", ""));
                }
            }
        }

		protected void AddBind(DataRowCollection HostUser)
		{
			//获取虚拟主机
			int VPath = CommonLib.GetRequest.GetInt32("You_Id", Method.GET, 0);
			BLL.VPath bll = new BLL.VPath();
			Model.VPath ModelVPath = bll.GetModel("id=" + VPath + " AND HostUserId=" + HostUser[0]["id"]);

			if (ModelVPath == null)
			{
				Fast.ShowHttpError(404);
			}

			//获取绑定域名
			string BindDomain = CommonLib.GetRequest.GetString("BindDomain", Method.GET, "");
			if (!Helper.CheckRegex(BindDomain, RegexString.RegEx_Domain))
			{
				Fast.ShowMsg(((int)Lib.WebErr.域名格式不正确).ToString());
			}

            BLL.Servers bll1 = new BLL.Servers();
            Model.Servers ServerModel = bll1.GetModel((int)HostUser[0]["ServerId"]);

            if (ServerModel.DomainBindCheckBeian)
            {
                // Domain requests are looked up by domain, sub-site id and type, so the same
                // domain can be queued once for each sub-site.
                Model.HostDomainBindVerify hdbv = bhdbv.GetModel("BindDomain='" + (BindDomain ?? "").Replace("'", "''") + "' AND PlaceId=" + VPath + " AND BindType=" + ((int)HostBindType.子站域名).GetHashCode());

                if (hdbv != null)
                {
                    Fast.ShowMsg("操作提示", "列队存在！", "");
                }
                else
                {
                    hdbv = new Model.HostDomainBindVerify();
                }

                hdbv.BindDomain = BindDomain;
                hdbv.BindType = ((int)HostBindType.子站域名).GetHashCode();
                hdbv.PlaceId = VPath;
                hdbv.BindPath = "";
                hdbv.AddTime = System.DateTime.Now;
                bhdbv.Add(hdbv);

                Fast.ShowMsg("操作提示", "您所绑定域名未经备案，需要进行审核操作，预计需要10分钟等待时间！", Request.Path.Replace("?", ""));
                return;
            }

            // The new domain is appended to the stored list, e.g. "a.com" plus "b.com" gives
            // "a.com,b.com", and the whole list is sent to the API.
            string NewBindDomain = (ModelVPath.BindDomain + "," + BindDomain).Trim(',');
            ReturnModel ApiInfo = PublicClass.BindVpathDomain(HostUser, NewBindDomain, ModelVPath);

            if (ApiInfo.ReturnState)
            {
                Fast.ShowMsg("操作提示");
                return;
            }

            // A BackInfo of "1" gets its own message before the raw BackInfo is shown.
            if (ApiInfo.BackInfo.ToString() == "1")
            {
                Fast.ShowMsg("您模块内已经有该域名@！");
            }

            Fast.ShowMsg(ApiInfo.BackInfo.ToString());
		}

		protected void DelBind(DataRowCollection HostUser)
		{
			//获取虚拟主机
			int VPath = CommonLib.GetRequest.GetInt32("PathId", Method.GET, 0);
			BLL.VPath bll = new BLL.VPath();
			Model.VPath ModelVPath = bll.GetModel("id=" + VPath + " AND HostUserId=" + HostUser[0]["id"]);

			if (ModelVPath == null)
			{
				Fast.ShowHttpError(404);
			}

			//获取绑定域名
			string BindDomain = CommonLib.GetRequest.GetString("BindDomain", Method.GET, "");
			// The domain equal to the sub-site's PathName, compared without case, cannot be
			// removed.
			if (BindDomain.ToLower() == ModelVPath.PathName.ToLower())
			{
				Fast.ShowMsg("操作提示", "子站根目录域名无法取消绑定！", "");
			}

			string[] BindDomains = ModelVPath.BindDomain.Split(',');
			string NewBindDomain = "";
			// Rebuilds the list without every entry matching the domain case-insensitively:
			// removing "b.com" from "a.com,B.com,c.com" gives "a.com,c.com".
			foreach (string Item in BindDomains)
			{
				if (Item.ToLower() != BindDomain.ToLower())
				{
					NewBindDomain += Item + ",";
				}
			}
			NewBindDomain = NewBindDomain.Trim(',');

            // The shortened list is sent in full, replacing the sub-site's bindings.
            ReturnModel ApiInfo = PublicClass.BindVpathDomain(HostUser, NewBindDomain, ModelVPath);
            if (!ApiInfo.ReturnState)
            {
                Fast.ShowMsg("操作提示", "操作失败！错误原因：" + ApiInfo.BackInfo.ToString(), Request.Path.Replace("?", ""));
                return;
            }
            Fast.ShowMsg("操作提示", "操作成功！", Request.Path.Replace("?", ""));
		}

		protected void DelVerify(DataRowCollection HostUser)
		{
			int VerifyId = CommonLib.GetRequest.GetInt32("You_Id", Method.GET, 0);

            Model.HostDomainBindVerify HDBV = bhdbv.GetModel(VerifyId);

			if (HDBV == null)
			{
				Fast.ShowHttpError(404);
			}

            // Only queue rows for new sub-sites owned by this user can be cancelled here; any
            // other id gets the same 404 as a missing one.
            if (HDBV.PlaceId != (int)HostUser[0]["id"] || HDBV.BindType != ((int)HostBindType.新建子站).GetHashCode())
			{
				Fast.ShowHttpError(404);
			}

			bhdbv.Delete(VerifyId);

            Fast.ShowMsg("操作提示", "操作成功！", Request.Path.Replace("?", ""));
		}

		private void DelPathVerify(DataRowCollection HostUser)
		{
			int PlaceId = CommonLib.GetRequest.GetInt32("You_Id", Method.GET, 0);

            Model.HostDomainBindVerify HDBV = bhdbv.GetModel(PlaceId);

			if (HDBV == null)
			{
				Fast.ShowHttpError(404);
			}

            // A domain request's PlaceId is a sub-site id, so ownership is checked through that
            // sub-site's HostUserId.
            Model.VPath VPath = bvp.GetModel(HDBV.PlaceId);

			if (VPath == null)
			{
				Fast.ShowHttpError(404);
			}

			// The entry must also be a domain request; new-sub-site requests are cancelled through
			// DelVerify.
			if (VPath.HostUserId != (int)HostUser[0]["id"] || HDBV.BindType != ((int)HostBindType.子站域名).GetHashCode())
			{
				Fast.ShowHttpError(404);
			}

			bhdbv.Delete(PlaceId);

            Fast.ShowMsg("操作提示", "操作成功！", Request.Path.Replace("?", ""));
		}
        #endregion 
    }
}
