/*
 * Builds the HTML select markup for the DDR list page from records read through the inherited
 * BllBase access; each change calls the page's Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_DDR : DBUtility.Base.BllBase<DAL.IDC_DDR, Model.IDC_DDR>
    {
        public IDC_DDR()
        {
        }
        /// <summary>
        /// 查询列表页面的下拉框
        /// </summary>
        /// <param name="SelectName"></param>
        /// <param name="DefaultValue"></param>
        /// <returns></returns>
        public string GetSelectList(string SelectName, int DefaultValue)
        {
            string Select = "";
            // All rows returned for an empty filter become options, in the order the list holds
            // them.
            List<Model.IDC_DDR> ls = GetModelList("");//调用GetModelList方法
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_DDR i in ls)
            {
                // Each option carries the DDR record id as its posted value and DDRName as its
                // visible text.
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.DDRName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
