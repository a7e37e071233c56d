/*
 * Builds the HTML select markup for the MCT list page from records read through the inherited
 * BllBase access; each change calls the page's Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_MCT : DBUtility.Base.BllBase<DAL.IDC_MCT, Model.IDC_MCT>
    {
        public IDC_MCT()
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
            List<Model.IDC_MCT> ls = GetModelList("");//调用GetModelList方法
            // Both name and id are set from SelectName, so the posted field and the element looked
            // up by scripts share one key.
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_MCT i in ls)
            {
                // Each option carries the MCT record id as its value and MCTName as its text; the
                // closing tag is appended after the loop even when the list is empty.
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.MCTName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
