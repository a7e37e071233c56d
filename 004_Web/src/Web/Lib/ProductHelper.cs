/*
 * Builds HTML fragments for product pages. GetPlaceIdsSelect renders one checkbox per server line,
 * picks the server table by product class type, and marks the ids listed in a comma-separated
 * string. GetDateTypeSelect renders the billing-period list from a ProductPrice and shows only the
 * periods whose price is not negative.
 */
using System;
using System.Collections.Generic;

namespace Web.Lib
{
    public class ProductHelper
    {
        #region 分类类型，PlaceIds
        /// <summary>
        /// 分类类型Ids
        /// </summary>
        /// <param name="clsType">分类类型</param>
        /// <param name="CheckBoxName">checkbox字段名</param>
        /// <param name="PlaceIdsValue">已选中的PlaceIds</param>
        /// <param name="IsOnlyCheckBoxList">是否只返回checkboxlist</param>
        /// <returns></returns>
        public static string GetPlaceIdsSelect(int clsType, string CheckBoxName, string PlaceIdsValue, string IsOnlyCheckBoxList)
        {


            // Class types outside both groups below fall through and get an empty string.
            string html = "";

            //主机产品
            if (clsType == (int)CommonLib.Enums.ClassType.主机 || clsType == (int)CommonLib.Enums.ClassType.虚拟空间 || clsType == (int)CommonLib.Enums.ClassType.数据库 || clsType == (int)CommonLib.Enums.ClassType.企业邮局)
            {

                // Host, virtual space, database and mail products pick from every row of the
                // Servers table, matched by Id and labelled by ServerName.
                List<Model.Servers> servlist = new BLL.Servers().GetModelList("");
                foreach (var item in servlist)
                {


                    // PlaceIdsValue is split again for every server and must not be null. Each
                    // piece is turned into an int and compared with the server id, so "3,7" marks
                    // servers 3 and 7.
                    string[] PlaceIdStr = PlaceIdsValue.Split(',');
                    html += "<input name=\"" + CheckBoxName + "\" type=\"checkbox\" class=\"t_need\" value=\"" + item.Id + "\"";
                    foreach (string iditem in PlaceIdStr)
                    {
                        int IntId = CommonLib.ToObj.GetInt32(iditem, 0);
                        if (item.Id == IntId)
                        {
                            html = html + " checked=\"checked\"";
                        }
                    }
                    html += " /> <span data-checked=\"" + item.Id + "\">" + item.ServerName + "</span>\r\n";
                }

                // A null or empty IsOnlyCheckBoxList wraps the checkboxes in a labelled
                // required-field block. Any other value returns the bare checkboxes.
                if (string.IsNullOrEmpty(IsOnlyCheckBoxList))
                {
                    html = "<div id=\"placeid-need\" class=\"view-left-text\">服务器线路列表-PlaceIds<span class=\"view-no-choose\">必选</span></div><div class=\"view-right-text\">" + html + "</div>\r\n";
                }
            }
            else if (clsType == (int)CommonLib.Enums.ClassType.VPS || clsType == (int)CommonLib.Enums.ClassType.企业建站 || clsType == (int)CommonLib.Enums.ClassType.电商平台)
            {

                // VPS, site-building and e-commerce products pick from IDC_ServerHome rows
                // instead, matched by id and labelled by HomeName.
                List<Model.IDC_ServerHome> servlist = new BLL.IDC_ServerHome().GetModelList("");
                foreach (var item in servlist)
                {


                    string[] PlaceIdStr = PlaceIdsValue.Split(',');
                    html += "<input name=\"" + CheckBoxName + "\" type=\"checkbox\" class=\"t_need\" value=\"" + item.id + "\"";
                    foreach (string iditem in PlaceIdStr)
                    {
                        int IntId = CommonLib.ToObj.GetInt32(iditem, 0);
                        if (item.id == IntId)
                        {
                            html = html + " checked=\"checked\"";
                        }
                    }
                    html += " /> <span data-checked=\"" + item.id + "\">" + item.HomeName + "</span>\r\n";
                }

                if (string.IsNullOrEmpty(IsOnlyCheckBoxList))
                {
                    html = "<div id=\"placeid-need\" class=\"view-left-text\">域名线路列表-PlaceIds<span class=\"view-no-choose\">必选</span></div><div class=\"view-right-text\" >" + html + "</div>\r\n";
                }

            }
            return html;
        }
        #endregion

        #region 获取时长类型列表

        /// <summary>
        /// 获取时长类型列表
        /// </summary>
        /// <returns></returns>
        public static string GetDateTypeSelect(Model.ProductPrice phm)
        {
            string divhtml = "";
            //生成价格
            if (phm.MonPrice >= 0)
            {
                // Each item's data-value is the period length in months (1, 3, 6 or 12), and
                // prices are rounded to two places for display.
                divhtml = divhtml + "<li ><span>月付：</span><em>￥" + Math.Round(phm.MonPrice, 2) + "</em><i data-value=\"1\"></i></li>";
            }

            if (phm.ThPrice >= 0)
            {
                divhtml = divhtml + "<li ><span>季付：</span><em>￥" + Math.Round(phm.ThPrice, 2) + "</em><i data-value=\"3\"></i></li>";
            }

            if (phm.HfPrice >= 0)
            {
                divhtml = divhtml + "<li ><span>半年付：</span><em>￥" + Math.Round(phm.HfPrice, 2) + "</em><i data-value=\"6\"></i></li>";
            }

            if (phm.YearPrice >= 0)
            {
                // The yearly item carries the default class. For a domain renewal price from
                // PriceHelper, where the other periods are -1, it is the only item produced.
                divhtml = divhtml + "<li class=\"default\"><span>年付：</span><em>￥" + Math.Round(phm.YearPrice, 2) + "</em><i data-value=\"12\"></i></li>";
            }

            return divhtml;
        }
        #endregion
    }
}
