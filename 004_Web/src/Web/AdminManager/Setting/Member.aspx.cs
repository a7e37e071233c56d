/*
 * Serves an admin page that lists, adds, edits and deletes the member accounts belonging to the
 * current agent, and can sign in as one of them. Page_Load picks a branch from the Action query
 * parameter; add and edit posts fill the shared member model through BindModel before saving, and
 * agent members also get a settings row. The list branch builds filtered, paged table rows as an
 * HTML string in ShowList. The shared mm field also drives the member-level dropdown that is built
 * after every branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CommonLib;
using CommonLib.Enums;
using Web.Lib;

namespace Web.AdminManager.Setting
{
    public partial class Member : PageBase
    {
        /// <summary>
        /// Every lookup, delete and list query is limited to this agent id, so one agent cannot
        /// reach another agent's members through this page.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected string ShowList = "";
        /// <summary>
        /// Chooses the branch in Page_Load and is compared without regard to case, so "Delete" from
        /// the list links matches the "delete" case.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");
        protected string UserGroupString = "";

        protected BLL.Member bm = new BLL.Member();
        /// <summary>
        /// Shared by BindModel, LoginToUser, the edit branch and the dropdown loop; edit loads it
        /// first so BindModel overwrites a stored record rather than a blank one.
        /// </summary>
        protected Model.Member mm = new Model.Member();

        protected BLL.Setting bs = new BLL.Setting();
        protected Model.Setting ms = new Model.Setting();
        private int id;

        protected string sUserName = GetRequest.GetString("sUserName", Method.Get, "");
        protected string sMail = GetRequest.GetString("sMail", Method.Get, "");
        /// <summary>
        /// "-1" is the sentinel for no grade filter in the list query.
        /// </summary>
        protected string sUserGrade = GetRequest.GetString("sUserGrade", Method.Get, "-1");
        /// <summary>
        /// Read from txtSkip but passed on in links as "page", so edit and save can return to the
        /// same list page.
        /// </summary>
        protected string page = GetRequest.GetString("txtSkip", Method.Get, "1");

        private static string SqlEscape(string value)
        {
            // Doubles single quotes so the value stays inside a quoted SQL literal; for example
            // O'Neil becomes O''Neil, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void BindModel()
        {
            mm.Activation = bool.Parse(GetRequest.GetString("Activation", Method.Post, "true"));
            mm.Address = GetRequest.GetString("Address", Method.Post, "");
            string strCTCode = GetRequest.GetString("CTCode", Method.Post, "");
            // Keeps only the last comma-separated segment; "11,1101,110105" gives "110105", and an
            // empty post gives "".
            mm.CTCode = strCTCode.Split(',')[strCTCode.Split(',').GetUpperBound(0)];
            mm.AddTime = mm.AddTime.Equals(null) ? DateTime.Now : mm.AddTime;
            mm.Enabled = bool.Parse(GetRequest.GetString("Enabled", Method.Post, "true"));
            mm.Email = GetRequest.GetString("Email", Method.Post, "");
            mm.IsAgent = bool.Parse(GetRequest.GetString("IsAgent", Method.Post, "true"));
            mm.IsCompany = bool.Parse(GetRequest.GetString("IsCompany", Method.Post, "true"));
            mm.AgentUserId = AgentUserId;
            mm.Mobile = GetRequest.GetString("Mobile", Method.Post, "");
            mm.Name = GetRequest.GetString("Name", Method.Post, "");
            string strPwd = GetRequest.GetString("PassWord", Method.Post, "");
            // A blank password field keeps the stored hash, so an edit that leaves it empty does
            // not reset the password.
            mm.PassWord = String.IsNullOrEmpty(strPwd) ? mm.PassWord : Helper.md5(strPwd, 32);
            mm.QQ = GetRequest.GetString("QQ", Method.Post, "");
            // RegIp is set only when the model has none, so editing keeps the original
            // registration address.
            mm.RegIp = String.IsNullOrEmpty(mm.RegIp) ? Fast.GetRealIP() : mm.RegIp;
            mm.Tel = GetRequest.GetString("Tel", Method.Post, "");
            mm.UserGrade = GetRequest.GetInt32("UserGrade", Method.Post, 0);
            mm.UserName = GetRequest.GetString("UserName", Method.Post, "");

            // The duplicate user name and email checks run only when adding, because an edited
            // record would match its own row.
            if (string.Equals(Action, "add", StringComparison.OrdinalIgnoreCase))
            {
                int intResult = bm.GetRecordCount(" UserName='" + SqlEscape(mm.UserName) + "'");
                if (intResult > 0)
                {
                    Fast.ShowMsg("操作失败！", "同级分销商及合作商账户已存在，不能重复启用！", "");
                }
                intResult = bm.GetRecordCount(" Email='" + SqlEscape(mm.Email) + "'");
                if (intResult > 0)
                {
                    Fast.ShowMsg("操作失败！", "邮箱账户已被其他用户使用，不能重复使用！", "");
                }
            }

            mm.Zip = GetRequest.GetString("Zip", Method.Post, "");
            // Existing records (id above zero) keep their creation time, and new ones are stamped
            // with the current time.
            mm.AddTime = mm.id > 0 ? mm.AddTime : DateTime.Now;
        }

        protected void LoginToUser()
        {
            // The AgentUserId condition stops an id from another agent from loading.
            mm = bm.GetModel("id=" + id + " and AgentUserId=" + AgentUserId);
            if (mm == null)
            {
                mm = new Model.Member();
                Fast.ShowMsg("操作失败！", "账户不存在！", "");
                return;
            }
            BLL.Setting bll = new BLL.Setting();
            Model.Setting sm = bll.GetModel("AgentUserId=" + mm.AgentUserId);
            string domain = sm == null ? "" : sm.BindDomain;
            if (String.IsNullOrEmpty(domain))
            {
                domain = Request.Url.Authority;
            }
            else
            {
                // BindDomain can hold several pipe-separated domains, and the first one is used;
                // "|a.com|b.com|" gives "a.com".
                domain = domain.Trim('|').Split('|')[0];
            }
            string time = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The timestamp appears both in plain form and inside the encrypted token, so the
            // login page receives both values. The true argument ends the current response after
            // the redirect.
            Response.Redirect("http://" + domain + "/User/Login.aspx?act=go&uid=" + mm.id + "&tmp=" + time + "&ref=" + Server.UrlEncode(Helper.EncryptDES("go" + mm.id + time)), true);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Carries the list filters into every generated link, and strWhere2 adds the page
            // number so the view can be restored later.
            string strWhere = "sUserName=" + HttpUtility.UrlEncode(sUserName) + "&sMail=" + HttpUtility.UrlEncode(sMail) + "&sUserGrade=" + HttpUtility.UrlEncode(sUserGrade);
            string strWhere2 = strWhere + "&page=" + HttpUtility.UrlEncode(page);
            id = GetRequest.GetInt32("Id", Method.Get, 0);
            // Kept as a raw string so the edit branch can fall back to treating Id as a user name
            // when it does not match a numeric id.
            string strId = GetRequest.GetString("Id", Method.Get, "");//用于关联链接
            switch (Action.ToLowerInvariant())
            {
                case "logintouser":
                    LoginToUser();
                    break;
                case "delete":
                    // Writes the result of Delete as the whole response and ends it, so nothing
                    // after this runs for delete requests.
                    Response.Write(bm.Delete("id=" + id + " and agentUserId='" + AgentUserId + "'"));
                    Response.End();
                    break;
                case "edit":
                    mm = bm.GetModel("id=" + id + " and AgentUserId=" + AgentUserId);
                    if (mm == null)
                    {
                        // Fallback for links that pass a user name in Id; a non-numeric Id parses
                        // to 0 above and misses the first lookup.
                        mm = bm.GetModel("userName='" + SqlEscape(strId) + "' and AgentUserId=" + AgentUserId);
                    }
                    if (mm == null)
                    {
                        mm = new Model.Member();
                    }
                    // Makes sure an agent member has its own settings row before the form is
                    // shown. A new row copies FootContact from the first settings record that has
                    // one.
                    if (mm.IsAgent)
                    {
                        ms = bs.GetModel("FootContact IS NOT NULL");
                        string strFootContact = ms == null ? new Model.Setting().FootContact : ms.FootContact;

                        ms = bs.GetModel("AgentUserId=" + mm.id);
                        if (ms == null)
                        {
                            ms = new Model.Setting();
                            ms.AgentUserId = mm.id;
                            ms.FootContact = strFootContact;
                            ms.id = bs.Add(ms);
                        }
                    }

                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bm.Update(mm);

                        if (mm.IsAgent)
                        {
                            // Looked up again because the member may have become an agent only in
                            // this post; the posted BindDomain is then saved to that row.
                            ms = bs.GetModel("AgentUserId=" + mm.id);
                            if (ms == null)
                            {
                                ms = new Model.Setting();
                                ms.AgentUserId = mm.id;
                                ms.id = bs.Add(ms);
                            }
                            string strBindDomain = GetRequest.GetString("BindDomain", Method.Post, "");
                            ms.BindDomain = strBindDomain;
                            bs.Update(ms);
                        }
                        Fast.ShowMsg("1", "修改成功", Request.Path + "?" + strWhere2);
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                case "add":
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        BindModel();
                        bm.Add(mm);
                        Fast.ShowMsg("1", "添加成功!", Request.Path);
                    }
                    else
                    {
                        UI_Edit.Visible = true;
                    }
                    break;
                default:
                    UI_List.Visible = true;
                    // Conditions are appended with AND, and text filters use escaped LIKE patterns
                    // for substring matching.
                    string strw = "AgentUserId=" + AgentUserId + " AND userGrade <> 1";// 过滤下级商家
                    if (!String.IsNullOrEmpty(sUserName))
                    {
                        strw += " AND userName like '%" + SqlEscape(sUserName) + "%'";
                    }
                    if (!String.IsNullOrEmpty(sMail))
                    {
                        strw += " AND email like '%" + SqlEscape(sMail) + "%'";
                    }
                    if (sUserGrade != "-1")
                    {
                        int grade;
                        // A non-numeric grade leaves grade at 0, so the list filters on grade 0.
                        int.TryParse(sUserGrade, out grade);
                        strw += " AND UserGrade = " + grade;
                    }
                    int rc = bm.GetRecordCount(strw);
                    const int pSize = 20;
                    // The two indexes computed from the record count, page size 20 and the txtSkip
                    // parameter are passed unchanged to GetModelListByPage below.
                    int[] pIndex = Fast.GetPagerIndex(rc, pSize, "txtSkip");
                    Pager.InnerHtml = Fast.GetPagerString("?" + strWhere, rc, pSize, "txtSkip", "page");
                    List<Model.Member> lm = bm.GetModelListByPage(strw, " id desc ", pIndex[0], pIndex[1]);
                    for (int i = 0; i < lm.Count; i++)
                    {
                        ShowList += "<tr>";
                        // User names are HTML-encoded before being placed in the row markup.
                        ShowList += "<td><p align=\"center\">" + HttpUtility.HtmlEncode(lm[i].UserName) + "</td>";
                        ShowList += "<td><p align=\"center\">" + (String.IsNullOrEmpty(lm[i].QQ) ? "" : ("<a target=\"_blank\" href=\"http://wpa.qq.com/msgrd?v=3&uin=" + HttpUtility.UrlEncode(lm[i].QQ) + "&site=qq&menu=yes\"><img border=\"0\" src=\"http://wpa.qq.com/pa?p=2:" + HttpUtility.UrlEncode(lm[i].QQ) + ":5\"></a>")) + "</td>";
                        ShowList += "<td><p align=\"center\">" + Math.Round(lm[i].UserMoney, 2) + "</td>";
                        // Grade 0 is shown as an interface merchant; other grades are shown by
                        // their class name.
                        ShowList += "<td><p align=\"center\">" + ((lm[i].UserGrade == 0) ? "接口商户" : ClassHelper.GetClassName(lm[i].UserGrade)) + "</td>";
                        ShowList += "<td><p align=\"center\">" + ((lm[i].IsAgent) ? "执行" : "不执行") + "</td>";
                        // The member id is placed in the cell's title attribute, and each action
                        // link carries the current filters and page.
                        ShowList += "<td><p align=\"center\" title=\"" + lm[i].id + "\">";
                        ShowList += "<a href='?Action=edit&Id=" + lm[i].id + "&" + strWhere2 + "'><img border=\"0\" title='修改配置' src=\"images/edit_btn.gif\" width=\"46\" height=\"20\"></a>&nbsp;";
                        ShowList += "<a href='?Action=Delete&Id=" + lm[i].id + "&" + strWhere2 + "' onclick='{if(confirm(\"信息将一并删除,确定要删除吗?\")==false)return false;}'><img border=\"0\" title='删除分销商' src=\"images/del_btn.gif\" width=\"46\" height=\"20\"></a>&nbsp;";
                        ShowList += "<a href='?Action=logintouser&Id=" + lm[i].id + "&" + strWhere2 + "'><img border=\"0\" title='登录进入' src=\"images/login_btn.gif\" width=\"46\" height=\"20\"></a></td>";
                        ShowList += "</tr>";
                    }
                    break;
            }
            // Runs after every branch, including edit. The option whose id equals mm.UserGrade is
            // marked selected, which preselects the grade of the member being edited.
            List<Model.AllClass> allClassList = new BLL.AllClass().GetModelList("ClassType=" + (int)ClassType.Member_Level);
            //会员级别
            for (int j = 0; j < allClassList.Count; j++)
            {
                UserGroupString += "<option" + ((mm.UserGrade == allClassList[j].id) ? " selected" : "") + " value='" + allClassList[j].id + "'>" + allClassList[j].ClassName + "</option>";
            }
        }
    }
}
