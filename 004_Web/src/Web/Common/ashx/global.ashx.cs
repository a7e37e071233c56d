/*
 * Answers small AJAX requests from the site's pages. Each request gets a new handler instance. Its
 * constructor reads the action, id and upaction query values and the current agent id into fields.
 * ProcessRequest then dispatches on the action string to a private helper or an inline case. Most
 * branches read more GET parameters, query the BLL layer and build an HTML fragment, a plain value
 * or JSON, which they pass to Web.Lib.Fast.ShowMsg or write to the response. Check answers carry
 * the ErrMsg or TrueMsg prefix, so a caller can tell them apart. An empty or unknown action falls
 * through to the service-contact JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace Web.Common.ashx
{
    /// <summary>
    /// $codebehindclassname$ 的摘要说明
    /// </summary>
    public class global : IHttpHandler
    {
        /// <summary>
        /// Agent id from BLL.SysApplication.AgentUser(), set once in the constructor. It is
        /// appended to member, email and service-contact lookups so that each query stays within
        /// the current agent's records.
        /// </summary>
        protected int AgentUserId;
        /// <summary>
        /// Value of the "action" query parameter; ProcessRequest switches on it, and an empty
        /// string reaches the default branch.
        /// </summary>
        protected string Action;
        /// <summary>
        /// Integer from the "id" query parameter (0 when absent). Its meaning depends on the
        /// action: server id in GetServerIps, member id in the email and username checks, and
        /// parent id for the class selects.
        /// </summary>
        protected int Id;

        /// <summary>
        /// Prefix "FLAG_ERROR:" put in front of failed check messages, so the response text begins
        /// with a fixed marker.
        /// </summary>
        protected string ErrMsg;
        /// <summary>
        /// Prefix "FLAG_TRUE:" sent alone, or in front of extra text, when a check passes.
        /// </summary>
        protected string TrueMsg;
        /// <summary>
        /// Value of the "upaction" query parameter. Only the literal "修改" is tested; it switches
        /// the email and username checks into edit mode, where a member's own current value is
        /// accepted.
        /// </summary>
        protected string UpAction;
        /// <summary>
        /// Loads the server whose id is the Id field and returns its BindIp text with each
        /// Environment.NewLine turned into "&lt;br&gt;", so a list with one IP per line shows as
        /// HTML line breaks.
        /// </summary>
        protected void GetServerIps()
        {
            Model.Servers serversModel = new BLL.Servers().GetModel(Id);
            Web.Lib.Fast.ShowMsg(serversModel.BindIp.Replace(Environment.NewLine,"<br>"));
        }
        protected void GetDomainRegMoney()
        {
            // Both domainroot and username must match their regexes; on a mismatch the method
            // returns without writing anything, so the caller gets an empty body.
            string domainroot = CommonLib.GetRequest.GetString("domainroot", CommonLib.Method.Get, "");
            if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.RegEx_DomainRoot).IsMatch(domainroot))
            {
                return;
            }
            // bool.Parse accepts only "True" or "False" in any letter case; any other isday value
            // throws. A missing isday defaults to "True", which selects the distribution
            // registration price below.
            bool IsDivde = bool.Parse(CommonLib.GetRequest.GetString("isday", CommonLib.Method.Get, "True"));
            string username = CommonLib.GetRequest.GetString("username", CommonLib.Method.Get, "");
            if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.Regex_UserName).IsMatch(username))
            {
                return;
            }
            // The username has already passed Regex_UserName before it is placed inside the filter
            // text. AgentUserId limits the lookup to the current agent's members.
            Model.Member memberModel = new BLL.Member().GetModel("UserName = '" + username + "' and AgentUserId=" + AgentUserId);
            // layer and year both default to 1 when the parameters are missing or not integers.
            int layer = CommonLib.GetRequest.GetInt32("layer", CommonLib.Method.Get, 1);
            int year = CommonLib.GetRequest.GetInt32("year", CommonLib.Method.Get, 1);
            // isday picks the price type: true means DomainType.分销注册 and false means
            // DomainType.直接注册. The member's id and the layer are passed along to select the
            // matching price row.
            Model.DomainPrice domainPriceModel = Web.Lib.DomainPriceHelper.GetDomainBuyPrice(domainroot, IsDivde ? (int)CommonLib.Enums.DomainType.分销注册 : (int)CommonLib.Enums.DomainType.直接注册, memberModel.id, layer);
            // The first year is charged at Price and each extra year at UpdatePrice. For example,
            // Price 55 and UpdatePrice 60 with year=3 give 55 + 60×2 = 175. year=1 returns Price
            // alone, and year=0 subtracts one UpdatePrice. The result is rounded to 2 decimals.
            Web.Lib.Fast.ShowMsg(Math.Round(domainPriceModel.Price + domainPriceModel.UpdatePrice * (year - 1), 2).ToString());
        }
        /// <summary>
        /// Every field used here was filled by the constructor. Because IsReusable is false, each
        /// request sees its own values. The content type is set to text/plain before any branch
        /// writes output.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Named actions go to helpers or inline cases. "Open_Minute" maps to GetSiteMsg, and
            // anything else, including an empty action, goes to GetServiceData.
            switch (Action)
            {
                case "GetDomainRegMoney":
                    GetDomainRegMoney();
                    break;
                case "GetServerIps":
                    GetServerIps();
                    break;
                case "CheckMoneyCard":
                    CheckMoneyCard();//检查充值卡的有效性
                    break;
                case "GetPlaceIdsSelect":
                    GetPlaceIdsSelect();
                    break;
                case "CheckDomain":
                    CheckDomain();//检查域名
                    break;
                case "GetSqlTempAboutIds":
                    GetSqlTempAboutIds();
                    break;
                case "GetMySqlTempAboutIds":
                    GetMySqlTempAboutIds();
                    break;
                case "GetMailTempAboutIds":
                    GetMailTempAboutIds();
                    break;
                case "GetHostTempAboutIds":
                    GetHostTempAboutIds();
                    break;
                case "GetBindIpSelect":
                    GetBindIpSelect();
                    break;
                case "GetDiyFlowPrice":
                    GetDiyFlowPrice();
                    break;
                case "GetDiyBandWidthPrice":
                    GetDiyBandWidthPrice();
                    break;
                case "GetProdcutForm":
                    GetProdcutForm();
                    break;
                case "GetTempSelect":
                    GetTempSelect();
                    break;
                case "Check_Temp":
                    // The integer is passed through Enum.Parse as a string. A numeric string
                    // parses even if it matches no named ClassType member, so an unknown classid
                    // ends up in the product branch.
                    int intKey = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
                    CommonLib.Enums.ClassType classid = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), intKey.ToString());

                    // The output always starts with a placeholder option whose value is 0, so an
                    // empty result still gives a usable select body.
                    string option = "<option value=\"0\">请选择</option>";
                    if (classid == CommonLib.Enums.ClassType.域名信息)
                    {
                        
                        // For domain info every DomainList row is listed with no filter. Other
                        // class types list only products whose ClassType equals the requested key.
                        List<Model.DomainList> list = new BLL.DomainList().GetModelList("");
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Each option carries two extra attributes: t holds the domain type as
                            // its integer enum value and r holds the domain root, for script on
                            // the page to read.
                            option += "<option value=\"" + list[i].id + "\" t=\"" + (int)Enum.Parse(typeof(CommonLib.Enums.DomainType), list[i].DomainType.ToString()) + "\" r=\"" + list[i].DomainRoot + "\">" + list[i].DomainRoot + "</option>";
                        }
                    }
                    else
                    {
                        // Products are sorted by Orders descending, so higher Orders values appear
                        // first in the list.
                        List<Model.Product> list = new BLL.Product().GetModelList("ClassType=" + intKey, "Orders desc");
                        for (int i = 0; i < list.Count; i++)
                        {
                            option += "<option value=\"" + list[i].id + "\">" + list[i].ProductName + "</option>";
                        }
                    }
                    Web.Lib.Fast.ShowMsg(option);
                    break;
                case "GetClassSelectByclassType":
                    // classid and the agent id are both passed to ClassHelper.GetClassSelect, with
                    // the Id field as the current selection. The "classtypekey" value is passed
                    // through as the select key.
                    string classtypekey = CommonLib.GetRequest.GetString("classtypekey", CommonLib.Method.Get, "");
                    int classtypevalue = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
                    string classtypecs= Web.Lib.ClassHelper.GetClassSelect(classtypevalue, AgentUserId, Id, 1, classtypekey);
                    Web.Lib.Fast.ShowMsg(classtypecs);
                    break;
                case "GetClassSelect":
                    // Only the Id field and the "classtypekey" value reach
                    // ClassHelper.GetChildSelect, which builds the child select under that parent
                    // id.
                    string selectKey = CommonLib.GetRequest.GetString("classtypekey", CommonLib.Method.Get, "");
                    string classtype = CommonLib.GetRequest.GetString("classid", CommonLib.Method.Get, "");
                    string Select = Web.Lib.ClassHelper.GetChildSelect(Id, 1, selectKey);
                    Web.Lib.Fast.ShowMsg(Select);
                    break;
                case "Check_Email":
                    string email=CommonLib.GetRequest.GetString("email",CommonLib.Method.Get,"");
                    // A malformed address gets the ErrMsg prefix plus WebErr.邮箱错误. Nothing returns
                    // here, so the lookups below still run.
                    if (!CommonLib.Helper.CheckRegex(email, CommonLib.RegexString.Regex_Email))
                    {
                        Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.邮箱错误);
                    }
                    Model.Member Member = new BLL.Member().GetModel(Id);
                    // Single quotes in the email are doubled before it goes into the filter text,
                    // and the search covers only the current agent's members.
                    List<Model.Member> member = new BLL.Member().GetModelList("Email='" + email.Replace("'", "''") + "' and AgentUserId=" + AgentUserId);
                    // In edit mode a match is reported as taken only when the member with the Id
                    // field exists and the first match's email differs from that member's own. If
                    // nothing matches, or Id names no member, the check passes.
                    if (UpAction == "修改")
                    {
                        if (member.Count > 0)
                        {
                            if (Member != null)
                            {
                                if (member[0].Email != Member.Email)
                                {
                                    Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.该邮箱已经存在);
                                }
                                else
                                {
                                    Web.Lib.Fast.ShowMsg(TrueMsg);
                                }
                            }
                            else
                            {
                                Web.Lib.Fast.ShowMsg(TrueMsg);
                            }
                        }
                        else
                        {
                            Web.Lib.Fast.ShowMsg(TrueMsg);
                        }
                    }
                    else
                    {
                        // In create mode any existing match means the address is taken.
                        if (member.Count > 0)
                        {
                            Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.该邮箱已经存在);
                        }
                        else
                        {
                            Web.Lib.Fast.ShowMsg(TrueMsg);
                        }
                    }
                    break;
                case "Check_UserName":
                    string userName = CommonLib.GetRequest.GetString("username", CommonLib.Method.Get, "");
                    // This check reports success when the username already exists and fails with
                    // 帐号不存在 when it does not, the reverse of Check_BuyUserName.
                    if (!CommonLib.Helper.CheckRegex(userName, CommonLib.RegexString.Regex_UserName))
                    {
                        Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.用户名错误);
                    }
                    if (new BLL.Member().ExistUserName(userName))
                    {
                        Web.Lib.Fast.ShowMsg(TrueMsg);
                    }
                    else
                    {
                        Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.帐号不存在);
                    }
                    break;
                case "Check_BuyUserName":
                    string buyUserName = CommonLib.GetRequest.GetString("username", CommonLib.Method.Get, "");
                    if (!CommonLib.Helper.CheckRegex(buyUserName, CommonLib.RegexString.Regex_UserName))
                    {
                        Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.用户名错误);
                    }
                    Model.Member buyMember = new BLL.Member().GetModel(Id);
                    // The same quote doubling and agent scoping as the email check. The edit-mode
                    // rules below mirror Check_Email, comparing UserName instead of Email.
                    List<Model.Member> buymemberlist = new BLL.Member().GetModelList("UserName='" + buyUserName.Replace("'", "''") + "' and AgentUserId=" + AgentUserId);
                    // For example, when editing member Id=5 whose name is "abc" and the query is
                    // "abc", the only match is that member, the names are equal, and TrueMsg is
                    // returned.
                    if (UpAction == "修改")
                    {
                        if (buymemberlist.Count > 0)
                        {
                            if (buyMember != null)
                            {
                                if (buymemberlist[0].UserName != buyMember.UserName)
                                {
                                    Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.该用户名已经存在);
                                }
                                else
                                {
                                    Web.Lib.Fast.ShowMsg(TrueMsg);
                                }
                            }
                            else
                            {
                                Web.Lib.Fast.ShowMsg(TrueMsg);
                            }
                        }
                        else
                        {
                            Web.Lib.Fast.ShowMsg(TrueMsg);
                        }
                    }
                    else
                    {
                        if (buymemberlist.Count > 0)
                        {
                            Web.Lib.Fast.ShowMsg(ErrMsg + Web.Lib.WebErr.该用户名已经存在);
                        }
                        else
                        {
                            Web.Lib.Fast.ShowMsg(TrueMsg);
                        }
                    }
                    break;
                case "GetCTSelectByParentValue":
                    string parentValue = CommonLib.GetRequest.GetString("p", CommonLib.Method.Get, "");
                    // The parent value "p" must match Regex_Zip, otherwise nothing is written. "t"
                    // and "ctype" go to CityHelper.GetCTSelectByParent unchecked.
                    if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.Regex_Zip).IsMatch(parentValue))
                    {
                        return;
                    }
                    string type = CommonLib.GetRequest.GetString("t", CommonLib.Method.Get, "");
                    string gtype = CommonLib.GetRequest.GetString("ctype", CommonLib.Method.Get, "");
                    string cjson = Web.Lib.CityHelper.GetCTSelectByParent(gtype, type, parentValue, "");
                    Web.Lib.Fast.ShowMsg(cjson);
                    break;
                case "Check_IpConn":
                    // The admin login cookie is checked before any connection attempt is made.
                    Web.Lib.Fast.GetLoginUser(Web.Lib.CookiesType.Admin_User.ToString(), "");
                    // When ip or port is missing, the configured WebConfig.AgentIp and
                    // WebConfig.ConnPort are used instead.
                    string ip = CommonLib.GetRequest.GetString("ip", CommonLib.Method.Get, Web.Lib.WebConfig.AgentIp);
                    if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.Regex_Ip).IsMatch(ip))
                    {
                        Web.Lib.Fast.ShowMsg("IP错误");
                    }
                    int port = CommonLib.GetRequest.GetInt32("port", CommonLib.Method.Get, Web.Lib.WebConfig.ConnPort);
                    string psw = CommonLib.GetRequest.GetString("psw", CommonLib.Method.Get, "");
                    // IPAddress.Parse throws on text it cannot read as an address, so an address
                    // that reaches this line must be well formed for the endpoint to be built.
                    System.Net.IPEndPoint endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ip), port);
                    // Sends a Site/Conn request carrying "验证密码" and the supplied password to the
                    // endpoint and gets back a ReturnModel. ReturnState and BackInfo decide the
                    // reply.
                    CommonLib.ReturnModel rst = Web.Lib.Fast.SendMsg(CommonLib.Enums.ActionClass.Site, CommonLib.Enums.ActionOther.Conn, "验证密码", endPoint, psw);
                    // A successful connection is reported as the bare string "1".
                    if (rst.ReturnState)
                    {
                        Web.Lib.Fast.ShowMsg("1");
                    }
                    // BackInfo codes map to fixed messages. "Pro" and "Sec" mean the id is a bound
                    // master/slave pair, "Site" means it is bound to sales statistics, and
                    // "NoConn" means it has no permission. Any other text is echoed as is.
                    switch (rst.BackInfo.ToString())
                    {
                        case "Pro":
                            Web.Lib.Fast.ShowMsg("您验证的ID,IP,密码,是中间绑定的主从!请在提供商管理概览处验证连接!");
                            break;
                        case "Sec":
                            Web.Lib.Fast.ShowMsg("您验证的ID,IP,密码,是中间绑定的主从!请在分销管理概览处验证连接!");
                            break;
                        case "Site":
                            Web.Lib.Fast.ShowMsg("您验证的ID,IP,密码,是中间绑定的销售统计!请在统计模块验证连接!");
                            break;
                        case "NoConn":
                            Web.Lib.Fast.ShowMsg("您验证的ID,IP,密码,未配置权限,或者非法ID");
                            break;
                        default:
                            Web.Lib.Fast.ShowMsg(rst.BackInfo.ToString());
                            break;
                    }
                    break;
                case "Open_Minute":
                    GetSiteMsg();
                    break;
                default:
                    GetServiceData();
                    break;
            }
        }
        /// <summary>
        /// 获取模板页客服地址
        /// </summary>
        private void GetServiceData()
        {
            // Serializes every ServiceContact row of the current agent as a JSON array with
            // Newtonsoft.Json and ends the response. The "" and -1 are passed to GetModelList as
            // given.
            BLL.ServiceContact bll = new BLL.ServiceContact();
            List<Model.ServiceContact> model = bll.GetModelList("", -1, "AgentUserId=" + AgentUserId);
            HttpContext.Current.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(model));//返回数据
            HttpContext.Current.Response.End();
        }
        /// <summary>
        /// 获取模板页弹出信息
        /// </summary>
        private void GetSiteMsg()
        {
            // The username comes from the User_UserName cookie. Without it the reply is "2", which
            // marks a visitor who is not logged in.
            string uName = Web.Lib.CookiesHelper.GetCookiesValue(Web.Lib.CookiesType.User_UserName.ToString());
            if (string.IsNullOrEmpty(uName))
            {
                HttpContext.Current.Response.Write("2");
                HttpContext.Current.Response.End();
                return;
            }
            BLL.Member bllMember = new BLL.Member();
            // The cookie value has its single quotes doubled before the member lookup. Unlike the
            // other member lookups, this one is not scoped by AgentUserId.
            Model.Member MemberModel = bllMember.GetModel("UserName ='" + uName.Replace("'", "''") + "'");
            // Counts the member's messages with IsRead=0 and writes that number as the whole body,
            // so a logged-in member with no unread messages gets "0".
            int para = new BLL.Message().GetRecordCount("IsRead=0 and MemberId=" + MemberModel.id);
            HttpContext.Current.Response.Write(para);
            HttpContext.Current.Response.End();
        }
        /// <summary>
        /// 获取地域下拉列表
        /// </summary>
        private void GetPlaceIdsSelect()
        {
            // selectname defaults to "place" and names the form field of the generated select.
            // selectvalue and para go to ProductHelper.GetPlaceIdsSelect unchanged.
            int classid = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);//类别
            string selectname = CommonLib.GetRequest.GetString("selectname", CommonLib.Method.Get, "place");//表单项名称
            string selectvalue=CommonLib.GetRequest.GetString("selectvalue",CommonLib.Method.Get,"");
            string para=CommonLib.GetRequest.GetString("para",CommonLib.Method.Get,"");
            Web.Lib.Fast.ShowMsg(Web.Lib.ProductHelper.GetPlaceIdsSelect(classid,selectname, selectvalue, para));//返回数据
        }
        /// <summary>
        /// 检查域名
        /// </summary>
        private void CheckDomain()
        {
            // Each of domainroot and suffix must match its regex, otherwise the method returns
            // with no output.
            string domainroot = CommonLib.GetRequest.GetString("domainroot", CommonLib.Method.Get, "");
            if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.RegEx_DomainRoot).IsMatch(domainroot))
            {
                return;
            }
            string suffix = CommonLib.GetRequest.GetString("suffix", CommonLib.Method.Get, "");
            if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.RegEx_DomainName).IsMatch(suffix))
            {
                return;
            }
            // callback is a text template, not a function name. For each result the tokens $$jg$$,
            // $$ss$$ and $$ok$$ are filled in, and the filled copies are joined end to end.
            string callback = CommonLib.GetRequest.GetString("callback", CommonLib.Method.Get, "");
            // domainroot is split on commas, so one request can check several roots against the
            // one suffix. The result maps each checked name to a true/false string.
            System.Collections.Specialized.NameValueCollection htValue = (new Web.API.Domain.zgsj()).check(domainroot.Split(','), suffix);
            string jsonStr = "";
            // Iterating a NameValueCollection yields its keys, so strkey is the checked name and
            // htValue[strkey] is its result.
            foreach (string strkey in htValue)
            {
                // For example, the template "r('$$ss$$',$$jg$$);" with key "abc.com" and value
                // "True" gives "r('abc.com',True);". $$ok$$ becomes the URL-encoded name with line
                // breaks removed. bool.Parse throws if a result value is not "True" or "False".
                jsonStr += callback.Replace("$$jg$$", htValue[strkey]).Replace("$$ss$$", strkey.Replace(Environment.NewLine, "")).Replace("\r","").Replace("$$ok$$", bool.Parse(htValue[strkey]) ? HttpContext.Current.Server.UrlEncode(strkey.Replace(Environment.NewLine, "")) : HttpContext.Current.Server.UrlEncode(strkey.Replace("\r", "").Replace(Environment.NewLine, "")));
            }
            Web.Lib.Fast.ShowMsg(jsonStr);
        }
        /// <summary>
        /// 获取服务器操作系统选择列表
        /// </summary>
        private void GetSqlTempAboutIds()
        {
            // classid is matched against TempType and selectid against Category in Service_Range,
            // so only templates listed for that pair are returned.
            int id = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            int selectid = CommonLib.GetRequest.GetInt32("selectid", CommonLib.Method.Get, 0);
            BLL.SqlTemp bllSqlTemp = new BLL.SqlTemp();
            // The subquery turns Service_Range rows into template ids, and each SqlTemp with one
            // of those ids becomes an option.
            List<Model.SqlTemp> list = bllSqlTemp.GetModelList("id in (Select TempId from Service_Range where Category=" + selectid + " and TempType=" + id + ")");
            string option = "";
            int j = 0;
            foreach (Model.SqlTemp model in list)
            {
                option += "<option value=\"" + model.id + "\">" + model.ModelName + "</option>";
                j++;
                if (j == 3)
                {
                    option += "</optgroup>";
                    j = 0;
                }
            }
            // When no template matches, a single placeholder option is returned instead of an
            // empty body.
            if (option == "")
            {
                option = "<option>请选择相关产品</option>";
            }
            Web.Lib.Fast.ShowMsg(option);
        }
        /// <summary>
        /// 获取MySql数据库选择列表
        /// </summary>
        private void GetMySqlTempAboutIds()
        {
            // Same pattern as GetSqlTempAboutIds, reading MySqlTemp rows through the Service_Range
            // pair.
            int id = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            int selectid = CommonLib.GetRequest.GetInt32("selectid", CommonLib.Method.Get, 0);
            BLL.MySqlTemp bllMySqlTemp = new BLL.MySqlTemp();
            // Only MySqlTemp ids found in Service_Range for this Category/TempType pair are
            // listed.
            List<Model.MySqlTemp> list = bllMySqlTemp.GetModelList("id in (Select TempId from Service_Range where Category=" + selectid + " and TempType=" + id + ")");
            string option = "";
            int j = 0;
            foreach (Model.MySqlTemp model in list)
            {
                option += "<option value=\"" + model.id + "\">" + model.ModelName + "</option>";
                j++;
                if (j == 3)
                {
                    option += "</optgroup>";
                    j = 0;
                }
            }
            // No match returns the single placeholder option.
            if (option == "")
            {
                option = "<option>请选择相关产品</option>";
            }
            Web.Lib.Fast.ShowMsg(option);
        }
        /// <summary>
        /// 获取邮局产品选择列表
        /// </summary>
        private void GetMailTempAboutIds()
        {
            // Same pattern again for MailTemp rows.
            int id = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            int selectid = CommonLib.GetRequest.GetInt32("selectid", CommonLib.Method.Get, 0);
            BLL.MailTemp bllMailTemp = new BLL.MailTemp();
            List<Model.MailTemp> list = bllMailTemp.GetModelList("id in (Select TempId from Service_Range where Category=" + selectid + " and TempType=" + id + ")");
            string option = "";
            int j = 0;
            foreach (Model.MailTemp model in list)
            {
                option += "<option value=\"" + model.id + "\">" + model.ModelName + "</option>";
                j++;
                if (j == 3)
                {
                    option += "</optgroup>";
                    j = 0;
                }
            }
            // No match returns the single placeholder option.
            if (option == "")
            {
                option = "<option>请选择相关产品</option>";
            }
            Web.Lib.Fast.ShowMsg(option);
        }
        /// <summary>
        /// 获取虚拟主机产品选择列表
        /// </summary>
        private void GetHostTempAboutIds()
        {
            // Host templates are also filtered by operating system; os defaults to 0 when it is
            // missing.
            int osInt = CommonLib.GetRequest.GetInt32("os", CommonLib.Method.Get, 0);
            int id = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            int selectid = CommonLib.GetRequest.GetInt32("selectid", CommonLib.Method.Get, 0);
            BLL.HostTemp bllOSTemp = new BLL.HostTemp();
            // The OS condition and the Service_Range subquery must both hold for a template to be
            // listed.
            List<Model.HostTemp> list = bllOSTemp.GetModelList("OS=" + osInt + " and id in (Select TempId from Service_Range where Category=" + selectid + " and TempType=" + id + ")");
            string option = "";
            int j = 0;
            foreach (Model.HostTemp model in list)
            {
                option += "<option value=\"" + model.id + "\">" + model.ModelName + "</option>";
                j++;
                if (j == 3)
                {
                    option += "</optgroup>";
                    j = 0;
                }
            }
            // No match returns the single placeholder option.
            if (option == "")
            {
                option = "<option>请选择相关产品</option>";
            }
            Web.Lib.Fast.ShowMsg(option);
        }
        /// <summary>
        /// 获取IP选择列表
        /// </summary>
        private void GetBindIpSelect()
        {
            // Here classid is used as a server id, not as a class type.
            int classID = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            Model.Servers model = new BLL.Servers().GetModel(classID);
            // The default markup offers only "不使用IP" and is kept when the server is missing or its
            // BindIp holds nothing but line breaks.
            string option = "<select name=\"bindip\">";
            option += "<option>不使用IP</option>";
            // The emptiness test ignores newlines, so a BindIp made only of line breaks counts as
            // empty.
            if (model != null && !string.IsNullOrEmpty(model.BindIp.Replace(Environment.NewLine, "")))
            {
                // Line breaks are turned into ';' so that both newline-separated and ';'-separated
                // lists split the same way.
                model.BindIp = model.BindIp.Replace(Environment.NewLine,";");
                string[] strArray = System.Text.RegularExpressions.Regex.Split(model.BindIp, @";");
                string ips = "<select name=\"bindip\">";
                for (int i = 0; i < strArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(strArray[i]))
                    {
                        ips += "<option value=\"" + strArray[i] + "\">" + strArray[i] + "</option>";
                    }
                }
                // The address list replaces the default markup completely, so the "不使用IP" option
                // is absent when the server has addresses.
                option = ips;
            }
            // Both paths leave the select open until this closing tag is added.
            option += "</select>";
            Web.Lib.Fast.ShowMsg(option);
        }
        private void GetDiyFlowPrice()
        {
        }
        private void GetDiyBandWidthPrice()
        {
        }
        /// <summary>
        /// 获取产品购买表单
        /// </summary>
        private void GetProdcutForm()
        {
            // Builds the purchase form for one product or domain: it loads a static template for
            // the class type, fills its comment markers with prices or selects for the member's
            // agent and grade, and writes the HTML. Nothing is written when the product or domain
            // row is not found.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            string username = CommonLib.GetRequest.GetString("username", CommonLib.Method.Get, "");
            // An invalid username ends the method with no output, before any lookup is made.
            if (!new System.Text.RegularExpressions.Regex(CommonLib.RegexString.Regex_UserName).IsMatch(username))
            {
                return;
            }
            // Prices are looked up for the buyer's own agent (member.AgentUserId) and grade, not
            // for the AgentUserId field.
            Model.Member member = new BLL.Member().GetModelBuyUserName(username);
            if (!CommonLib.Helper.CheckRegex(username, CommonLib.RegexString.Regex_UserName))
            {
                Web.Lib.Fast.ShowMsg(Web.Lib.WebErr.用户名错误.ToString());
            }
            if (member == null)
            {
                Web.Lib.Fast.ShowMsg(Web.Lib.WebErr.帐号不存在.ToString());
            }
            int useragent = member.AgentUserId;
            Model.ProductPrice ppModel = new Model.ProductPrice();
            BLL.ProductPrice ppModelBLL = new BLL.ProductPrice();
            List<Model.ProductPrice> priceList = new List<Model.ProductPrice>();//价格集合

            Model.DomainList domainModel = new Model.DomainList();//域名
            // classid is read as a string and parsed by Enum.Parse, which throws on an empty or
            // non-numeric value that names no member.
            CommonLib.Enums.ClassType classType = (CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), CommonLib.GetRequest.GetString("classid", CommonLib.Method.Get, ""));
            int tempValue = 0;//价格依据
            string dateExtra = "";//日期类型或赠送
            bool GetModel = false;//初步判断价格依据是否正确

            // Domains are priced by their own id, and GetModel records whether that domain row
            // exists.
            if (CommonLib.Enums.ClassType.域名信息 == classType)//域名
            {
                domainModel = new BLL.DomainList().GetModel(id);
                if (domainModel != null) { GetModel = true; }
                tempValue = id;
            }
            else
            {
                // Loads every product price row of this product for the buyer's agent and user
                // grade. The loop below keeps the last row whose ArtType is ProductPrice.
                priceList = ppModelBLL.GetModelList("PriceId=" + id + " and AgentUserId=" + useragent + " and PriceType=" + (int)Web.Lib.PriceType.产品 + " and UserGrade=" + member.UserGrade);
                foreach (Model.ProductPrice plist in priceList)
                {
                    if (plist.ArtType == (int)Web.Lib.ArtType.ProductPrice)
                        ppModel = plist;
                }
                // When no row matched, ppModel is still the freshly created empty ProductPrice,
                // and the date select is built from that.
                dateExtra = Web.Lib.ProductHelper.GetDateTypeSelect(ppModel);//原始时间数据
                // For products the price basis is the product's TempId, which points at the
                // class-specific template row loaded in the switch below.
                Model.Product ProductModel = new BLL.Product().GetModel(id);
                if (ProductModel != null)
                {
                    tempValue = ProductModel.TempId;//价格依据
                    GetModel = true;
                }
            }
            string strHtml = "";
            // If the product or domain row was missing, strHtml stays empty and nothing is
            // written.
            if (GetModel)
            {
                //分别获取模板名称
                switch (classType)
                {
                    // Cloud hosts use vps.html. When the VPS template is Diy, page script
                    // variables are set for the IP, bandwidth and flow prices. Otherwise the
                    // CPU/memory block between the two option markers is cut out.
                    case CommonLib.Enums.ClassType.云主机:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/vps.html");
                        Model.IDC_VPS vpsModel = new BLL.IDC_VPS().GetModel(tempValue);
                        if (vpsModel.Diy)
                        {
                            // string.Replace removes the marker on its first use, so if several
                            // rows share an ArtType only the first one fills its variables.
                            foreach (Model.ProductPrice plist in priceList)
                            {
                                if (plist.ArtType == (int)Web.Lib.ArtType.IPPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置IP比例①-->", "var IpMonPrice=" + plist.MonPrice + ";var IpThreePrice=" + plist.ThPrice + ";var IpHalfPricce=" + plist.HfPrice + ";var IpTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.BWPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置带宽带比例-->", "var BWMonPrice=" + plist.MonPrice + ";var BWThreePrice=" + plist.ThPrice + ";var BWHalfPricce=" + plist.HfPrice + ";var BWTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.FlowPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置流量价格比例-->", "var FlowMonPrice=" + plist.MonPrice + ";var FlowThreePrice=" + plist.ThPrice + ";var FlowHalfPricce=" + plist.HfPrice + ";var FlowTwoPrice=" + plist.YearPrice + ";");
                                }
                            }
                            //填充DIY部份
                            priceList = ppModelBLL.GetModelList("PriceId=" + vpsModel.id + " and AgentUserId=" + useragent + " and PriceType=" + (int)Web.Lib.PriceType.VPS + " and UserGrade=" + member.UserGrade);
                            // priceList now holds the VPS-type rows keyed by the VPS template id,
                            // so the CPU, memory and disk variables come from those rows and not
                            // from the product rows above.
                            foreach (Model.ProductPrice plist in priceList)
                            {
                                if (plist.ArtType == (int)Web.Lib.ArtType.VPSCPUPrice)
                                {
                                    strHtml = strHtml.Replace("<!--自定义CPU比例①-->", "var CpuOneMonPrice=" + plist.MonPrice + ";var CpuOneThreePrice=" + plist.ThPrice + ";var CpuOneHalfPricce=" + plist.HfPrice + ";var CpuOneTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.VPSDDRPrice)
                                {
                                    strHtml = strHtml.Replace("<!--自定义内存比例①-->", "var MOneMonPrice=" + plist.MonPrice + ";var MOneThreePrice=" + plist.ThPrice + ";var MOneHalfPricce=" + plist.HfPrice + ";var MOneTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.VPSSATAPrice)
                                {
                                    strHtml = strHtml.Replace("<!--自定义硬盘比例①-->", "var HOneMonPrice=" + plist.MonPrice + ";var HOneThreePrice=" + plist.ThPrice + ";var HOneHalfPricce=" + plist.HfPrice + ";var HOneTwoPrice=" + plist.YearPrice + ";");
                                }
                            }
                            //填充信息
                            strHtml = strHtml.Replace("<!--CpuOpition-->", "").Replace("<!--MemoryOption-->", "");
                        }
                        else
                        {
                            // strCut with mode 1 returns a span bounded by the two option markers,
                            // and replacing that span with "" removes the optional CPU/memory part
                            // for non-Diy templates.
                            string test = CommonLib.Helper.strCut(strHtml, "<!--CpuOpition-->", "<!--MemoryOption-->", 1);
                            strHtml = strHtml.Replace(test, "");
                        }
                        break;
                    // Cross-border servers use server_dida.html with the same IP, bandwidth and
                    // flow variables. No separate CPU/memory price rows are loaded.
                    case CommonLib.Enums.ClassType.服务器_跨境:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/server_dida.html");
                        Model.IDC_TTS TTSmodel = new BLL.IDC_TTS().GetModel(tempValue);
                        if (TTSmodel.Diy)
                        {
                            foreach (Model.ProductPrice plist in priceList)
                            {
                                if (plist.ArtType == (int)Web.Lib.ArtType.IPPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置IP比例①-->", "var IpMonPrice=" + plist.MonPrice + ";var IpThreePrice=" + plist.ThPrice + ";var IpHalfPricce=" + plist.HfPrice + ";var IpTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.BWPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置带宽带比例-->", "var BWMonPrice=" + plist.MonPrice + ";var BWThreePrice=" + plist.ThPrice + ";var BWHalfPricce=" + plist.HfPrice + ";var BWTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.FlowPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置流量价格比例-->", "var FlowMonPrice=" + plist.MonPrice + ";var FlowThreePrice=" + plist.ThPrice + ";var FlowHalfPricce=" + plist.HfPrice + ";var FlowTwoPrice=" + plist.YearPrice + ";");
                                }
                            }
                            strHtml = strHtml.Replace("<!--CpuOpition-->", "").Replace("<!--MemoryOption-->", "");
                        }
                        else
                        {
                            string test = CommonLib.Helper.strCut(strHtml, "<!--CpuOpition-->", "<!--MemoryOption-->", 1);
                            strHtml = strHtml.Replace(test, "");
                        }
                        break;
                    // Rented servers use server_ZY.html. Diy templates also get disk and memory
                    // select lists built from the IDC_SATA and IDC_DDR rows whose prodid is this
                    // rental template's id.
                    case CommonLib.Enums.ClassType.服务器_租用:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/server_ZY.html");
                        Model.IDC_Rent RENTmodel = new BLL.IDC_Rent().GetModel(tempValue);
                        if (RENTmodel.Diy)
                        {
                            foreach (Model.ProductPrice plist in priceList)
                            {
                                if (plist.ArtType == (int)Web.Lib.ArtType.IPPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置IP比例①-->", "var IpMonPrice=" + plist.MonPrice + ";var IpThreePrice=" + plist.ThPrice + ";var IpHalfPricce=" + plist.HfPrice + ";var IpTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.BWPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置带宽带比例-->", "var BWMonPrice=" + plist.MonPrice + ";var BWThreePrice=" + plist.ThPrice + ";var BWHalfPricce=" + plist.HfPrice + ";var BWTwoPrice=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.FlowPrice)
                                {
                                    strHtml = strHtml.Replace("<!--设置流量价格比例-->", "var FlowMonPrice=" + plist.MonPrice + ";var FlowThreePrice=" + plist.ThPrice + ";var FlowHalfPricce=" + plist.HfPrice + ";var FlowTwoPrice=" + plist.YearPrice + ";");
                                }
                            }
                            //填充信息
                            strHtml = strHtml.Replace("<!--硬盘选择-->", new BLL.IDC_SATA().GetSelectList("where prodid="+RENTmodel.id,0));
                            // The memory select is filled the same way as the disk select above,
                            // from rows tied to the same rental id.
                            strHtml = strHtml.Replace("<!--内存选择-->", new BLL.IDC_DDR().GetSelectList("where prodid="+RENTmodel.id,0));
                            strHtml = strHtml.Replace("<!--CpuOpition-->", "").Replace("<!--MemoryOption-->", "");
                        }
                        else
                        {
                            string test = CommonLib.Helper.strCut(strHtml, "<!--CpuOpition-->", "<!--MemoryOption-->", 1);
                            strHtml = strHtml.Replace(test, "");
                        }
                        break;
                    case CommonLib.Enums.ClassType.域名信息:
                        // tempValue equals the request id here, so this loads the same DomainList
                        // row already checked above.
                        Model.DomainList domainmodel = new BLL.DomainList().GetModel(tempValue);

                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/domain.html");
                        // Country.国外不开放 is passed as its integer string both to build the region
                        // script and as both values for the region select.
                        string country = Web.Lib.CityHelper.GetCTScript(((int)Web.Lib.Country.国外不开放).ToString());
                        strHtml = strHtml.Replace("<!--CT-->", country);//地区
                        strHtml = strHtml.Replace("<!--CTHtml-->", Web.Lib.CityHelper.GetCTSelect(((int)Web.Lib.Country.国外不开放).ToString(), ((int)Web.Lib.Country.国外不开放).ToString(), ""));
                        strHtml = strHtml.Replace("<!--DN-->", domainmodel.DomainRoot);

                        // The API select is named "layer" and lists APISetting entries for the
                        // domain use type.
                        string apiSelect = new BLL.APISetting().GetSelectList("layer", (int)CommonLib.API.APIUseType.域名);
                        strHtml = strHtml.Replace("<!--APISelect-->", apiSelect);
                        // Each of the three font blocks is kept only for its one matching
                        // domain-root literal and cut otherwise. Since the literals differ, at
                        // most one block survives in any form.
                        if (domainmodel.DomainRoot != "测试解析.cn")
                        {
                            string part1 = CommonLib.Helper.strCut(strHtml, "<font id=\"dnsfont\">", "</font>", 1);
                            strHtml = strHtml.Replace(part1, "");
                        }
                        if (domainmodel.DomainRoot != "测试解析.测试解析.cn")
                        {
                            string part1 = CommonLib.Helper.strCut(strHtml, "<font id=\"dnsOnefont\">", "</font>", 1);
                            strHtml = strHtml.Replace(part1, "");
                        }
                        if (domainmodel.DomainRoot != "测试解析.中国.cn")
                        {
                            string part1 = CommonLib.Helper.strCut(strHtml, "<font id=\"dnsOnefontE\">", "</font>", 1);
                            strHtml = strHtml.Replace(part1, "");
                        }
                        break;
                    // Mail, FTP and dedicated-server forms are static templates; only the date
                    // token at the end is filled in.
                    case CommonLib.Enums.ClassType.邮局服务:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/youju.html");
                        break;
                    case CommonLib.Enums.ClassType.FTP服务:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/ftp.html");
                        break;
                    case CommonLib.Enums.ClassType.独立服务器:
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/server_duli.html");
                        break;
                    case CommonLib.Enums.ClassType.虚拟主机:
                        // Virtual hosts use host.html. Diy templates get the hostdiy.html fragment
                        // appended, filled with price variables.
                        Model.HostTemp hostmodel = new BLL.HostTemp().GetModel(tempValue);
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/host.html");
                        if (hostmodel.Diy)
                        {
                            string cusTemp = Web.Lib.Fast.GetFileString("/Template/buyas/_cuscontent/hostdiy.html");
                            // The extra rows use PriceType.服务器 and are keyed by the host template
                            // id.
                            priceList = ppModelBLL.GetModelList("PriceId=" + tempValue + " and AgentUserId=" + useragent + " and PriceType=" + (int)Web.Lib.PriceType.服务器 + " and UserGrade=" + member.UserGrade);
                            foreach (Model.ProductPrice plist in priceList)
                            {
                                // Each ArtType has its own marker, even though every one writes
                                // the same variable names mon, three, half and year.
                                if (plist.ArtType == (int)Web.Lib.ArtType.HostSpacePrice)
                                {
                                    cusTemp = cusTemp.Replace("<!--hostsppm-->", "var mon=" + plist.MonPrice + ";var three=" + plist.ThPrice + ";var half=" + plist.HfPrice + ";var year=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.HostIISPrice)
                                {
                                    cusTemp = cusTemp.Replace("<!--pmjgjs-->", "var mon=" + plist.MonPrice + ";var three=" + plist.ThPrice + ";var half=" + plist.HfPrice + ";var year=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.HostvPathPrice)
                                {
                                    cusTemp = cusTemp.Replace("<!--pmjszd-->", "var mon=" + plist.MonPrice + ";var three=" + plist.ThPrice + ";var half=" + plist.HfPrice + ";var year=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.HostBWPrice)
                                {
                                    cusTemp = cusTemp.Replace("<!--pmgjdk-->", "var mon=" + plist.MonPrice + ";var three=" + plist.ThPrice + ";var half=" + plist.HfPrice + ";var year=" + plist.YearPrice + ";");
                                }
                                else if (plist.ArtType == (int)Web.Lib.ArtType.HostFlowPrice)
                                {
                                    cusTemp = cusTemp.Replace("<!--pmllgjdk-->", "var mon=" + plist.MonPrice + ";var three=" + plist.ThPrice + ";var half=" + plist.HfPrice + ";var year=" + plist.YearPrice + ";");
                                }
                            }
                            // The Diy fragment is appended after the whole template, not placed at
                            // a marker.
                            strHtml += cusTemp;
                        }
                        break;
                    case CommonLib.Enums.ClassType.积分商品:
                        // ShopTemp is read by tempValue, which for products is the product's
                        // TempId.
                        Model.ShopTemp shopTempModel = new BLL.ShopTemp().GetModel(tempValue);//积分商城的ID即为模板的ID
                        strHtml = Web.Lib.Fast.GetFileString("/Template/buyas/static/shop.html");
                        // Date-priced goods get the date choices wrapped in a "tgift" select, and
                        // the price marker gets text saying they cannot be bought directly.
                        if (shopTempModel.IsDatePro)//是否按日期付费
                        {
                            dateExtra = "<select name=\"tgift\">" + dateExtra + "</select>";
                            strHtml = strHtml.Replace("<!--MariPrice-->", "<!--MariPrice-->不能直接购买");
                        }
                        else
                        {
                            // Otherwise the tgift choice is fixed by a hidden input with value 1.
                            // The shown amount is ppModel.MonPrice rounded to 2 decimals, while
                            // the price marker shows the template price rounded to whole units
                            // plus its currency.
                            dateExtra = Math.Round(ppModel.MonPrice, 2) + "元/年<input type=\"hidden\" name=\"tgift\" value=\"1\" check-digit=\"0+\"/>";
                            strHtml = strHtml.Replace("<!--MariPrice-->", "<p>" + Math.Round(shopTempModel.Price, 0) + shopTempModel.Currency + "</p>");
                        }
                        //属性值
                        List<Web.Lib.Shop.ProAttr> pAttr = Web.Lib.Shop.Helper.StringToListProAttr(shopTempModel.Attr);
                        // strCut with mode 2 returns the repeatable attribute row between the sbc
                        // and sec markers. That row is copied once per attribute, with the name
                        // and value placeholder tokens replaced.
                        string testAttr = CommonLib.Helper.strCut(strHtml, "<!--sbc-->", "<!--sec-->", 2);
                        string attrContent = "";
                        foreach (Web.Lib.Shop.ProAttr PA in pAttr)
                        {
                            attrContent += testAttr.Replace("$$配置ciCI4AANJc1lzapzJ0AAblrpFfLM766.jpg$$", PA.AttrName).Replace("$$ciCI4AANJc1lzapzJ0AAblrpFfLM619_620.jpg$$", PA.AttrValue);
                        }
                        // The whole marked block, markers included, is replaced by the joined
                        // rows, so a template with no attributes loses the sample row.
                        strHtml = strHtml.Replace("<!--sbc-->" + testAttr + "<!--sec-->", attrContent);
                        //用户属性值
                        List<Web.Lib.Shop.UserAttr> UserAttr = Web.Lib.Shop.Helper.StringToListUserAttr(shopTempModel.UserAttr);
                        // The user-attribute row between the uac and uec markers is repeated the
                        // same way, with the value slot holding generated inputs.
                        string testUserAttr = CommonLib.Helper.strCut(strHtml, "<!--uac-->", "<!--uec-->", 2);
                        string UserAttrContent = "";
                        foreach (Web.Lib.Shop.UserAttr UA in UserAttr)
                        {
                            // Choice values are separated by '|'. For example, "A|B" gives two
                            // inputs with values A and B, all sharing the attribute name so they
                            // form one group.
                            string[] UAValue = UA.AttrValue.Split('|');
                            string html = "";
                            // Single-choice attributes become radio buttons, multiple-choice ones
                            // become checkboxes, and input attributes become one text box
                            // pre-filled with the whole AttrValue. Any other type adds nothing.
                            switch (UA.UAT)
                            {
                                case Web.Lib.Shop.UserAttrType.单选:
                                    foreach (string UAV in UAValue)
                                    {
                                        html += "<div class=\"w3\"><input type=\"radio\" value=\"" + UAV + "\" name=\"" + UA.AttrName + "\">" + UAV;
                                    }
                                    UserAttrContent += testUserAttr.Replace("$$配置ciCI4AANJc1lzapzJ0AAblrpFfLM766.jpg$$", UA.AttrName).Replace("$$ciCI4AANJc1lzapzJ0AAblrpFfLM619_620.jpg$$", html);
                                    break;
                                case Web.Lib.Shop.UserAttrType.复选:
                                    foreach (string UAV in UAValue)
                                    {
                                        html += "<div class=\"w3\"><input type=\"checkbox\" name=\"" + UA.AttrName + "\" value=\"" + UAV + "\">" + UAV;
                                    }
                                    UserAttrContent += testUserAttr.Replace("$$配置ciCI4AANJc1lzapzJ0AAblrpFfLM766.jpg$$", UA.AttrName).Replace("$$ciCI4AANJc1lzapzJ0AAblrpFfLM619_620.jpg$$", html);
                                    break;
                                case Web.Lib.Shop.UserAttrType.输入:
                                    html = "<div class=\"w3\"><input type=\"text\" name=\"" + UA.AttrName + "\" value=\"" + UA.AttrValue + "\">";
                                    UserAttrContent += testUserAttr.Replace("$$配置ciCI4AANJc1lzapzJ0AAblrpFfLM766.jpg$$", UA.AttrName).Replace("$$ciCI4AANJc1lzapzJ0AAblrpFfLM619_620.jpg$$", html);
                                    break;
                                default: break;
                            }
                        }
                        // The marked user-attribute block is replaced by the generated rows, as
                        // with the product attributes.
                        strHtml = strHtml.Replace("<!--uac-->" + testUserAttr + "<!--uec-->", UserAttrContent);
                        break;
                    default: break;
                }
                // The date select, hidden gift input or empty string goes into the date token
                // last, after every class-specific change has been made.
                strHtml = strHtml.Replace("$$ciCI4AANJc1lzapzJ0AAblrpFfLM767.jpg$$", dateExtra);//日期类型或赠送
                Web.Lib.Fast.ShowMsg(strHtml);
            }
        }

        /// <summary>
        /// 获取模板选择表单
        /// </summary>
        private void GetTempSelect()
        {
            int classInt = CommonLib.GetRequest.GetInt32("classid", CommonLib.Method.Get, 0);
            //divid
            string divid = CommonLib.GetRequest.GetString("divid", CommonLib.Method.Get, "upmsg");
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            // classid is converted to ClassType the same way as in Check_Temp, and id is passed
            // through to Web.Lib.Fast.GetTempSelect as the selected template.
            string selectHtml = Web.Lib.Fast.GetTempSelect(((CommonLib.Enums.ClassType)Enum.Parse(typeof(CommonLib.Enums.ClassType), classInt.ToString())), id);
            // divid, which defaults to "upmsg", is attribute-encoded before it is used as both the
            // id and the name of the wrapping select.
            string dividAttr = HttpUtility.HtmlAttributeEncode(divid);
            selectHtml = "<select id=\"" + dividAttr + "\" name=\"" + dividAttr + "\">" + selectHtml + "</select>";
            Web.Lib.Fast.ShowMsg(selectHtml);
        }
        /// <summary>
        /// 检查金额密匙
        /// </summary>
        private void CheckMoneyCard()
        {
            string CardString = CommonLib.GetRequest.GetString("MoneyKey", CommonLib.Method.Get, "");
            // A card number must be exactly 16 characters of uppercase letters and digits, such as
            // "AB12CD34EF56GH78". Lowercase input fails this check.
            if (!new System.Text.RegularExpressions.Regex(@"^[A-Z0-9]{16}$").IsMatch(CardString))
            {
                Web.Lib.Fast.ShowMsg(ErrMsg + "充值卡号不符合规则");
            }
            BLL.MoneyCard bllMoneyCard = new BLL.MoneyCard();
            // The card number has its quotes doubled before it is looked up by CardNO.
            Model.MoneyCard MC = bllMoneyCard.GetModel("CardNO = '" + CardString.Replace("'", "''") + "'");
            if (MC == null)
            {
                Web.Lib.Fast.ShowMsg(ErrMsg + "充值卡不存在");
            }
            else
            {
                // Expiry is compared with the server's local time. The expired, used and valid
                // messages are checked in that order, and nothing returns between them.
                if (MC.ExpireTime<DateTime.Now)
                {
                    Web.Lib.Fast.ShowMsg(ErrMsg + "充值卡已过期");
                }
                if (MC.IsUsed)
                {
                    Web.Lib.Fast.ShowMsg(ErrMsg + "充值卡已被使用");
                }
                // The card amount is rounded to 2 decimals and follows the TrueMsg prefix.
                Web.Lib.Fast.ShowMsg(TrueMsg + "充值卡金额为" + Math.Round(MC.CardMoney, 2) + "元");
            }
        }
        /// <summary>
        /// Returns false, so ASP.NET creates a new handler for each request. This keeps the
        /// per-request fields filled by the constructor from being shared between requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Reads the request before ProcessRequest runs, so every field reflects the current query
        /// string.
        /// </summary>
        public global()
        {
            // The cross-domain setup runs first, before any field is read or any branch writes
            // output.
            Web.Lib.CrossDomainClass.CrossDomain();
            AgentUserId = BLL.SysApplication.AgentUser();
            // Action, Id and UpAction come only from GET parameters; values posted in a form body
            // are not read here.
            Action = CommonLib.GetRequest.GetString("action", CommonLib.Method.Get, "");
            Id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            // The two prefixes are fixed strings set once per instance and are put in front of
            // check replies.
            ErrMsg = "FLAG_ERROR:";
            TrueMsg = "FLAG_TRUE:";
            UpAction = CommonLib.GetRequest.GetString("upaction", CommonLib.Method.Get, "");
        }
    }
}
