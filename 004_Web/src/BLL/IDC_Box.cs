/*
 * Builds the HTML select markup for the box list page from records loaded through the inherited
 * BllBase data access, and wires every change to a page-side Determine() script.
 */
using System.Collections.Generic;
namespace BLL
{
    public class IDC_Box : DBUtility.Base.BllBase<DAL.IDC_Box, Model.IDC_Box>
    {
        public IDC_Box()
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
            // The markup is built by plain string concatenation; when no rows come back, the
            // result is still a select element with its onchange hook but no options.
            string Select = "";
            List<Model.IDC_Box> ls = GetModelList("");//调用GetModelList方法
            // The name and id attributes both take SelectName, so the posted form field and any
            // script lookup by id use the same key.
            Select = Select + "<select onchange='Determine();' class='ui-select' name='" + SelectName + "' id='" + SelectName + "'>";
            foreach (Model.IDC_Box i in ls)
            {
                Select = Select + "<option" + ((i.id == DefaultValue)?"":"") + " value='" + i.id + "'>" + i.BoxName + "</option>";//生成选项，自定义传进来的传进来的值选中
            }
            Select = Select + "</select>";//生成下拉框
            return Select;
        }
    }
}
