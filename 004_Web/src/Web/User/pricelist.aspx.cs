/*
 * Fills the pricelist.htm template with three lists: domains and up to four 外贸服务 products limited
 * to the member's UserGrade and AgentUserId, plus every product for that grade without the agent
 * filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Web;

namespace Web.User
{
    /// <summary>
    /// 商品价格页
    /// </summary>
    public class pricelist : Web.Lib.MemberInfo
    {
        #region Web窗体设计器生成的代码
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        #endregion WEB=
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.DomainList cBll = new BLL.DomainList();
            // Domains are ordered by Sequence ascending.
            DataRowCollection cData = cBll.GetList("", -1, "LimitUserGradeID=" + UserGrade + " AND AgentUserId=" + AgentUserId + "", "Sequence ASC").Tables[0].Rows;
            th.Put("DomainList", cData);

            BLL.Product caseBll = new BLL.Product();
            // Newest first by Addtime, and the "TOP 4" argument limits the list to four rows.
            cData = caseBll.GetList("TOP 4", -1, "LimitUserGradeID=" + UserGrade + " and ClassID = " + (int)CommonLib.Enums.ClassType.外贸服务 + " AND AgentUserId=" + AgentUserId + "", "Addtime desc").Tables[0].Rows;
            th.Put("GendProduct", cData);

            // Only the grade is filtered here, so products of every agent appear.
            cData = caseBll.GetList("*", -1, "LimitUserGradeID=" + UserGrade, "Sequence ASC").Tables[0].Rows;
            th.Put("AllProduct", cData);

            th.Display("pricelist.htm");

        }
    }
}
