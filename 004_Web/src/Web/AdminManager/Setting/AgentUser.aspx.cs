/*
 * Lets an agent manage the members tied to its agent id: it lists them with filters and paging,
 * adds one on postback, edits or deletes one, and sends the browser to a member's login on the
 * agent's own domain. The search fields and Action are read from the query string when the page
 * object is built, and Page_Load then dispatches on Action. BindModel copies posted form values
 * onto the shared mm member, so it must run after any lookup that loads mm. The user-grade options
 * are built after the dispatch, so on the edit path the member's current grade comes out selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml.XPath;
using Newtonsoft.Json;
using CommonLib;
using Model;
namespace Web.AdminManager.Setting
{
    public class AgentUser : PageBase
    {
        protected BLL.Member bm = new BLL.Member();
        protected Model.Member mm = new Model.Member();
        protected BLL.Setting bs = new BLL.Setting();
        protected Model.Setting ms = new Model.Setting();
        private int id;
        /// <summary>
        /// Agent id of the current session; it scopes the member lookups, the delete, the new
        /// member's owner and the list query.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected string sUserName = CommonLib.GetRequest.GetString("sUserName", Method.Get, "");
        protected string sMail = CommonLib.GetRequest.GetString("sMail", Method.Get, "");
        /// <summary>
        /// "N" is the marker for "no grade filter"; any other value filters the list by grade.
        /// </summary>
        protected string sUserGrade = CommonLib.GetRequest.GetString("sUserGrade", Method.Get, "N");
        protected string ShowList = "";
        protected string Action = CommonLib.GetRequest.GetString("Action", Method.Get, "");
        /// <summary>
        /// Current pager position, carried back in the list links so returning from edit keeps the
        /// same page.
        /// </summary>
        protected string page = CommonLib.GetRequest.GetString("page", Method.Get, "Index");
        protected string UserGroupString = "";
        /// <summary>
        /// UI_Edit 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;

        /// <summary>
        /// UI_List 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UI_List;

        /// <summary>
        /// Pager 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段。
        /// 若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlTableCell Pager;
        #region 公用方法

        /// <summary>
        /// 转义Sql字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil; null gives "".
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 绑定Model
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindModel()
        {
            // Boolean.Parse accepts only "True"/"False" in any case and throws on other text; a
            // missing field falls back to the default string.
            mm.Activation = Boolean.Parse(CommonLib.GetRequest.GetString("Activation", Method.Post, "True"));
            mm.Address = CommonLib.GetRequest.GetString("Address", Method.Post, "");
            // Keeps only the last comma-separated part of CTCode, e.g. "11,1101,110105" gives
            // "110105"; an empty field gives "".
            mm.CTCode = CommonLib.GetRequest.GetString("CTCode", Method.Post, "").Split(',')[CommonLib.GetRequest.GetString("CTCode", Method.Post, "").Split(',').GetUpperBound(0)];
            mm.AddTime = mm.AddTime.Equals(null) ? DateTime.Now : mm.AddTime;
            mm.Enabled = Boolean.Parse(CommonLib.GetRequest.GetString("Enabled", Method.Post, "True"));
            mm.Email = CommonLib.GetRequest.GetString("Email", Method.Post, "");
            mm.IsCompany = Boolean.Parse(CommonLib.GetRequest.GetString("IsCompany", Method.Post, "False"));
            mm.AgentUserId = AgentUserId;
            mm.Mobile = CommonLib.GetRequest.GetString("Mobile", Method.Post, "");
            mm.Name = CommonLib.GetRequest.GetString("Name", Method.Post, "");
            string pwd = CommonLib.GetRequest.GetString("PassWord", Method.Post, "");
            // An empty password field keeps the hash already on mm, which on edit is the loaded
            // member's; otherwise the new password is hashed with Helper.md5.
            mm.PassWord = string.IsNullOrEmpty(pwd) ? mm.PassWord : Helper.md5(pwd, 32);
            mm.QQ = CommonLib.GetRequest.GetString("QQ", Method.Post, "");
            // Keeps an existing registration IP and only fills it for a member that has none.
            mm.RegIp = string.IsNullOrEmpty(mm.RegIp) ? Lib.Fast.GetRealIP() : mm.RegIp;
            mm.Tel = CommonLib.GetRequest.GetString("Tel", Method.Post, "");
            mm.UserGrade = CommonLib.GetRequest.GetInt32("UserGrade", Method.Post, 0);
            mm.UserName = CommonLib.GetRequest.GetString("UserName", Method.Post, "");
            // Empty Action is the add path, so duplicate user names and e-mails are checked only
            // when adding, not on edit.
            if (string.IsNullOrEmpty(Action))
            {
                int cnt = 0;
                cnt = bm.GetRecordCount(" UserName='" + SqlText(mm.UserName) + "' ");
                if (cnt > 0)
                    Lib.Fast.ShowMsg("error", "该账号已存在。", "");

                cnt = bm.GetRecordCount(" Email='" + SqlText(mm.Email) + "' ");
                if (cnt > 0)
                    Lib.Fast.ShowMsg("error", "该邮箱已存在。", "");
            }
            mm.vCurrency = CommonLib.GetRequest.GetInt32("vCurrency", Method.Post, 0); //金额
            mm.Zip = CommonLib.GetRequest.GetString("Zip", Method.Post, "");
        }

        /// <summary>
        /// 登录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoginToUser()
        {
            // Relies on id having been read from mID in Page_Load; the AgentUserId condition stops
            // an agent from reaching another agent's member.
            mm = bm.GetModel("Id=" + id + " and AgentUserId=" + AgentUserId);
            if (mm == null)
            {
                Lib.Fast.ShowMsg("error", "该会员不存在。", "");
                return;
            }
            BLL.Setting s = new BLL.Setting();
            // The setting row is looked up by the member's agent id to find the domain the member
            // logs in on.
            Model.Setting set = s.GetModel("AgentUserId=" + mm.AgentUserId);
            string bindDomain = set == null ? "" : set.BindDomain;
            if (string.IsNullOrEmpty(bindDomain))
            {
                bindDomain = Request.Url.Authority;
            }
            else
            {
                // BindDomain holds pipe-separated domains; the first one is used, e.g.
                // "|a.com|b.com|" gives "a.com".
                bindDomain = bindDomain.Trim('|').Split('|')[0];
            }
            string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The login URL carries the member id, a yyyyMMddHHmmss timestamp and a URL-encoded
            // DES token of "go" + id + timestamp; the true argument ends this response.
            Response.Redirect("http://" + bindDomain + "/User/Login.aspx?act=go&uid=" + mm.id + "&tmp=" + datetime + "&ref=" + Server.UrlEncode(Helper.EncryptDES("go" + mm.id + datetime)), true);
        }

        #endregion

        /// <summary>
        /// 页面加载执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Filter query string reused by the pager and, via back, by the login, edit and delete
            // links.
            string UrlParams = "?sUserName=" + HttpUtility.UrlEncode(sUserName) + "&sMail=" + HttpUtility.UrlEncode(sMail) + "&sUserGrade=" + HttpUtility.UrlEncode(sUserGrade);
            // Drops the leading "?" so back can follow "&" in the row links and adds the current
            // page.
            string back = UrlParams.Substring(1) + "&page=" + HttpUtility.UrlEncode(page);
            id = CommonLib.GetRequest.GetInt32("mID", Method.Get, 0);
            string UserName = CommonLib.GetRequest.GetString("UserName", Method.Get, "");
            #region 单独执行的Action
            switch (Action)
            {
                case "login":
                    LoginToUser();
                    break;
                case "delete":
                    // Writes the result of Delete as plain text and ends the response, so nothing
                    // else on the page renders.
                    Response.Write(bm.Delete("Id=" + id + " AND AgentUserId="+AgentUserId+";").ToString());
                    Response.End();
                    break;
                case "edit":
                    mm = bm.GetModel("Id=" + id +" and AgentUserId="+AgentUserId);
                    if (mm == null)
                    {
                        // Falls back to a lookup by the UserName query value when mID finds
                        // nothing for this agent.
                        mm = bm.GetModel("UserName='" + SqlText(UserName) + "' AND AgentUserId=" + AgentUserId);
                    }
                    if (mm == null)
                    {
                        // An empty member lets the edit form render without null checks when
                        // neither lookup matches.
                        mm = new Model.Member();
                    }
                    if (mm.IsAgent)
                    {
                        // An agent member gets its own setting row keyed by its member id; one is
                        // created on demand, and Add's return value becomes the row id.
                        ms = bs.GetModel("AgentUserId=" + mm.id);
                        if (ms == null)
                        {
                            ms = new Model.Setting();
                            ms.AgentUserId = mm.id;
                            ms.id = bs.Add(ms);
                        }
                    }
    
                    // The post is bound onto the member loaded above, so fields the form leaves
                    // empty, such as the password, keep their stored values.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bm.Update(mm);
                        if (mm.IsAgent)
                        {
                            // Fetches the setting again after the update, creating it if needed,
                            // before saving the posted BindDomain.
                            ms = bs.GetModel("AgentUserId=" + mm.id);
                            if (ms == null)
                            {
                                ms = new Model.Setting();
                                ms.AgentUserId = mm.id;
                                ms.id = bs.Add(ms);
                            }
                            string bind = CommonLib.GetRequest.GetString("BindDomain", Method.Post, "");
                            ms.BindDomain = bind;
                            bs.Update(ms);
                        }
                        Lib.Fast.ShowMsg("successful", "编辑用户成功。", Request.Path + "?Action=list&" + back);
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                default:
                    #region 表单提交
                    // With no Action, a postback adds a new member; a plain request shows the
                    // list.
                    if (IsPostBack)
                    {
                        BindModel();
                        bm.Add(mm);
                        Lib.Fast.ShowMsg("successful", "添加会员成功，1秒后自动转到列表页,请稍等。", Request.Path);
                    }
                    #endregion
                    #region 列表初始化
                    else
                    {
                        UI_List.Visible = true;
                        #region 列表筛选附属Sql语句
                        // The list shows only enabled members of this agent.
                        string where = " AgentUserId=" + AgentUserId + " AND Enabled=1 ";
                        if (!string.IsNullOrEmpty(sUserName))
                        {
                            where = where + " AND UserName LIKE '" + SqlText(sUserName) + "%'";
                        }
                        if (!string.IsNullOrEmpty(sMail))
                        {
                            where = where + " AND Email LIKE '" + SqlText(sMail) + "%'";
                        }
                        // A non-numeric grade leaves TryParse's result at 0, so it filters on
                        // grade 0.
                        if (sUserGrade != "N")
                        {
                            int grade;
                            int.TryParse(sUserGrade, out grade);
                            where = where + " AND UserGrade=" + grade;
                        }
                        #endregion
                        #region 分页
                        int RecordCount = bm.GetRecordCount(where);
                        int PageSize = 20;
                        int CurrentPage = 0;
                        // GetPagerIndex returns the current page and the page size, in that order.
                        int[] pageIndex = Lib.Fast.GetPagerIndex(RecordCount, PageSize, "page");
                        CurrentPage = pageIndex[0];
                        PageSize = pageIndex[1];
                        // The pager HTML gets the same filter string so paging keeps the search.
                        Pager.InnerHtml = Lib.Fast.GetPagerString("AgentUser.aspx" + UrlParams, RecordCount, 20, "page", "pager");
                        #endregion
                        #region 开始读取列表
                        // Rows are fetched ordered by Id for the page computed above.
                        List<Model.Member> ml = bm.GetModelListByPage(where, "Id", CurrentPage, PageSize);
                        #region 循环列表
                        for (int i = 0; i < ml.Count; i++)
                        {
                            ShowList += "<tr>";
                            ShowList = ShowList + "<td>" + HttpUtility.HtmlEncode(ml[i].UserName) + "</td>";
                            // Member values are HTML-encoded before going into the row markup; an
                            // empty QQ field leaves the cell blank.
                            ShowList = ShowList + "<td>" + (string.IsNullOrEmpty(ml[i].QQ) ? "" : ("<A target=_blank href=\"tencent://message/?Uin=" + HttpUtility.HtmlEncode(ml[i].QQ) + "&Menu=yes\">" + HttpUtility.HtmlEncode(ml[i].QQ) + "</A>")) + "</td>";
                            ShowList = ShowList + "<td>" + Math.Round(ml[i].UserMoney, 2) + "</td>";
                            // Grade 0 shows as the default member label; other grades are looked
                            // up by class id.
                            ShowList = ShowList + "<td>" + (ml[i].UserGrade == 0 ? "默认会员" : Lib.ClassHelper.GetClassName(ml[i].UserGrade)) + "</td>";
                            ShowList = ShowList + "<td>" + (ml[i].IsAgent ? "是代理商" : "不是代理商") + "</td>";
                            // Each action link carries back so the edit page can return to the
                            // same filtered page.
                            ShowList = ShowList + "<td><a id=\"login_" + ml[i].id + "\" href=\"?action=login&mID=" + ml[i].id + "&" + back + "\" target=\"iframe_right\" onclick=\"loginAc(this)\">登录</a>    <a href=\"?action=edit&mID=" + ml[i].id + "&" + back + "\">编辑</a>  <a href=\"?action=delete&mID=" + ml[i].id + "&" + back + "\">删除</a></td>";
                            ShowList = ShowList + "</tr>";
                        }
                        #endregion
                        #endregion
                    }
                    #endregion
                    break;
            }
            #endregion
            // Loads the grade classes whose ParentId is the UserGrade enum value; an enum's
            // GetHashCode returns its underlying integer.
            List<Model.AllClass> allClass = new BLL.AllClass().GetModelList("ParentId=" + CommonLib.Enums.ClassType.UserGrade.GetHashCode());
            for (int i = 0; i < allClass.Count; i++)
            {
                // An option is marked Selected when its id equals mm.UserGrade, which on the list
                // path is the empty member's default.
                UserGroupString += "<option " + ((mm.UserGrade == allClass[i].id) ? "Selected" : "") + " value=" + allClass[i].id + ">" + allClass[i].ClassName + "</option>";

            }
        }
    }
}
