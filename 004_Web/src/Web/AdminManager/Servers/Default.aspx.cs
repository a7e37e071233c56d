/*
 * Runs an admin page for listing, ordering, adding, editing and deleting server records, along
 * with each server's script mappings and per-user-grade prices. Page_Load switches on the Action
 * query value. Edit and Add copy posted form values into the shared ms model through BindModel,
 * save it, then call BindScriptMaps and BindProductPrice once for each of six price kinds. Changes
 * to server records and script mappings happen only when AgentUserId equals 1, but in Edit any
 * agent can save prices. DefaultAction fills ShowList with table rows, and GetInputStr builds
 * editable rows for a server's script mappings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Web.Lib;
using CommonLib;

namespace Web.AdminManager.Servers
{
    public class Default : PageBase
    {
        protected string ShowList;
        protected Model.Servers ms = new Model.Servers();
        protected BLL.Servers bs = new BLL.Servers();
        /// <summary>
        /// Read from the query string when the page object is created; when it is missing, the
        /// empty default falls to the default case in Page_Load.
        /// </summary>
        protected string Action = GetRequest.GetString("Action", Method.Get, "");
        protected string ScriptInputStr = "";
        protected BLL.ScriptMaps bsm = new BLL.ScriptMaps();

        /// <summary>
        /// A value of 1 is checked throughout this page before deleting, reordering, adding or
        /// changing server and script-mapping data.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        /// <summary>
        /// Reused by BindProductPrice: first it holds the existing price rows, then the stale rows
        /// to delete.
        /// </summary>
        protected List<Model.ProductPrice> lmp = new List<Model.ProductPrice>();
        protected BLL.ProductPrice bpp = new BLL.ProductPrice();

        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_Default;


        //绑定脚本映射数据
        protected void BindScriptMaps(int ServerId)
        {
            // Each array is taken from repeated form fields, and the loop below reads all three
            // with the same index i.
            string[] extension = Request.Params.GetValues("Extension[]")    , tfVerbs = Request.Params.GetValues("tfVerbs[]"), ExtensionScriptProcessor = Request.Params.GetValues("ExtensionScriptProcessor[]");
            string maxid = "";

            if (extension == null || extension.Length <= 0)
            {
                Fast.ShowMsg("", "未选任何脚本映射!", Request.Path);
            }

            for (int i = 0; i < extension.Length; i++)
            {
                Model.ScriptMaps ModelScriptMaps = new Model.ScriptMaps();
                // Lower-cased before saving, so ".ASPX" is stored and treated as ".aspx".
                ModelScriptMaps.Extension = extension[i].ToLower();
                bool Bind = true;
                // An .aspx mapping stores the checked .NET versions instead of a script processor
                // and verbs.
                if (extension[i].ToLower() == ".aspx")
                {
                    string[] chkdotnet = Request.Params.GetValues("chkdotnet[]");
                    if (chkdotnet != null)
                    {
                        string dotnetStr = "";
                        foreach (string dn in chkdotnet)
                        {
                            dotnetStr += dn + ",";
                        }
                        // Joins the checked versions with commas, for example two checked boxes
                        // give "ASP.NET_v2.0.50727.0,ASP.NET_v4.0.30319".
                        ModelScriptMaps.DotNetEdition = dotnetStr.TrimEnd(',');
                        ModelScriptMaps.Flags = 1;
                    }
                    else
                    {
                        // With no version checked, the .aspx mapping is not saved and its id stays
                        // out of maxid.
                        Bind = false;
                    }
                }
                else
                {
                    // A row with an empty processor or empty verbs is skipped.
                    if (!string.IsNullOrEmpty(ExtensionScriptProcessor[i]) && !string.IsNullOrEmpty(tfVerbs[i]))
                    {
                        ModelScriptMaps.ScriptProcessor = ExtensionScriptProcessor[i];
                        ModelScriptMaps.IncludedVerbs = tfVerbs[i];
                        ModelScriptMaps.Flags = 5;
                    }
                    else
                    {
                        Bind = false;
                    }
                }
                ModelScriptMaps.ServerId = ServerId;
                if (Bind)
                {
                    // Looks for an existing mapping for this server and extension, with single
                    // quotes doubled inside the literal. A match is updated under its own id,
                    // otherwise a new row is added. Either way the id is appended to maxid.
                    List<Model.ScriptMaps> lscriptmaps = bsm.GetModelList("ServerId=" + ServerId + " and Extension='" + extension[i].Replace("'", "''") + "'");
                    if (lscriptmaps.Count <= 0)
                        maxid += bsm.Add(ModelScriptMaps) + ",";
                    else
                    {
                        maxid += lscriptmaps[0].id + ",";
                        ModelScriptMaps.id = lscriptmaps[0].id;
                        bsm.Update(ModelScriptMaps);
                    }
                }
            }

            maxid = maxid.TrimEnd(',');
            // maxid lists the kept ids, for example "3,7,9". If nothing was bound it is empty, so
            // no deletion runs and existing mappings remain.
            if (!string.IsNullOrEmpty(maxid))
            {
                //删除未选中的
                bsm.DeleteList(maxid, 2, "ServerId=" + ServerId);
            }
        }


        /// <summary>
        /// For every user-grade class of this agent, creates or updates one price row for server Id
        /// and kind at. Posted field names join the kind, the price name and the grade id, so grade
        /// 5 with HostSpacePrice reads "HostSpacePriceYearPrice5". A missing field gives 0.
        /// </summary>
        protected void BindProductPrice(int Id, ArtType at)
        {
            lmp = GetLMPP(Id, at);
            List<Model.AllClass> lac = new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true);
            string maxid = "";
            foreach (Model.AllClass li in lac)
            {
                bool check = false;
                Model.ProductPrice mpp = new Model.ProductPrice();
                // Matches an existing row by UserGrade, and the first match wins. Without a match,
                // mpp stays a new model and is added below.
                foreach (Model.ProductPrice li1 in lmp)
                {
                    if (li1.UserGrade == li.id)
                    {
                        mpp = li1;
                        check = true;
                        break;
                    }
                }
                mpp.AgentUserId = AgentUserId;
                mpp.ArtType = (int)at;
                mpp.HfPrice = GetRequest.GetDecimal(at.ToString() + "HfPrice" + li.id, Method.Post, 0);
                mpp.MonPrice = GetRequest.GetDecimal(at.ToString() + "MonPrice" + li.id, Method.Post, 0);
                mpp.PriceId = Id;
                mpp.PriceType = (int)PriceType.服务器;
                mpp.ThPrice = GetRequest.GetDecimal(at.ToString() + "ThPrice" + li.id, Method.Post, 0);
                mpp.UserGrade = li.id;
                mpp.YearPrice = GetRequest.GetDecimal(at.ToString() + "YearPrice" + li.id, Method.Post, 0);
                if (check)
                {
                    bpp.Update(mpp);
                    maxid += mpp.id + ",";
                }
                else
                {
                    maxid += bpp.Add(mpp) + ",";
                }
            }
            maxid = maxid.TrimEnd(',');
            // If the agent has no user-grade classes, maxid stays empty and no old price rows are
            // removed.
            if (!string.IsNullOrEmpty(maxid))
            {
                //删除未选中的
                lmp = new BLL.ProductPrice().GetModelList("ArtType=" + (int)at + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)PriceType.服务器 + " and id not in(" + maxid + ")");
                foreach (Model.ProductPrice li1 in lmp)
                {
                    bpp.Delete(li1.id);
                }
            }
        }


        /// <summary>
        /// Returns every price row for this server id, kind, current agent and the server price
        /// type. BindProductPrice uses it to find rows to update.
        /// </summary>
        protected List<Model.ProductPrice> GetLMPP(int Id, ArtType at)
        {
            return bpp.GetModelList("ArtType=" + (int)at + " and PriceId=" + Id + " and AgentUserId=" + AgentUserId + " and PriceType=" + (int)PriceType.服务器);
        }




        //绑定实体
        protected void BindModel()
        {
            // Overwrites the fields of ms but never its Id, so in Edit the update still targets
            // the record loaded by GetModel.
            ms.ServerName = GetRequest.GetString("ServerName");
            ms.ServerIp = GetRequest.GetString("ServerIp");
            // Numeric fields fall back to defaults when not posted, for example port 2390, SQL
            // port 1433 and MySQL port 3306.
            ms.ServerPort = GetRequest.GetInt32("ServerPort", Method.Post, 2390);
            // The three passwords are passed through Helper.EncryptDES before they are stored on
            // the model.
            ms.ServerPass = Helper.EncryptDES(GetRequest.GetString("ServerPass"));
            // The server is enabled unless the posted value is "停用". A missing field defaults to
            // "停用", so it leaves the server disabled.
            ms.ServerState = GetRequest.GetString("ServerState", Method.Post, "停用") != "停用";
            ms.ServerInfo = GetRequest.GetString("ServerInfo");
            ms.BindIp = GetRequest.GetString("BindIp", Method.Post, "");
            ms.Server_MailUrl = GetRequest.GetString("Server_MailUrl", Method.Post, "");
            ms.Server_MailSetupPath = GetRequest.GetString("Server_MailSetupPath");
            ms.Server_phpmyadminurl = GetRequest.GetString("Server_phpmyadminurl", Method.Post, "");
            // Checkbox-style flags: any posted value other than "0" means true, and an absent
            // field means false.
            ms.DomainBindCheckBeian = GetRequest.GetString("DomainBindCheckBeian", Method.Post, "0") != "0";
            ms.Server_SQLAdmin = GetRequest.GetString("Server_SQLAdmin");
            ms.Server_SQLPwd = Helper.EncryptDES(GetRequest.GetString("Server_SQLPwd"));
            ms.Server_SQLPort = GetRequest.GetInt32("Server_SQLPort", Method.Post, 1433);
            ms.Server_SQLEdition = GetRequest.GetInt32("Server_SQLEdition", Method.Post, (int)CommonLib.Enums.SqlEdition.SQL2005);
            ms.Server_MySQLAdmin = GetRequest.GetString("Server_MySQLAdmin");
            ms.Server_MySQLPwd = Helper.EncryptDES(GetRequest.GetString("Server_MySQLPwd"));
            ms.Server_MySQLPort = GetRequest.GetInt32("Server_MySQLPort", Method.Post, 3306);
            ms.Server_MySQLDataPath = GetRequest.GetString("Server_MySQLDataPath", Method.Post, "");
            ms.Server_HostRarMax = GetRequest.GetInt32("Server_HostRarMax", Method.Post, 50);
            ms.Server_HostUnRarMax = GetRequest.GetInt32("Server_HostUnRarMax", Method.Post, 50);
            ms.Server_OpenRar = GetRequest.GetString("Server_OpenRar", Method.Post, "0") != "0";
            ms.Server_FTPFree = GetRequest.GetInt32("Server_FTPFree", Method.Post, 10);
            ms.Server_FTPMaxUp = GetRequest.GetInt32("Server_FTPMaxUp", Method.Post, 500);
            ms.Server_FTPMaxDown = GetRequest.GetInt32("Server_FTPMaxDown", Method.Post, 500);
            ms.Server_FTPSameip = GetRequest.GetInt32("Server_FTPSameip", Method.Post, 5);
            ms.Server_HostBindDomain = GetRequest.GetString("Server_HostBindDomain", Method.Post, "");
        }

        //获取脚本映射的数据
        protected string GetInputStr(int ServerId)
        {
            // A local variable, separate from the field of the same name; the HTML is returned,
            // not stored.
            string ScriptInputStr = "";

            List<Model.ScriptMaps> lscriptmaps = bsm.GetModelList("ServerId=" + ServerId);
            for (int _ci = 0; _ci < lscriptmaps.Count; _ci++)
            {
                ScriptInputStr += "<tr class=\"tr\">";
                // Stored values are HTML-encoded before they go into attribute values.
                ScriptInputStr += "<td><input type=\"text\" name=\"Extension[]\" value=\"" + HttpUtility.HtmlEncode(lscriptmaps[_ci].Extension) + "\" ";
                // The .aspx extension is made read-only. Its row shows version checkboxes instead
                // of processor and verbs inputs.
                if (lscriptmaps[_ci].Extension == ".aspx")
                    ScriptInputStr += (" readonly ");
                ScriptInputStr += (" />");
                ScriptInputStr += "</td>";

                if (lscriptmaps[_ci].Extension == ".aspx")
                {
                    // Wraps DotNetEdition in commas so only a whole item matches. For
                    // ",ASP.NET_v2.0.50727.0,ASP.NET_v4.0.30319,", the v4.0.30319 search hits
                    // while a mere prefix would not.
                    ScriptInputStr += "<td> <input type=\"checkbox\" name=\"chkdotnet[]\" value=\"ASP.NET_v2.0.50727.0\" " + ((("," + lscriptmaps[_ci].DotNetEdition + ",").IndexOf(",ASP.NET_v2.0.50727.0,") >= 0) ? "checked=\"checked\"" : "") + " />ASP.NET_v2.0.50727.0";
                    ScriptInputStr += "     <input type=\"checkbox\" name=\"chkdotnet[]\" value=\"ASP.NET_v4.0.30319\" " + ((("," + lscriptmaps[_ci].DotNetEdition + ",").IndexOf(",ASP.NET_v4.0.30319,") >= 0) ? "checked=\"checked\"" : "") + " />ASP.NET_v4.0.30319";
                    ScriptInputStr += "     <input type=\"checkbox\" name=\"chkdotnet[]\" value=\"ASP.NET_v4_0_30319\" " + ((("," + lscriptmaps[_ci].DotNetEdition + ",").IndexOf(",ASP.NET_v4_0_30319,") >= 0) ? "checked=\"checked\"" : "") + " />ASP.NET_v4_0_30319";
                    ScriptInputStr += "</td>";
                }
                else
                {
                    ScriptInputStr += "<td><input type=\"text\" name=\"ExtensionScriptProcessor[]\" style=\"width:250px;\" value=\"" + HttpUtility.HtmlEncode(lscriptmaps[_ci].ScriptProcessor) + "\" /></td><td width=\"140\"><input type=\"text\" name=\"tfVerbs[]\" value=\"" + HttpUtility.HtmlEncode(lscriptmaps[_ci].IncludedVerbs) + "\"> </td>";
                }
                ScriptInputStr += "</tr>";
            }

            ScriptInputStr += "";
            return ScriptInputStr;

        }



        //页面默认事件
        protected void DefaultAction()
        {
            // When agent 1 posts, each server's Orders is set from the field "order" plus its Id.
            // A missing field sets it to 0.
            if (AgentUserId == 1 && Request.HttpMethod.ToLower() == "post")
            {
                List<Model.Servers> ls = bs.GetModelList("");
                foreach (Model.Servers li in ls)
                {
                    li.Orders = GetRequest.GetInt32("order" + li.Id, Method.Post, 0);
                    bs.Update(li);
                }
                Fast.ShowMsg("成功", "排序操作成功！", Request.Path);
 
            }

            UI_Default.Visible = true;
            // Rows are listed by Orders in ascending order, so the numbers saved above set the
            // display order.
            List<Model.Servers> l = (new BLL.Servers()).GetModelList("", -1, "", "Orders asc");
            for (int _ci = 0; _ci < l.Count; _ci++)
            {
                ShowList += "<tr class=\"tr\">";
                ShowList += "<td class=\"td\">" + HttpUtility.HtmlEncode(l[_ci].ServerName) + "</td>";
                ShowList += "<td class=\"td\">" + HttpUtility.HtmlEncode(l[_ci].ServerIp) + "</td>";
                ShowList += "<td class=\"td\">" + (l[_ci].ServerState ? "启用" : "停用") + "</td>";
                // The input name matches the "order" plus Id field read in the post branch above.
                ShowList += "<td class=\"td\"><input type=\"text\" name=\"order" + l[_ci].Id + "\" value=\"" + l[_ci].Orders + "\" /></td>";
                // The delete link appears only for agent 1 and asks for confirmation first.
                ShowList += "<td class=\"td\"><a href=\"?Action=Edit&Id=" + l[_ci].Id + "\">编辑</a>" + (AgentUserId == 1 ? " <a href = \"?Action=Delete&Id=" + l[_ci].Id + "\" onClick= \"return confirm('确定要删除吗？');\">删除</a>" : "") + "</td>";
                ShowList += "</tr>"; 
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Taken from the query string, and 0 when absent.
            int Id = GetRequest.GetInt32("Id", Method.Get, 0);//当前记录id
            int _ServerId;

            switch (Action)
            {
                case "Delete":
                    // For other agents the Delete case does nothing and no list is built.
                    if (AgentUserId == 1)
                    {
                        bs.Delete(Id);
                        Fast.ShowMsg("成功", "删除成功!", Request.Path);
                    }
                    break;
                case "Edit":
                    UI_Edit.Visible = true;
                    ms = bs.GetModel(Id);
                    if (ms == null) { Fast.ShowMsg("失败", "记录不存在", Request.Path); }
                    if (Request.HttpMethod.ToLower() == "post")
                    {
                        // Other agents skip the server and script-mapping updates but still save
                        // their own prices below.
                        if (AgentUserId == 1)
                        {
                            BindModel();
                            bs.Update(ms);
                            BindScriptMaps(ms.Id); 
                        }
                        // The six price kinds are saved one after another, each scoped to the
                        // current AgentUserId.
                        BindProductPrice(ms.Id, ArtType.HostSpacePrice);
                        BindProductPrice(ms.Id, ArtType.HostvPathPrice);
                        BindProductPrice(ms.Id, ArtType.HostIISPrice);
                        BindProductPrice(ms.Id, ArtType.HostBWPrice);
                        BindProductPrice(ms.Id, ArtType.HostFlowPrice);
                        BindProductPrice(ms.Id, ArtType.MailNumPrice);
                        Fast.ShowMsg("成功", "编辑成功!", Request.Path);
                    }
                    break;
                case "Add":
                    UI_Edit.Visible = true;
                    // A post from any agent other than 1 just shows the empty edit form.
                    if (Request.HttpMethod.ToLower() == "post"&&AgentUserId==1)
                    {
                        BindModel();
                       // The id returned by Add becomes the ServerId for script mappings and the
                       // PriceId for prices, so the server must be added before they are.
                       _ServerId = bs.Add(ms);
                        BindScriptMaps(_ServerId); 

                        BindProductPrice(_ServerId, ArtType.HostSpacePrice);
                        BindProductPrice(_ServerId, ArtType.HostvPathPrice);
                        BindProductPrice(_ServerId, ArtType.HostIISPrice);
                        BindProductPrice(_ServerId, ArtType.HostBWPrice);
                        BindProductPrice(_ServerId, ArtType.HostFlowPrice);
                        BindProductPrice(_ServerId, ArtType.MailNumPrice);
                        Fast.ShowMsg("成功", "添加成功!", Request.Path);
                    }
                    break;
                default:
                    DefaultAction();
                    break;
            }
        }
    }
}
