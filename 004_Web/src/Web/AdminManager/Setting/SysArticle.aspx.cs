/*
 * Admin page for an agent's fixed system articles, one per SysArticleType member. The default view
 * first creates any missing article for the current agent, then lists each with an edit link. That
 * link's id is the article type rather than the row id. Edit looks the article up by that type
 * and, on POST, saves the posted content through Bind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using CommonLib;
using Web.Lib;

namespace Web.AdminManager.Setting
{
    public class SysArticle : PageBase
    {
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected string ShowList = "";
        protected BLL.SysArticle bsa = new BLL.SysArticle();
        protected Model.SysArticle msa = new Model.SysArticle();
        protected HtmlGenericControl ui_Edit;
        protected HtmlGenericControl ui_List;
        /// <summary>
        /// Only content and owner are set; SysArticleType and id keep whatever the model already
        /// holds.
        /// </summary>
        protected void Bind()
        {
            msa.ArtContent = GetRequest.GetString("ArtContent", Method.Post, "");
            msa.AgentUserId = AgentUserId;
        }

        protected void Edit()
        {
            this.ui_Edit.Visible = true;
            msa = bsa.GetModel("SysArticleType=" + GetRequest.GetInt32("id", Method.Get, 0) + " and AgentUserId=" + AgentUserId);
            if (Request.HttpMethod.ToLower() == "post")
            {
                Bind();
                bsa.Update(msa);

                // Redirects to the full URL, query string included, so the browser returns to the
                // same edit form.
                Web.Lib.Fast.ShowMsg("操作成功!", "主人,系统文章成功修改!", Request.Url.ToString());
            }
        }

        protected void Default()
        {
            this.ui_List.Visible = true;

            /*检测栏目*/
            foreach (string t in Enum.GetNames(typeof(Enums.SysArticleType)))
            {
                // sat is the member's value taken through GetHashCode, compared against the stored
                // SysArticleType column.
                int sat = ((Enums.SysArticleType)Enum.Parse(typeof(Enums.SysArticleType), t)).GetHashCode();
                int RecodCount = bsa.GetRecordCount("SysArticleType=" + sat + " and AgentUserId=" + AgentUserId);
                if (RecodCount <= 0)
                {
                    msa = new Model.SysArticle();
                    // On a GET no ArtContent is posted, so the seeded record starts with empty
                    // content.
                    Bind();
                    msa.SysArticleType = sat;
                    bsa.Add(msa);
                }
            }
            DataRowCollection sdrs = bsa.GetList("AgentUserId=" + AgentUserId).Tables[0].Rows;
            foreach (DataRow sdr in sdrs)
            {
                ShowList += "<div class='clearfloat' style='margin-bottom:5px;'>";
                ShowList += "<label for='textfield' class='field' style='width:180px;'>" + (Enum.Parse(typeof(Enums.SysArticleType), sdr["SysArticleType"].ToString())) + "：</label>";
                // The link passes the article type as id, which Edit uses as its SysArticleType
                // filter.
                ShowList += " <span class='tx'><a href='SysArticle.aspx?ac=edit&id=" + sdr["SysArticleType"] + "'>修改</a></span></div>";
            }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string Action = GetRequest.GetString("ac", Method.Get, "");
            switch (Action)
            {
                case "edit":
                    Edit();
                    break;

                default:
                    this.Default();
                    break;
            }
        }
    }
}
