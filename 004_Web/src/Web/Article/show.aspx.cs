/*
 * Shows one article found by SName or numeric id, counts the view, and lists up to 30 articles of
 * the same agent from its class.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Article
{
    public class show : Web.Lib.PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //得到参数
            string Id = CommonLib.GetRequest.GetString("Id", CommonLib.Method.Get, "");
            BLL.Article bll = new BLL.Article();
            Model.Article model = new Model.Article();
            // An Id matching Regex_SName is looked up as SName text; anything else is parsed as an
            // int, defaulting to 0.
            if (new System.Text.RegularExpressions.Regex(CommonLib.RegexString.Regex_SName).IsMatch(Id))
            {
                model = bll.GetModel("SName='" + Id + "'");
            }
            else
            {
                model = bll.GetModel(CommonLib.ToObj.GetInt32(Id, 0));
            }
            if (model == null)
                Web.Lib.Fast.ShowMsg("提示", Web.Lib.WebErr.参数错误.ToString(), "/");
            th.Put("Article", model);
            //更新阅读次数
            model.ReadCount = model.ReadCount + 1;
            bll.Update(model);
            BLL.AllClass allClass = new BLL.AllClass();
            Model.AllClass @class = allClass.GetModel(model.ClassId);
            th.Put("Class", @class);
            th.Put("ClassArray", allClass.GetList("ClassType=" + ((int)CommonLib.Enums.ClassType.文章).ToString()).Tables[0].Rows);
            // Related articles are limited to ClassId values in the class's ChildStr list.
            th.Put("_list", bll.GetList("", 30, "AgentUserId=" + AgentUserId + " and ClassId in(" + @class.ChildStr + ")", "id asc,Addtime desc").Tables[0].Rows);
            th.Display(WebTemplate.Article_info);
        }
    }
}
