/*
 * Builds the HTML select markup for the CPU list page from records read through the inherited
 * BllBase access; each change calls the page's Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_CPU : DBUtility.Base.BllBase<DAL.IDC_CPU, Model.IDC_CPU>
    {
        public IDC_CPU()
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
            List<Model.IDC_CPU> ls = GetModelList("");//调用GetModelList方法
            // SelectName fills both name and id, so one string names the form field and the
            // element for scripts.
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_CPU i in ls)
            {
                // The value is the CPU record id and the text is CPUName; an empty list leaves the
                // opening and closing select tags with nothing between them.
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.CPUName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
