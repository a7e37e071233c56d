/*
 * Renders the domain purchase page, listing the domain prices for the current reseller and
 * customer grade next to the latest published articles.
 */
using BLL;
using CommonLib;
using Model;
using System;
using Web.Lib;

namespace Web.Domain
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            BLL.DomainList bndlist = new BLL.DomainList();
            // Rows are ordered cheapest first, then by domain type id descending, then shortest
            // term first.
            th.Put("list", bndlist.GetList("v_DomainBuy", -1, "AgentUserId  = " + AgentUserId + " and UserGrade=" + UserGrade + "", "NewMoney asc,typeid desc,BuyTimeLength asc", "").Tables[0].Rows);

            BLL.Article bll = new BLL.Article();
            th.Put("alist", bll.GetList("", 30, "", "id desc").Tables[0].Rows);


            th.Display("Domain/buy.html");
        }
    }
}
