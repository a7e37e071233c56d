/*
 * Renders API settings of one use type as an HTML select element, loading them through the
 * inherited BllBase list query and labelling each option with an enum name.
 */
using System.Collections.Generic;
using System.Web;
using CommonLib;
using DBUtility.Base;
using System.Data.OracleClient;
using Model;
using DAL;
using System;
using CommonLib.API;
namespace BLL
{
	public  class APISetting : DBUtility.Base.BllBase<DAL.APISetting, Model.APISetting>
	{
        /// <summary>
        /// 返回下拉选择列表
        /// </summary>
        /// <param name="SelectName">下拉框名称</param>
        /// <param name="utype">使用类型</param>
        public string GetSelectList(string SelectName, int utype)
        {
            string Str = "";
            List<Model.APISetting> list = this.GetModelList("UseType=" + utype);
            // Starts with an empty-valued placeholder option; the name and id attributes both take
            // SelectName.
            Str += "<select name='" + SelectName + "' id='" + SelectName + "'><option value=''>请选择</option>";
            foreach (Model.APISetting model in list)
            {
                // Use type 接入商使用 labels options with Pro_APIType names, and every other use type
                // with Pay_APIType names.
                if (utype == (int)CommonLib.API.APIUseType.接入商使用)
                {
                    // Options carry no value attribute; the record id goes in rateCont, and
                    // DefaultAPI rows are preselected.
                    Str += "<option" + (model.DefaultAPI ? " selected=\"selected\"" : "") + " rateCont=\"" + model.id + "\">" + Enum.Parse(typeof(Pro_APIType), model.APIType.ToString()).ToString() + "</option>";

                }
                else
                {
                    Str += "<option" + (model.DefaultAPI ? " selected=\"selected\"" : "") + " rateCont=\"" + model.id + "\">" + Enum.Parse(typeof(Pay_APIType), model.APIType.ToString()).ToString() + "</option>";

                }
            }
            Str += "</select>";
            return Str;
        }

    }
}
