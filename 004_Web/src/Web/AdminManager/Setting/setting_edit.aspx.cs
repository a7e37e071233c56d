/*
 * Manages page templates: it lists them, registers a new one from a folder, shows one template's
 * ad places, applies one to the current agent and deletes one. The constructor reads Action from
 * the query string, and Page_Load switches on it. Add reads the folder's ad_setting.ini file,
 * stores the template, and then creates one AdPlace row per entry in its placelist value, linked
 * to the new template id. SetTemp points the current agent's Setting row at a template and clears
 * that agent's cached settings. Add, Del and the delete link in the list are limited to
 * AgentUserId 1.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Web.Lib;
using System.Data;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using CommonLib;
using System.Web.SessionState;
using Model;
using Newtonsoft.Json;

namespace Web.AdminManager.Setting
{
    public class Template : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the table rows that DefaultAction builds for the list view.
        /// </summary>
        protected string ShowList;

        #region 全局变量
        protected string Action;
        protected int AgentUserId;
        protected BLL.Template bt;
        

        protected Model.Template temp;
        /// <summary>
        /// Holds the ad place rows of the template that Detial loads.
        /// </summary>
        protected DataRowCollection AdPlaceList;

        protected HtmlGenericControl UI_AddTempSetting;
        protected HtmlGenericControl UI_Detial;
        protected HtmlGenericControl ui_Edit;
        protected HtmlGenericControl UI_List;
        protected System.Web.UI.HtmlControls.HtmlTableCell Pager;
        #endregion

        public Template()
        {
            this.ShowList = "";
            // Action is read when the page object is built, so it is already set when Page_Load
            // switches on it.
            Action = CommonLib.GetRequest.GetString("Action", Method.Get, "");
            AgentUserId = BLL.SysApplication.AgentUser();
            bt = new BLL.Template();
        }

        protected void Add()
        {
            // Any agent other than 1 gets a 404 from Fast.ShowHttpError.
            if (AgentUserId != 1)
            {
                Fast.ShowHttpError(404);
            }
            ui_Edit.Visible = true;
            if (Request.HttpMethod.ToLower() == "post")
            {
                string FloderName = CommonLib.GetRequest.GetString("tempname", Method.Post, "");
                FloderName = Helper.SafeStr(FloderName);
                if (String.IsNullOrEmpty(FloderName))
                {
                    Fast.ShowMsg("错误", "模板名称为空", "");
                }
                // The cleaned name must match an existing folder under /Templates.
                string FloderPath = Server.MapPath("/Templates/" + FloderName);
                if (Directory.Exists(FloderPath) == false)
                {
                    Fast.ShowMsg("错误", "模板不存在:" + FloderName, "");
                }
                // Single quotes are doubled so the folder name can sit inside the SQL string
                // literal, and a null name becomes an empty one.
                Model.Template t = bt.GetModel("FloderName='" + (FloderName ?? "").Replace("'", "''") + "'");
                if (t != null)
                {
                    Fast.ShowMsg("错误", "模板已经存在", "");
                }
                if (File.Exists(FloderPath + "\\ad_setting.ini") == false)
                {
                    Fast.ShowMsg("错误", "模板存在,但找不到广告位配置文件.", "");
                }
                t = new Model.Template();
                string DetialText = File.ReadAllText(FloderPath + "\\ad_setting.ini");
                // NUL characters are removed before the text is split into lines.
                DetialText = DetialText.Replace("\0", "");
                // Splits only on Environment.NewLine, so each key=value pair must end with that
                // exact sequence.
                string[] Lines = new Regex(Environment.NewLine).Split(DetialText);
                string placeList = "";
                foreach (string s in Lines)
                {
                    string[] value = s.Split(new char[] { '=' });
                    // A line must split into exactly two parts. For example, "name=a=b" gives
                    // three parts and is ignored. Keys are matched without regard to case.
                    if (value.Length == 2)
                    {
                        if (value[0].ToLower() == "name")
                        {
                            if (String.IsNullOrEmpty(value[1]))
                            {
                                Fast.ShowMsg("错误", "模板名不能为空", "");
                            }
                            t.TempName = value[1].Trim();
                        }
                        if (value[0].ToLower() == "placelist")
                        {
                            placeList = value[1].Trim();
                        }

                    }
                }
                // The preview image is expected at preview.jpg inside the template folder.
                t.TempPic = "/Templates/" + FloderName + "/preview.jpg";
                t.FloderName = FloderName;
                // The id returned by Add links every ad place created below to this template.
                int _TempID = bt.Add(t);
                BLL.AdPlace BAP = new BLL.AdPlace();

                if (String.IsNullOrEmpty(placeList) == false)
                {
                    // Each entry has the form name@index@size@plural. For example,
                    // "Top@1@300x200@0,Side@2@120x60@1" creates two places. The first is not
                    // plural, because only "0" means false, and the second is plural. An entry
                    // needs all four parts, since ss[1] to ss[3] are read directly.
                    string[] AdPlaceInfoArr = placeList.Split(new char[] { ',' });
                    foreach (string s in AdPlaceInfoArr)
                    {
                        string[] ss = s.Split(new char[] { '@' });
                        // Looks for a place with the same index in the new template. Two entries
                        // with the same index therefore fail on the second one, after the first
                        // has already been added.
                        Model.AdPlace ap = BAP.GetModel("placeIndex=" + CommonLib.ToObj.GetInt32(ss[1], 0) + " and TemplateID=" + _TempID);
                        if (ap != null)
                        {
                            Fast.ShowMsg("错误", "添加模版失败,已经有相同的广告位!", Request.Path);
                        }
                        ap = new AdPlace();
                        ap.PlaceName = ss[0];
                        ap.PlaceIndex = CommonLib.ToObj.GetInt32(ss[1], 0);
                        ap.TemplateId = _TempID;
                        ap.PicSizeInfo = ss[2];
                        ap.IsPlural = ss[3] == "0" ? false : true;
                        BAP.Add(ap);

                    }
                }
                Fast.ShowMsg("成功", "添加成功", Request.Path);
            }
        }
        protected void SetTemp()
        {
            BLL.Setting bs = new BLL.Setting();
            int TempID = CommonLib.GetRequest.GetInt32("tempid", Method.Get, 0);

            // Each agent's setting is found by its AgentUserId, and only TemplateId is changed
            // here.
            Model.Setting s = bs.GetModel("AgentUserId=" + AgentUserId);
            s.TemplateId = TempID;
            bs.Update(s);
            // The cached settings for this agent are cleared so the next read sees the new
            // TemplateId. FunctionSwitch is also reset to null.
            Web.Lib.Cache.Cache_Base.ClearActiveCache("AgentSetting_" + AgentUserId);
            Web.Lib.Cache.Cache_Base.FunctionSwitch = null;
            Fast.ShowMsg("成功", "更新成功", Request.Path); 
        }
        protected void Del()
        {
            if (AgentUserId != 1)
            {
                Fast.ShowHttpError(404);
            }
            int TempID = CommonLib.GetRequest.GetInt32("tempid", Method.Get, 0);
            // Ads are deleted first because their subquery finds ad places by TemplateId, and
            // those rows are removed in the next step. Only ads with AgentUserId 1 are deleted
            // here.
            new BLL.Ad().Delete("AdPlaceId in (select id from brabenix_AdPlace where TemplateId="+TempID+") and AgentUserId=1");
            new BLL.AdPlace().Delete("TemplateID=" + TempID);
            bt.Delete(TempID);
            Fast.ShowMsg("成功", "删除成功", Request.Path);
        }
        protected void DefaultAction()
        {
            UI_List.Visible = true;
            // The current agent's template id. Its row gets no "apply" or "delete" link.
            int tid = new BLL.Setting().GetModel("AgentUserId=" + AgentUserId).TemplateId; 
            int pagesize = 20;
            string srch = "";
            int recordCount = bt.GetRecordCount(srch);
            int[] pager = Fast.GetPagerIndex(recordCount, pagesize, "pageno");
            System.Data.DataRowCollection DataList = bt.GetListByPage(srch, " id Desc ", pager[0], pager[1]).Tables[0].Rows;
            foreach (System.Data.DataRow dr in DataList)
            {
                this.ShowList += "<tr><td class=\"tdbgall\">&nbsp;" + dr["id"] + "</td>" +
                            "<td class=\"tdbgall\">&nbsp;" + dr["tempname"] + "</td>" +
                            "<td class=\"tdbgall\">&nbsp;<img src='" + dr["temppic"] + "' width=160 height=150/></td>" +
                            "<td class=\"tdbgall\">&nbsp;" +
                            "<a href=\"?Action=Detial&amp;tempid=" + dr["id"] + "\">查看详细</a>&nbsp;" +
                            ((int)dr["id"] != tid ?
                                ("<a href=\"?Action=SetTemp&amp;tempid=" + dr["id"] + "\" >应用此模板</a> &nbsp;" +
                                (AgentUserId == 1 ? ("<a href=\"?Action=Del&amp;tempid=" + dr["id"] + "\" >删除此模板</a> ") : "")) : "") +
                            "</td></tr>"
                            ;

            }

        }

        protected void Detial()
        {
            UI_Detial.Visible = true;
            int tid = CommonLib.GetRequest.GetInt32("tempid", Method.Get, 0);
            // Fills temp and AdPlaceList for the detail panel, using the tempid from the query
            // string, which is 0 when absent.
            temp = bt.GetModel(tid);
            AdPlaceList = new BLL.AdPlace().GetList("templateid="+tid).Tables[0].Rows;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any unrecognised or empty Action shows the list. "addTempSetting" only makes its
            // panel visible.
            switch (Action)
            {
                case "Detial": { Detial(); break; }
                case "Add": { Add(); break; }
                case "SetTemp": { SetTemp(); break; }
                case "Del": { Del(); break; }
                case "addTempSetting":
                    {
                        this.UI_AddTempSetting.Visible = true; 
                        break;
                    }
                default: { DefaultAction(); break; }
            }
        }
       
    }
}
