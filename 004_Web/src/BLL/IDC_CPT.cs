/*
 * Builds the HTML select markup for the CPT list page from records read through the inherited
 * BllBase access; each change calls the page's Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_CPT : DBUtility.Base.BllBase<DAL.IDC_CPT, Model.IDC_CPT>
    {
        public IDC_CPT()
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
            // An empty filter string is passed, and options follow the order in which GetModelList
            // returns the rows.
            List<Model.IDC_CPT> ls = GetModelList("");//调用GetModelList方法
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_CPT i in ls)
            {
                // Each option posts the record id as its value and shows CPTName as its text; for
                // example, id 3 named X gives value='3' and the text X.
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.CPTName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
