/*
 * Builds the HTML select markup for the SATA list page from records read through the inherited
 * BllBase access; each change calls the page's Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_SATA : DBUtility.Base.BllBase<DAL.IDC_SATA, Model.IDC_SATA>
    {
        public IDC_SATA()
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
            List<Model.IDC_SATA> ls = GetModelList("");//调用GetModelList方法
            // SelectName supplies both name and id, so form posting and script lookup use the same
            // string.
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_SATA i in ls)
            {
                // Each option posts the SATA record id as its value and shows SATAName as its
                // text, in list order.
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.SATAName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
