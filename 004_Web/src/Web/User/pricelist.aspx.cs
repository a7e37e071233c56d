/*
 * Fills the pricelist.htm template with three lists: the domains, up to four 外贸服务 products and
 * every product (the DomainList and Product tables carry no grade or agent column).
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
            DataRowCollection cData = cBll.GetList("", -1, "", "Orders ASC").Tables[0].Rows;
            th.Put("DomainList", cData);

            BLL.Product caseBll = new BLL.Product();
            cData = caseBll.GetList("*", 4, "ClassType = " + (int)CommonLib.Enums.ClassType.外贸服务, "id desc").Tables[0].Rows;
            th.Put("GendProduct", cData);

            cData = caseBll.GetList("*", -1, "", "Orders ASC").Tables[0].Rows;
            th.Put("AllProduct", cData);

            th.Display("pricelist.htm");

        }
    }
}
