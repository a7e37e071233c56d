using CommonLib;
using System;
using System.Collections.Generic;
using System.Data;
using Web.Lib;
namespace Web.SQL
{
    public class _default : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var bll = new BLL.Product();
            var bllClass = new BLL.AllClass();
            var ps = GetRequest.GetInt32("ps", Method.Get, 20);
            var classid = GetRequest.GetInt32("ClassID", Method.Get, 0);
            var bNews = new BLL.Article();
            th.Put("newsArt", bNews.GetList("", 30, "And Status=0 And AgentClassType=" + AgentUserId + " And ClassID in (33)", "").Tables[0].Rows);

            var model = bllClass.GetModel(classid);
            if (model == null)
            {
                model = new Model.AllClass();
                model.ClassName = "默认";
            }

            //shopTemp
            {
                var tmp = bllClass.GetList("And Status=0 And ClassType=" + ((int)Enums.ClassType.SHOP_TEMP).ToString() + " And UpClass=" + model.ParentId);
                var data = tmp.Tables[0].Rows;
                th.Put("shopTemp", data);
                th.Put("ps", ps);

                var rows = new List<DataRowCollection>();
                var prs = new List<string>();
                foreach (DataRow item in data)
                {
                    string strSql = "";
                    string listSql = "";
                    string countSql = "";
                    listSql = string.Format(listSql, AgentUserId, Enums.ClassType.SHOP_TEMP.GetHashCode(), UserGrade);
                    countSql = string.Format("Select count(*) as allcount From Product Where {0}  And UpClass =-1  And UserClassID={1} And UserGrade={2}", AgentUserId, Enums.ClassType.SHOP_TEMP.GetHashCode(), UserGrade);
                    string cond = item["Child_List"].ToString();
                    if (cond != "-1")
                    {
                        listSql = listSql + " And ProductTemp in (" + cond + ")";
                        countSql = countSql + " And ProductTemp in (" + cond + ")";
                    }

                    int allcount = bll.GetRecordCount("*", countSql);


                    int[] resPageInfo = Fast.GetPagerIndex(allcount, ps, "page");
                    string pagerString = Fast.GetPagerStringByReWrite("/shop/type/" + item["ID"] + ".html", "/shop/type/" + ps + ".html", allcount, ps, "page", "aspnetpager");

                    prs.Add(pagerString);

                    strSql = string.Format(strSql, "Status=0", listSql, resPageInfo[0], resPageInfo[1]);

                    rows.Add(bll.GetListBySQL(strSql).Tables[0].Rows);
                }
                th.Put("newsShop", rows);
                th.Put("newspager", prs);
            }

            string countSqlHome = "";
            countSqlHome = string.Format(" And Status=0 And AgentClassType={0} And ClassID ={1} And UserGrade={2}", AgentUserId, ((int)Enums.ClassType.SHOP_TEMP).GetHashCode(), UserGrade);
            if (model.ChildStr != "-1")
            {
                countSqlHome = countSqlHome + " And ClassID in (" + model.ChildStr + ")";
            }

            var iRecordCount = bll.GetRecordCount("*", countSqlHome);
            int[] pageInfo = Fast.GetPagerIndex(iRecordCount, ps, "page");
            string pagerStringHome = Fast.GetPagerStringByReWrite("/shop/type/" + classid + ".html", "/shop/type/" + ps + ".html", iRecordCount, ps, "page", "aspnetpager");
            th.Put("pager", pagerStringHome);
            th.Put("news", bll.GetListByPage("*", countSqlHome, "", pageInfo[0], pageInfo[1]).Tables[0].Rows);

            th.Put("Model", model);
            th.Put("ChildList", bllClass.GetList("And Status=0 and ClassType=" + ((int)CommonLib.Enums.ClassType.SHOP_TEMP).ToString()).Tables[0].Rows);
            th.Display("shop/ImgList.html");

        }
    }
}
