/*
 * Admin page that lists, adds, edits and deletes shop templates, taking the branch from the Action
 * query value and the record from the id query value. On a POST in add or edit, BindModel reads
 * the posted attribute rows into the shared mst field, which is then saved. After any branch, the
 * product and user attribute lists in mst are rebuilt as editable form rows, with one blank row
 * when a list is empty. The generated field names are the ones BindModel reads back on the next
 * post.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Web.Lib.Shop;

namespace Web.AdminManager.Shop
{
    public class Default : PageBase
    {
        protected string ShowList;
        /// <summary>
        /// Shared by Page_Load and BindModel: it starts as a new template for add and is replaced
        /// by the stored record in edit.
        /// </summary>
        protected Model.ShopTemp mst = new Model.ShopTemp();
        protected BLL.ShopTemp bst = new BLL.ShopTemp();
        /// <summary>
        /// Read from the query string when the page object is constructed, so it is fixed before
        /// Page_Load runs.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get);

        protected string ProAttrHTMLString = "";
        protected string UserAttrHTMLString = "";

        protected HtmlGenericControl UI_Edit;
        protected HtmlGenericControl UI_List;

        protected void BindModel()
        {
            // Names and values are paired by position: the i-th Proname goes with the i-th
            // Provalue, matching the order in which the generated rows emit them.
            string[] Names = Request.Params.GetValues("Proname");
            string[] Values = Request.Params.GetValues("Provalue");
            List<ProAttr> ListPA = new List<ProAttr>();
            for (int i = 0; i < Names.Length; i++)
            {
                ProAttr PA = new ProAttr();
                PA.AttrName = Names[i];
                PA.AttrValue = Values[i];
                ListPA.Add(PA);
            }
            // The pairs are stored as one serialized string, which StringToListProAttr in
            // Page_Load turns back into a list.
            string GetProAttrString = Web.Lib.Shop.Helper.ProAttrListToString(ListPA);
            mst.Attr = GetProAttrString;


            // Three parallel arrays indexed together, one entry per user attribute row.
            string[] AttrNames = Request.Params.GetValues("Acctype");
            string[] AttrValues = Request.Params.GetValues("Accvalue");
            string[] UserAttrTypes = Request.Params.GetValues("AccTypename");
            List<UserAttr> ListUA = new List<UserAttr>();
            for (int i = 0; i < AttrNames.Length; i++)
            {
                UserAttr UA = new UserAttr();
                UA.AttrName = AttrNames[i];
                UA.AttrValue = AttrValues[i];
                // A blank type falls back to 输入. Otherwise Enum.Parse accepts a member name or
                // number and throws ArgumentException for anything else.
                if (!string.IsNullOrEmpty(UserAttrTypes[i]))
                {
                    UA.UAT = (UserAttrType)Enum.Parse(typeof(UserAttrType), UserAttrTypes[i]);
                }
                else
                {
                    UA.UAT = UserAttrType.输入;
                }
                ListUA.Add(UA);
            }
            mst.UserAttr = Web.Lib.Shop.Helper.UserAttrListToString(ListUA);

            // A missing GivesID defaults to "True". bool.Parse accepts True or False in any letter
            // case and throws FormatException on any other text.
            mst.IsDatePro = bool.Parse(CommonLib.GetRequest.GetString("GivesID", CommonLib.Method.Post, "True"));

            mst.TempName = CommonLib.GetRequest.GetString("ModelName", CommonLib.Method.Post);

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults to 0 when the query has no id.
            int id = CommonLib.GetRequest.GetInt32("id", CommonLib.Method.Get, 0);
            switch (Action)
            {
                case "del":
                    {
                        bst.Delete(id);
                        Lib.Fast.ShowMsg("删除成功", "5", Request.Path);
                    } break;
                case "edit":
                    {
                        // Replacing mst here makes the rows built below show the stored
                        // attributes, and lets Update keep the record's id and any fields
                        // BindModel does not set.
                        mst = bst.GetModel(id);
                        if (mst == null)
                        {
                            Lib.Fast.ShowMsg("记录不存在", "返回列表", Request.Path);
                            return;
                        }
                        if (Request.HttpMethod.ToLower() == "post")
                        {
                            // BindModel overwrites only Attr, UserAttr, IsDatePro and TempName on
                            // the loaded record.
                            BindModel();
                            bst.Update(mst);
                            Lib.Fast.ShowMsg("修改成功", "返回列表", Request.Path);
                        }
                        else
                        {
                            UI_Edit.Visible = true;
                        }
                    } break;
                case "add":
                    {
                        // Add binds into the mst created by the field initializer, so fields
                        // BindModel does not set keep whatever a new ShopTemp holds.
                        if (Request.HttpMethod.ToLower() == "post")
                        {
                            BindModel();
                            bst.Add(mst);
                            Lib.Fast.ShowMsg("增加成功", "返回列表", Request.Path);
                        }
                        else
                        {
                            UI_Edit.Visible = true;
                        }
                    } break;
                default:
                    {
                        UI_List.Visible = true;
                        List<Model.ShopTemp> TempList = new BLL.ShopTemp().GetModelList("");
                        // Each template becomes one table row: its name is HTML-encoded, IsDatePro
                        // is shown as 是 or 否, and edit and delete links carry its id back to this
                        // page.
                        for (int i = 0; i < TempList.Count; i++)
                        {
                            ShowList += @"<tr>";
                            ShowList += @"        <td>" + HttpUtility.HtmlEncode(TempList[i].TempName) + "</td>";
                            ShowList += @"        <td>" + (TempList[i].IsDatePro ? "是" : "否") + "</td>";
                            ShowList += @"        <td><a href=""?Action=edit&id=" + TempList[i].id + @""">点击编辑</a> | 
                                    <a href=""?Action=del&id=" + TempList[i].id + @""">点击删除</a></td>";
                            ShowList += @"    </tr>";
                        }

                    } break;
            }

            // Runs after every branch, so the form rows always reflect mst: the loaded record in
            // edit, or a new template otherwise.
            List<ProAttr> ListPList = Web.Lib.Shop.Helper.StringToListProAttr(mst.Attr);
            // With no attributes, one empty input pair is emitted so the form still has a row to
            // fill in.
            if (ListPList.Count == 0)
            {
                ProAttrHTMLString = @"<li>
		                                <label class=""field prepend-icon append-button"">
			                                <input type=""text"" name=""Provalue"" placeholder=""请输入属性内容"" class=""gui-input"">
			                                <span class=""field-icon""><i class=""fa fa-shopping-cart""></i>
			                                </span>
			                                <span class=""button"">
				                                <input type=""text"" name=""Proname"" placeholder=""请输入属性名称"" class=""gui-input"">
			                                </span>
		                                </label>
	                                </li>";
            }
            else
            {
                // One row per stored attribute. Values are HTML-encoded because they sit inside
                // value attributes. The Provalue and Proname input names are the keys BindModel
                // reads on the next post.
                foreach (ProAttr AItem in ListPList)
                {
                    ProAttrHTMLString += @"<li>
		                                <label class=""field prepend-icon append-button"">
			                                <input type=""text"" name=""Provalue"" placeholder=""请输入属性值"" value=""" + HttpUtility.HtmlEncode(AItem.AttrValue) + @""" class=""gui-input"">
			                                <span class=""field-icon""><i class=""fa fa-shopping-cart""></i>
			                                </span>
			                                <span class=""button"">
				                                <input type=""text"" name=""Proname"" placeholder=""请输入属性名称"" value=""" + HttpUtility.HtmlEncode(AItem.AttrName)  + @""" class=""gui-input"">
			                                </span>
		                                </label>
	                                </li>";
                }           
            }

            // Same pattern for user attributes, with an added UserAttrType select named
            // AccTypename, which BindModel parses back with Enum.Parse.
            List<UserAttr> ListUList = Web.Lib.Shop.Helper.StringToListUserAttr(mst.UserAttr);
            if (ListUList.Count == 0)
            {
                UserAttrHTMLString = @"<li>
		                                <label class=""field prepend-icon append-button"">
			                                <input type=""text"" name=""Accvalue"" placeholder=""请输入属性名称"" class=""gui-input"">
			                                <span class=""field-icon""><i class=""fa fa-user""></i>
			                                </span>
			                                <span class=""button"">
				                                <input type=""text"" name=""Acctype"" placeholder=""请输入属性名称"" class=""gui-input"">
			                                </span>
			                                <span class=""button"">
				                                <select name=""AccTypename"">"
                                                + Web.Lib.Fast.StringFromEnum(typeof(UserAttrType), "UserAttrType", 0, "") +
                                                @"</select>
			                                </span>
		                                </label>
	                                </li>";
            }
            else
            {
                // Each row's select receives the stored type's integer value as its selection,
                // where the blank row passes 0.
                foreach (UserAttr UItem in ListUList)
                {
                    UserAttrHTMLString += @"<li>
		                                <label class=""field prepend-icon append-button"">
			                                <input type=""text"" name=""Accvalue"" placeholder=""请输入属性名称"" value=""" + HttpUtility.HtmlEncode(UItem.AttrValue) + @""" class=""gui-input"">
			                                <span class=""field-icon""><i class=""fa fa-user""></i>
			                                </span>
			                                <span class=""button"">
				                                <input type=""text"" name=""Acctype"" placeholder=""请输入属性名称"" value=""" + HttpUtility.HtmlEncode(UItem.AttrName) + @""" class=""gui-input"">
			                                </span>
                                           <span class=""button"">
				                                <select name=""AccTypename"">"
                                                + Web.Lib.Fast.StringFromEnum(typeof(UserAttrType), "UserAttrType", ((int)UItem.UAT), "") +
                                                @"</select>
			                                </span>
		                                </label>
	                                </li>";
                }
            }
        }
    }
}
