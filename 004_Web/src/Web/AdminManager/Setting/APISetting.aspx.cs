/*
 * Admin page that keeps one integration-setting record per member of an API-type enum, for either
 * provider use or agent payment use, chosen by the "type" query value. The list action first
 * creates a blank record for every enum member that has none, then renders all records of that use
 * type as HTML table rows into ShowList. The Update action loads one record by APIType and use
 * type, looks up its registration URL, and on POST copies the form onto that record through Bind
 * and saves it. For agent use, every lookup is also narrowed to the current AgentUserId, while
 * provider records carry no agent id.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using CommonLib;
using Model;
using BLL;
namespace Web.AdminManager.Setting
{
    using API = CommonLib.API;
    public class APISetting : PageBase
    {
        /// <summary>
        /// Agent user of the current session; it scopes agent-use records, and only the value 1
        /// passes the check on non-agent settings in Page_Load.
        /// </summary>
        protected int AgentUserId = SysApplication.AgentUser();
        protected string Action = GetRequest.GetString("action", Method.Get, "");
        /// <summary>
        /// Enum member number of the record to edit, from the query string; 0 when absent.
        /// </summary>
        protected int APIType = GetRequest.GetInt32("APIType", Method.Get, 0);
        /// <summary>
        /// Table rows built by the list action for the markup to output.
        /// </summary>
        protected string ShowList = "";
        protected BLL.APISetting ba = new BLL.APISetting();
        /// <summary>
        /// Record being edited; Update replaces this empty instance with the loaded one, so Bind
        /// changes the stored copy and keeps its id.
        /// </summary>
        protected Model.APISetting ma = new Model.APISetting();
        protected string RegUrl = "";
        /// <summary>
        /// Use type from the query, 1 when absent; it is compared with the enum values obtained
        /// through GetHashCode, which for an enum is its underlying integer.
        /// </summary>
        protected int utype = GetRequest.GetInt32("type", Method.Get, 1);
        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;
        /// <summary>
        /// Must run after ma is loaded in Update, since fields not sent by the form, such as id and
        /// an unchanged password, are kept from the loaded record.
        /// </summary>
        protected void Bind()
        {
            ma.APIEmail = GetRequest.GetString("APIEmail", Method.Form, "");
            var pwd = GetRequest.GetString("APIPassWord", Method.Form, "");
            // An empty password field keeps the stored encrypted value; a non-empty one is
            // DES-encrypted with Helper before it is stored.
            ma.APIPassWord = string.IsNullOrEmpty(pwd) ? ma.APIPassWord : Helper.EncryptDES(pwd);
            ma.APIType = APIType;
            ma.APIUser = GetRequest.GetString("APIUser", Method.Form, "");
            // bool.Parse accepts only "true" or "false" (any case) and throws FormatException on
            // other text; a missing field gives false.
            ma.DefaultAPI = bool.Parse(GetRequest.GetString("DefaultAPI", Method.Form, "false"));
            ma.UseThis = bool.Parse(GetRequest.GetString("UseThis", Method.Form, "false"));
            // Only one default is allowed per use type, and per agent for agent use: a different
            // record already marked default makes Bind show an error message.
            if (ma.DefaultAPI)
            {
                var T = ba.GetModel("DefaultAPI=1 and UseType=" + utype + (utype == API.APIUseType.Agent.GetHashCode() ? (" and AgentUserId=" + AgentUserId) : ""));
                if (T != null && T.id != ma.id)
                {
                    Web.Lib.Fast.ShowMsg("平台接口错误", "默认接口已经被占用", "");
                }
            }
        }
        /// <summary>
        /// Returns a fixed registration URL for an API type number: provider use parses it as
        /// Pro_APIType, any other use type as Pay_APIType; members without a case return an empty
        /// string.
        /// </summary>
        protected string GetRegUrl(int apa, int utype)
        {
            string RegUrl = "";
            if (utype == API.APIUseType.Provider.GetHashCode())
            {
                // Enum.Parse on a numeric string also accepts numbers that are not defined
                // members, so such a number falls through the switch and gives an empty string.
                var prt = (API.Pro_APIType)Enum.Parse(typeof(API.Pro_APIType), apa.ToString());
                switch (prt)
                {
                    case API.Pro_APIType.AllBetsAPI:
                        RegUrl = "https://www.partner-site.example/RegisterPage.aspx?invitecode=";
                        break;
                    case API.Pro_APIType.PTAPI:
                        // These templates hold composite-format placeholders that this method
                        // leaves unfilled.
                        RegUrl = "http://gold.entry-host.example/entry.jsp?account={0}&aesKey={1}&method=loginOrRegister";
                        break;
                    case API.Pro_APIType.OGAPI:
                        RegUrl = "http://www.opus-host.example/opus/user/addUser.xhtml?operatorID={0}&firstname={2}&lastname={3}&username={4}&passwd={5}&currency=RMB";
                        break;
                    case API.Pro_APIType.NewAGAPI:
                        RegUrl = "http://test.gateway.example";
                        break;
                    case API.Pro_APIType.NewBBINAPI:
                        RegUrl = "http://api.gateway.example";
                        break;
                    case API.Pro_APIType.KYAPI:
                        RegUrl = "http://login.portal-host.example";
                        break;
                    case API.Pro_APIType.IMAPI:
                        RegUrl = "http://ide.gateway.example";
                        break;
                    case API.Pro_APIType.SBOAPI:
                        RegUrl = "http://sea-staging.member-api.example/UserApi/CreateTKUAccount?Token={0}&IPAddress={1}&TKUAccount={2}";
                        break;
                    case API.Pro_APIType.FTAPI:
                        RegUrl = "http://fg_api_test.gateway.example";
                        break;
                }
            }
            else
            {
                var pps = (API.Pay_APIType)Enum.Parse(typeof(API.Pay_APIType), apa.ToString());
                switch (pps)
                {
                    case API.Pay_APIType.dinpayApi:
                        RegUrl = "http://m.dinpay.com/interface/regmember";
                        break;
                    case API.Pay_APIType.yeepayApi:
                        RegUrl = "https://www.yeepay.com/user/useregisterpage.action";
                        break;
                    case API.Pay_APIType.yibaoApi:
                        RegUrl = "https://www.yeepay.com/user/useregisterpage.action";
                        break;
                }
            }
            return RegUrl;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            //权限判断，只有超管才可以添加平台接口
            if (utype != API.APIUseType.Agent.GetHashCode() && AgentUserId != 1)
            {
                Web.Lib.Fast.ShowHttpError(404);
            }
            switch (Action)
            {
                // Add and Delete do nothing on this page and render neither panel.
                case "Add":
                case "Delete":
                    break;
                case "Update":
                    UI_Edit.Visible = true;
                    // For agent use, the agent id is part of the filter, so an agent can load only
                    // their own record.
                    ma = ba.GetModel("APIType=" + APIType + "and UseType=" + utype + (utype == API.APIUseType.Agent.GetHashCode() ? ("and AgentUserId=" + AgentUserId) : ""));
                    if (ma == null)
                    {
                        Web.Lib.Fast.ShowMsg("平台接口错误", "没有该接口", "");
                    }
                    // Computed before the POST check so the edit form can show the URL on a plain
                    // GET.
                    RegUrl = GetRegUrl(ma.APIType, utype);
                    // A GET only shows the form filled from ma; only a POST writes.
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        Bind();
                        ba.Update(ma);
                        // The return path keeps the type value so the list reopens on the same use
                        // type.
                        Web.Lib.Fast.ShowMsg("操作成功", "添加成功", Request.Path + "?type=" + utype);
                    }
                    break;
                default:
                    UI_List.Visible = true;
                    if (utype == API.APIUseType.Provider.GetHashCode())
                    {
                        //判断是否添加了该接口
                        foreach (int i in Enum.GetValues(typeof(API.Pro_APIType)))
                        {
                            var m = ba.GetModel("APIType=" + i + "and UseType=" + utype);
                            if (m == null)
                            {
                                m = new Model.APISetting();
                                m.APIType = i;
                                m.UseType = API.APIUseType.Provider.GetHashCode();
                                ba.Add(m);
                            }
                        }
                    }
                    else
                    {
                        //判断是否添加了该接口
                        foreach (int i in Enum.GetValues(typeof(API.Pay_APIType)))
                        {
                            // Seeding for agent use is per agent; new records get the agent id and
                            // the Agent use value whatever utype holds.
                            var m = ba.GetModel("APIType=" + i + "and UseType=" + utype + "and AgentUserId=" + AgentUserId);
                            if (m == null)
                            {
                                m = new Model.APISetting();
                                m.APIType = i;
                                m.AgentUserId = AgentUserId;
                                m.UseType = API.APIUseType.Agent.GetHashCode();
                                ba.Add(m);
                            }
                        }
                    }
                    if (utype == API.APIUseType.Provider.GetHashCode())
                    {
                        // Each row shows the enum member name, the HTML-encoded APIUser, two
                        // yes/no badges, and an edit link whose APIType and type let Update find
                        // the same record.
                        var ml = ba.GetModelList("UseType=" + utype);
                        foreach (var T in ml)
                        {
                            ShowList += "<tr>";
                            // Casting to the enum prints the member name, or the bare number for
                            // an undefined value.
                            ShowList += "<td>" + (API.Pro_APIType)Enum.Parse(typeof(API.Pro_APIType), T.APIType.ToString()) + "</td>";
                            ShowList += "<td>" + HttpUtility.HtmlEncode(T.APIUser) + "</td>";
                            ShowList += "<td>" + (T.UseThis ? "<span class=\"label label-sm label-success\">是</span>" : "<span class=\"label label-sm label-danger\">否</span>") + "</td>";
                            ShowList += "<td>" + (T.DefaultAPI ? "<span class=\"label label-sm label-success\">是</span>" : "<span class=\"label label-sm label-danger\">否</span>") + "</td>";
                            ShowList += "<td><a class=\"btn btn-xs blue\" href=\"?action=Update&APIType=" + T.APIType + "&type=" + utype + "\"><i class=\"fa fa-edit\"></i> 编辑</a></td>";
                            ShowList += "</tr>";
                        }
                    }
                    else
                    {
                        // Only this agent's records are listed.
                        var ml = ba.GetModelList("UseType=" + utype + "and AgentUserId=" + AgentUserId);
                        foreach (var T in ml)
                        {
                            ShowList += "<tr>";
                            ShowList += "<td>" + (API.Pay_APIType)Enum.Parse(typeof(API.Pay_APIType), T.APIType.ToString()) + "</td>";
                            ShowList += "<td>" + HttpUtility.HtmlEncode(T.APIUser) + "</td>";
                            ShowList += "<td>" + (T.UseThis ? "<span class=\"label label-sm label-success\">是</span>" : "<span class=\"label label-sm label-danger\">否</span>") + "</td>";
                            ShowList += "<td>" + (T.DefaultAPI ? "<span class=\"label label-sm label-success\">是</span>" : "<span class=\"label label-sm label-danger\">否</span>") + "</td>";
                            ShowList += "<td><a class=\"btn btn-xs blue\" href=\"?action=Update&APIType=" + T.APIType + "&type=" + utype + "\"><i class=\"fa fa-edit\"></i> 编辑</a></td>";
                            ShowList += "</tr>";
                        }
                    }
                    break;
            }
        }
    }
}
