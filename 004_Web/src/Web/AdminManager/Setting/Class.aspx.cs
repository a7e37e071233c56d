/*
 * Manages a tree of category records (Model.AllClass) through the BLL.AllClass instance in bac,
 * where each record carries ParentId, Depth, a comma-joined ancestor path in ParentStr, ChildStr,
 * a Child count, RootId and an Orders position. Page_Load picks a branch from the Action query
 * value: list records, render or apply sibling reordering, save root ids, delete, edit or move a
 * record, or add one. The edit and add branches then call CheckAndFixClass(0) with the shared
 * Orders counter reset to 1, which rewrites the derived fields by walking ParentId links from the
 * top level down. After any branch, Page_Load fills two drop-down option strings from the enum and
 * from the records of the current type. The string fields collect HTML fragments and the three
 * panel controls are shown or hidden per branch.
 */
using System;
using CommonLib;

namespace Web.AdminManager.Setting
{
    /// <summary>
    /// Page class for category administration. Its protected string fields receive HTML built in
    /// Page_Load, and no code in this class writes them to the response.
    /// </summary>
    public class Class : PageBase
    {
        /// <summary>
        /// Read once, when the page object is created, from the query string; an empty value falls
        /// to the default listing branch of the switch in Page_Load.
        /// </summary>
        protected string Action = CommonLib.GetRequest.GetString("Action", CommonLib.Method.Get, "");
        /// <summary>
        /// Every read and write of category records in this class goes through this one
        /// business-layer instance.
        /// </summary>
        protected BLL.AllClass bac = new BLL.AllClass();
        /// <summary>
        /// Working record. Edit replaces it with the loaded record and add fills it before saving.
        /// Otherwise it stays a fresh model, and the parent drop-down built at the end of Page_Load
        /// compares each option against its ParentId.
        /// </summary>
        protected Model.AllClass mac = new Model.AllClass();
        /// <summary>
        /// Throughout Page_Load, the value 1 skips both the ClassType restriction and the
        /// per-record ownership checks; any other value is limited to its own records.
        /// </summary>
        protected int AgentUserId = BLL.SysApplication.AgentUser();
        protected string ParentSelectStr = "";
        protected string LinkTypeSelectStr = "";
        /// <summary>
        /// Category type taken from the query string. When the parameter is missing, the default
        /// depends on whether the current agent value is 1, so the two kinds of user open on
        /// different types.
        /// </summary>
        protected int ClassType = CommonLib.GetRequest.GetInt32("ClassType", CommonLib.Method.Get, BLL.SysApplication.AgentUser() == 1 ? (int)CommonLib.Enums.ClassType.图文 : (int)CommonLib.Enums.ClassType.商品类别);
        /// <summary>
        /// Shared counter. CheckAndFixClass reads and increments it across recursive calls, so
        /// callers set it to 1 just before CheckAndFixClass(0). The reordering code in Page_Load
        /// also uses it as scratch space for the Orders value being handed along.
        /// </summary>
        protected int Orders = 1;
        /// <summary>
        /// Table rows for the default listing, one row per record, appended in the order
        /// GetModelList returns them.
        /// </summary>
        protected string ShowList = "";
        /// <summary>
        /// Table markup for the reorder view of the New action; it is only filled when no ParentId
        /// is given.
        /// </summary>
        protected string OutNewOrderStr = "";
        /// <summary>
        /// Panel made visible by the New action.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_NewOrder;
        /// <summary>
        /// Panel shared by the Edit and NewReParentId actions; each makes it visible only on a
        /// non-POST request.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_Edit;
        /// <summary>
        /// Panel made visible by the default listing branch.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl UI_Default;

        protected void classOrders()
        {
        }

        /// <summary>
        /// Rebuilds derived tree fields below ParentId, depth first. For each direct child of
        /// ParentId, it builds that child's own ancestor path, stamps its children with Depth one
        /// greater, that path and the child's RootId, and gives all those children the current
        /// Orders value. It then stores the direct-child count in Child, increments Orders and
        /// recurses. Example: a root with id 5 and ParentStr "0" hands "5" to its children at Depth
        /// 1; a child 9 holding "5" hands "5,9" to its own children. The filter strings name only
        /// ParentId, so a call from 0 reaches records of every ClassType and agent.
        /// </summary>
        protected void CheckAndFixClass(int ParentId)
        {
            // Only the top-level call normalizes roots to Depth 0 and ParentStr "0". The "0" case
            // in the switch below relies on that marker to start a path without a leading "0,".
            if (ParentId == 0)
            {
                System.Collections.Generic.List<Model.AllClass> TmpModelList;
                TmpModelList = bac.GetModelList("ParentId=0");
                for (int h = 0; h < TmpModelList.Count; h++)
                {
                    TmpModelList[h].Depth = 0;
                    TmpModelList[h].ParentStr = "0";
                    bac.Update(TmpModelList[h]);
                }
            }

            System.Collections.Generic.List<Model.AllClass> ModelList;
            ModelList = bac.GetModelList("ParentId=" + ParentId);
            for (int i = 0; i < ModelList.Count; i++)
            {
                string hsParentStr = ModelList[i].ParentStr;
                // A path of "0" marks a top-level record, so its children get just its id. Any
                // other path gets ",id" appended, keeping ParentStr as the full ancestor id list
                // from the top down.
                switch (hsParentStr)
                {
                    case "0":
                        hsParentStr = ModelList[i].id.ToString();
                        break;
                    default:
                        hsParentStr = hsParentStr + "," + ModelList[i].id;
                        break;
                }

                // Child ends up as the number of records whose ParentId is this id, which counts
                // direct children only and not deeper descendants.
                int hsChild = 0;
                System.Collections.Generic.List<Model.AllClass> TmpModelList;
                TmpModelList = bac.GetModelList("ParentId=" + ModelList[i].id);
                hsChild = TmpModelList.Count;
                for (int j = 0; j < TmpModelList.Count; j++)
                {
                    // Children take RootId from their parent. Top-level records keep whatever
                    // RootId is stored, for example the value saved by the Class action, so a
                    // whole subtree shares its root's RootId after this pass.
                    TmpModelList[j].Depth = ModelList[i].Depth + 1;
                    TmpModelList[j].ParentStr = hsParentStr;
                    TmpModelList[j].RootId = ModelList[i].RootId;
                    bac.Update(TmpModelList[j]);
                }
                // Re-reads the children after the first update loop. All children of one node
                // share a single Orders value; siblings are not numbered apart here. Example:
                // entering with Orders 1, the first root's children all get 1; Orders becomes 2
                // before recursing, so that root's first child's children get 2.
                TmpModelList = bac.GetModelList("ParentId=" + ModelList[i].id);
                for (int j = 0; j < TmpModelList.Count; j++)
                {
                    TmpModelList[j].Orders = Orders;
                    bac.Update(TmpModelList[j]);
                }
                ModelList[i].Child = hsChild;
                bac.Update(ModelList[i]);

                // Incremented before the recursive call, so every visited node hands a distinct,
                // pre-order value to its children. The counter keeps climbing across all subtrees
                // of one top-level call.
                Orders++;
                // Recursion depth follows tree depth and assumes ParentId links form a tree. The
                // Edit branch refuses a record becoming its own parent before calling this.
                CheckAndFixClass(System.Convert.ToInt32(ModelList[i].id));
            }
        }

        /// <summary>
        /// Dispatches on Action. Each branch that writes records clears the agent's cache entry and
        /// reports through ShowMsg with a redirect back to the New action. After the switch, the
        /// type and parent drop-down strings are built for every request.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Target record id, used by the Del and Edit branches; a missing value gives 0.
            int Id = CommonLib.GetRequest.GetInt32("Id", CommonLib.Method.Get, 0);
            // For any agent other than 1, the listed ClassType values are refused. Array.IndexOf
            // returns -1 when ClassType is not in the list, so only a match raises the error
            // message.
            if (
                AgentUserId != 1)
            {
                int[] IntArr = {
                    (int)CommonLib.Enums.ClassType.图文,
                    (int)CommonLib.Enums.ClassType.文章分类,
                    (int)CommonLib.Enums.ClassType.已下载文件,
                    (int)CommonLib.Enums.ClassType.头部文字,
                    (int)CommonLib.Enums.ClassType.商品相册,
                    (int)CommonLib.Enums.ClassType.帮助类型,
                    (int)CommonLib.Enums.ClassType.批发价格类型,
                    (int)CommonLib.Enums.ClassType.商品属性,
                    (int)CommonLib.Enums.ClassType.文章自定义类别,
                    (int)CommonLib.Enums.ClassType.商城广告类型列表,
                    (int)CommonLib.Enums.ClassType.运费类型,
                    (int)CommonLib.Enums.ClassType.支付方式列表,
                    (int)CommonLib.Enums.ClassType.发货方式列表
                };
                if (System.Array.IndexOf(IntArr, ClassType) > -1)
                {
                    Web.Lib.Fast.ShowMsg("error", "参数(type)错误!", "");
                }
            }
            // Action values New, Class, Del, Edit and NewReParentId each have a branch; anything
            // else, including empty, shows the default listing.
            switch (Action)
            {
                // Two modes keyed by the ParentId query value. With 0, the branch renders the
                // reorder table. With a non-zero value, that value is the id of the record to
                // move, and hsOrders or hsOrdersAfter in the query says how many siblings to move
                // it past.
                case "New":
                    {
                        /*取得Id值开始*/
                        int hsParentId = CommonLib.GetRequest.GetInt32("ParentId", CommonLib.Method.Get, 0);
                        /*取得Id值结束*/
                        UI_NewOrder.Visible = true;
                        // Render mode: one table fragment per record of this agent and type, each
                        // with move selectors for non-top-level rows.
                        if (hsParentId == 0)
                        {
                            System.Collections.Generic.List<Model.AllClass> ModelList;
                            ModelList = bac.GetModelList("", -1, "AgentUserId=" + AgentUserId + " And ClassType=" + ClassType, "");
                            for (int i = 0; i < ModelList.Count; i++)
                            {
                                OutNewOrderStr += "<tr>";
                                OutNewOrderStr += "<td align=\"center\">";
                                // Depth 1 rows close the first cell and open a second, shifting
                                // the name one column right. Rows at Depth 3 or more also get
                                // Depth minus 2 tab characters; for example, Depth 4 adds two
                                // tabs. Every non-top-level row then gets a non-breaking space.
                                if (ModelList[i].Depth == 1)
                                {
                                    OutNewOrderStr += "\t</td>";
                                    OutNewOrderStr += "<td align=\"center\">";
                                }
                                if (ModelList[i].Depth > 0)
                                {
                                    for (int j = 2; j < ModelList[i].Depth; j++)
                                    {
                                        OutNewOrderStr += "\t";
                                    }
                                    OutNewOrderStr += "&nbsp;";
                                }
                                // Top-level rows (ParentId 0) are shown in bold and skip the move
                                // controls further down.
                                if (ModelList[i].ParentId == 0)
                                {
                                    OutNewOrderStr += "<strong>";
                                }
                                OutNewOrderStr += ModelList[i].ClassName;
                                if (ModelList[i].ParentId == 0)
                                {
                                    OutNewOrderStr += "</strong>";
                                }
                                // The stored Child count is shown in parentheses when positive,
                                // for example "(3)".
                                if (ModelList[i].Child > 0)
                                {
                                    OutNewOrderStr += "(" + ModelList[i].Child + ")";
                                }
                                if (ModelList[i].ParentId > 0)
                                {
                                    // Counts siblings under the same parent with lower and higher
                                    // Orders; these bound how far the row can move up or down.
                                    // Example: siblings at Orders 3, 5 and 8, with this row at 5,
                                    // give TmpInt 1 and TmpInt2 1, so each selector offers one
                                    // step.
                                    int TmpInt = bac.GetRecordCount("ParentId=" + ModelList[i].ParentId + " And Orders<" + ModelList[i].Orders);
                                    int TmpInt2 = bac.GetRecordCount("ParentId=" + ModelList[i].ParentId + " AND Orders>" + ModelList[i].Orders);
                                    string hsSql1 = "";
                                    string hsSql2 = "";
                                    if (TmpInt > 0)
                                    {
                                        // Changing the selector navigates back to Action=New. The
                                        // ParentId parameter carries this row's own id, which the
                                        // move mode treats as the record to move. Option 0 is only
                                        // a label: choosing it sends hsOrders=0, which matches
                                        // neither move case.
                                        OutNewOrderStr += "</td>\t<td height=\"18\" align=\"center\"><select onchange=\"location.href='?Action=New&hsOrders='+this.value+'&Count=" + TmpInt + "&ParentId=" + ModelList[i].id + "'\"><option value=\"0\">上移</option>";
                                        for (int j = 1; j <= TmpInt; j++)
                                        {
                                            OutNewOrderStr += "<option value=\"" + j + "\">上移" + j + "</option>";
                                        }
                                        OutNewOrderStr += "</select>";
                                        // The move-to-top link passes the full count of earlier
                                        // siblings as hsOrders.
                                        hsSql1 = "<a title=\"上移到顶\" class=\"gird_up\" href=\"?Action=New&hsOrders=" + TmpInt + "&ParentId=" + ModelList[i].id + "\"></a>";
                                    }
                                    if (TmpInt2 > 0)
                                    {
                                        if (TmpInt > 0)
                                        {
                                            OutNewOrderStr += "&nbsp;";
                                        }
                                        OutNewOrderStr += "<select onchange=\"location.href='?Action=New&hsOrdersAfter='+this.value+'&Count=" + TmpInt2 + "&ParentId=" + ModelList[i].id + "'\"><option value=\"0\">下移</option>";
                                        for (int j = 1; j <= TmpInt2; j++)
                                        {
                                            OutNewOrderStr += "<option value=\"" + j + "\">下移" + j + "</option>";
                                        }
                                        OutNewOrderStr += "</select>";
                                        // The move-to-bottom link passes the full count of later
                                        // siblings as hsOrdersAfter.
                                        hsSql2 = "<a title=\"下移到底\" class=\"gird_down\" href=\"?Action=New&hsOrdersAfter=" + TmpInt2 + "&ParentId=" + ModelList[i].id + "\"></a>";
                                    }
                                    // Edit and delete links are added only to rows that have at
                                    // least one sibling on either side in Orders; the other
                                    // non-top-level rows get no links here.
                                    if (TmpInt2 > 0 || TmpInt > 0)
                                    {
                                        OutNewOrderStr += "<div align='center'><a href='?Action=Edit&Id=" + ModelList[i].id + "&ClassType=" + ClassType + "'>修改</a>&nbsp;<a href='?Action=Del&Id=" + ModelList[i].id + "'>删除</a>&nbsp;" + hsSql1 + "&nbsp;" + hsSql2 + "</div>";
                                    }
                                }
                                else
                                {
                                    // Top-level rows get only a space in place of controls.
                                    OutNewOrderStr += "&nbsp;";
                                }
                                OutNewOrderStr += "</td>\t";
                            }
                        }
                        else
                        {
                            // Move mode. A missing value reads as 0, and with both at 0 neither
                            // move case runs, but the cache is still cleared and success is
                            // reported.
                            int hsOrders = CommonLib.GetRequest.GetInt32("hsOrders", CommonLib.Method.Get, 0);
                            int hsOrdersAfter = CommonLib.GetRequest.GetInt32("hsOrdersAfter", CommonLib.Method.Get, 0);
                            if (hsParentId == 0) { Web.Lib.Fast.ShowMsg("error", "参数(id)错误!", ""); }
                            // mac becomes the record being moved. Its current Orders and its
                            // descendant path prefix (ParentStr plus its own id) drive both move
                            // cases.
                            mac = bac.GetModel(hsParentId);
                            // Move up. The loop walks the earlier siblings in the order the list
                            // returns them. Each of the first hsOrders siblings takes the Orders
                            // value handed down, starting at mac's own, and hands its old value
                            // on; mac finally takes the old value of the hsOrders-th sibling.
                            // Example: mac at 10 with no children, siblings returned as 7 then 4,
                            // and hsOrders 2: sibling 7 gets 10, sibling 4 gets 7, and mac gets 4.
                            if (hsOrders > 0)
                            {
                                Orders = mac.Orders;
                                string ParentStr = mac.ParentStr + "," + hsParentId;
                                int InnerChildCount = 0;
                                if (mac.Child > 0)
                                {
                                    // Number of mac's direct children, found by matching their
                                    // exact ParentStr. It offsets each shifted sibling so that
                                    // mac's children can sit between mac and it.
                                    InnerChildCount = bac.GetRecordCount("Select Id From AllClass Where ParentStr='" + ParentStr + "'");
                                }
                                System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                TmpModelList = bac.GetModelList("", -1, "ParentId=" + mac.ParentId + " And Orders<" + Orders, "");
                                for (int i = 0; i < TmpModelList.Count; i++)
                                {
                                    int hsTmpModelListOrders = TmpModelList[i].Orders;
                                    if (hsOrders >= i + 1)
                                    {

                                        if (TmpModelList[i].Child > 0)
                                        {
                                            System.Collections.Generic.List<Model.AllClass> TmpModel2List;
                                            TmpModel2List = bac.GetModelList("Select * From AllClass Where ParentStr='" + TmpModelList[i].ParentStr + "," + TmpModelList[i].id + "' Order By Orders Asc");
                                            for (int j = 0; j < TmpModel2List.Count; j++)
                                            {
                                                // A shifted sibling's own direct children are
                                                // renumbered immediately after it, in their existing
                                                // Orders sequence, so each family stays contiguous.
                                                TmpModel2List[j].Orders = Orders + InnerChildCount + j + 1;
                                                bac.Update(TmpModel2List[j]);
                                            }
                                            TmpModel2List.Clear();
                                        }
                                        TmpModelList[i].Orders = Orders + InnerChildCount;
                                        bac.Update(TmpModelList[i]);
                                        // When hsOrders is larger than the number of earlier
                                        // siblings, this equality never matches and mac.Orders is
                                        // set to the raw count instead of a sibling's old
                                        // position.
                                        if (System.Convert.ToInt32(hsOrders) == i + 1)
                                        {
                                            hsOrders = hsTmpModelListOrders;
                                        }
                                        Orders = hsTmpModelListOrders;

                                    }
                                }
                                mac.Orders = hsOrders;
                                bac.Update(mac);
                                // mac's direct children are renumbered consecutively after mac's
                                // new Orders, for example 5, 6 and 7 when mac lands on 4.
                                if (mac.Child > 0)
                                {
                                    TmpModelList = bac.GetModelList("Select * From AllClass Where ParentStr='" + ParentStr + "' Order By Orders Asc");
                                    for (int i = 0; i < TmpModelList.Count; i++)
                                    {
                                        TmpModelList[i].Orders = hsOrders + i + 1;
                                        bac.Update(TmpModelList[i]);
                                    }
                                }
                            }
                            else if (hsOrdersAfter > 0)
                            {
                                Orders = mac.Orders;
                                string ParentStr = mac.ParentStr + "," + hsParentId;
                                if (mac.Child > 0)
                                {
                                    int InnerChildCount;
                                    InnerChildCount = bac.GetRecordCount("Select Id From AllClass Where ParentStr='" + ParentStr + "' Order By Orders Asc");
                                }
                                System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                TmpModelList = bac.GetModelList("ParentId=" + mac.ParentId + " AND Orders>" + Orders);
                                for (int i = 0; i < TmpModelList.Count; i++)
                                {
                                    int hsTmpModelListOrders = TmpModelList[i].Orders;
                                    if (hsOrdersAfter >= i + 1)
                                    {
                                        if (TmpModelList[i].Child > 0)
                                        {
                                            System.Collections.Generic.List<Model.AllClass> TmpModel2List;
                                            TmpModel2List = bac.GetModelList("Select * From AllClass Where ParentStr='" + TmpModelList[i].ParentStr + "," + TmpModelList[i].id + "' Order By Orders Asc");
                                            for (int j = 0; j < TmpModel2List.Count; j++)
                                            {
                                                // Children of a shifted sibling follow it directly;
                                                // no offset for mac's own children is applied in
                                                // this direction.
                                                TmpModel2List[j].Orders = Orders + j + 1;
                                                bac.Update(TmpModel2List[j]);
                                            }
                                            TmpModel2List.Clear();
                                        }
                                        TmpModelList[i].Orders = Orders;
                                        bac.Update(TmpModelList[i]);
                                        if (hsOrdersAfter == i + 1)
                                        {
                                            hsOrdersAfter = hsTmpModelListOrders;
                                        }
                                    }
                                    Orders = hsTmpModelListOrders;
                                }
                                // As in the move-up case, a count beyond the number of later
                                // siblings leaves the raw count as mac's new Orders.
                                mac.Orders = hsOrdersAfter;
                                bac.Update(mac);
                                if (mac.Child > 0)
                                {
                                    TmpModelList = bac.GetModelList("Select * From AllClass Where ParentStr='" + ParentStr + "' Order By Orders Asc");
                                    for (int i = 0; i < TmpModelList.Count; i++)
                                    {
                                        TmpModelList[i].Orders = hsOrdersAfter + i + 1;
                                        bac.Update(TmpModelList[i]);
                                    }
                                }
                            }
                            // Restores the shared counter. The cache entry keyed by this agent is
                            // cleared after every write action in Page_Load.
                            Orders = 1;
                            Web.Lib.Cache.Cache_Base.ClearActiveCache("LinkInfoKey" + AgentUserId);
                            Web.Lib.Fast.ShowMsg("success", "成功!", Request.Path + "?Action=New&ClassType=" + ClassType + "&f=m4313");
                        }
                        break;
                    }
                // Saves the RootId inputs posted from the default listing, whose fields are named
                // "r" followed by a top-level record's id. A missing field gives 0.
                case "Class":
                    {
                        System.Collections.Generic.List<Model.AllClass> ModelList2;
                        ModelList2 = bac.GetModelList("", -1, "ParentId=0 And AgentUserId=" + AgentUserId + " And ClassType=" + ClassType, "");

                        for (int i = 0; i < ModelList2.Count; i++)
                        {
                            // The posted value is applied to the top-level record and its direct
                            // children only; records two or more levels down keep their old
                            // RootId.
                            int hs1 = CommonLib.GetRequest.GetInt32("r" + ModelList2[i].id, CommonLib.Method.Post, 0);
                            System.Collections.Generic.List<Model.AllClass> ModelList;
                            ModelList = bac.GetModelList("ParentId=" + ModelList2[i].id);
                            for (int j = 0; j < ModelList.Count; j++)
                            {
                                ModelList[j].RootId = hs1;
                                bac.Update(ModelList[j]);
                            }
                            ModelList2[i].RootId = hs1;
                            bac.Update(ModelList2[i]);
                        }
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("LinkInfoKey" + AgentUserId);
                        Web.Lib.Fast.ShowMsg("success", "成功!", Request.Path + "?Action=New&ClassType=" + ClassType);
                        break;
                    }
                // Deletes one record after checks: a fixed set of ids is refused, and non-1 agents
                // may only delete their own records. A record with Child above 0 gets a message
                // asking for its subcategories to be removed first.
                case "Del":
                    {
                        string[] StrArray = { "1", "18", "19", "23", "12", "27", "32", "42", "44", "56", "80" };
                        if (System.Array.IndexOf(StrArray, Id.ToString()) > -1)
                        {
                            Web.Lib.Fast.ShowMsg("error", "参数(Id)错误!", "");
                        }
                        mac = bac.GetModel(Id);
                        if (mac != null && AgentUserId != 1 && mac.AgentUserId != AgentUserId)
                        {
                            Web.Lib.Fast.ShowMsg("error", "参数(Id)错误!", "");
                        }
                        if (mac != null)
                        {
                            if (mac.Child > 0)
                            {
                                Web.Lib.Fast.ShowMsg("请删除分类下子类!");
                            }
                            // For non-top-level records, ",Id" is removed from the ChildStr of
                            // every record whose ParentStr contains mac's ParentStr anywhere as
                            // text, since the LIKE pattern has wildcards on both sides.
                            if (mac.ParentId > 0)
                            {
                                string ParentC1tr = "," + Id;
                                System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                TmpModelList = bac.GetModelList("Select Id,ChildStr From AllClass Where ParentStr like '%" + mac.ParentStr + "%'");
                                for (int i = 0; i < TmpModelList.Count; i++)
                                {
                                    string ChildStr = TmpModelList[i].ChildStr.Replace(ParentC1tr, "");
                                    TmpModelList[i].ChildStr = ChildStr;
                                    bac.Update(TmpModelList[i]);
                                }
                            }
                        }
                        // Records matched by the same substring test on ParentStr each have Child
                        // lowered by 1.
                        if (mac != null && mac.Depth > 0)
                        {
                            System.Collections.Generic.List<Model.AllClass> TmpModelList;
                            TmpModelList = bac.GetModelList("Select Id,Child From AllClass Where ParentStr like '%" + mac.ParentStr + "%'");
                            for (int i = 0; i < TmpModelList.Count; i++)
                            {
                                TmpModelList[i].Child = TmpModelList[i].Child - 1;
                                bac.Update(TmpModelList[i]);
                            }
                        }
                        // The row is deleted only after the ChildStr and Child updates above,
                        // which read the record's ParentStr.
                        bac.Delete(Id);
                        System.Collections.Generic.List<Model.AllClass> ModelList;
                        // Afterwards, any record whose Id equals its own ParentId has Child set to
                        // 0.
                        ModelList = bac.GetModelList("Select Id,Child From AllClass Where Id=ParentId Order By Orders Desc");
                        for (int i = 0; i < ModelList.Count; i++)
                        {
                            ModelList[i].Child = 0;
                            bac.Update(ModelList[i]);
                        }
                        Web.Lib.Cache.Cache_Base.ClearActiveCache("LinkInfoKey" + AgentUserId);
                        Web.Lib.Fast.ShowMsg("success", "成功!", Request.Path + "?Action=New&ClassType=" + ClassType);
                        break;
                    }
                // A GET shows the edit panel. A POST applies field changes and, when the posted
                // ParentId differs, moves the record within the tree, then runs the full repair
                // with CheckAndFixClass(0).
                case "Edit":
                    {
                        mac = bac.GetModel(Id);
                        // Missing records, and records owned by another agent when the current
                        // agent is not 1, get the "record not found" message.
                        if (mac == null || (AgentUserId != 1 && mac.AgentUserId != AgentUserId)) { Web.Lib.Fast.ShowMsg("error", "记录不存在", Request.Path); }
                        if (Request.HttpMethod.ToLower() == "post")
                        {
                            // Old parent id, kept because mac.ParentId is overwritten in the move
                            // branches and the Child counts of the old ancestors still need
                            // lowering.
                            int TmphsParentId = mac.ParentId;
                            int hsParentId = CommonLib.GetRequest.GetInt32("ParentId", CommonLib.Method.Post, 0);
                            // A record cannot become its own parent; that would leave a ParentId
                            // loop for CheckAndFixClass to walk.
                            if (hsParentId == Id)
                            {
                                Web.Lib.Fast.ShowMsg("error", "参数(ParentId)错误!", Request.Path + "?Action=New&ClassType=" + ClassType);
                            }
                            // A record that has children may keep its parent but cannot be moved
                            // to another parent.
                            if (mac.Child != 0 && mac.ParentId != hsParentId)
                            {
                                Web.Lib.Fast.ShowMsg("error", "请删除分类下子类!", "");
                            }
                            if (mac.ParentId == 0)
                            {
                                // A top-level record cannot be placed under a record whose RootId
                                // equals its own, which refuses a move into its own tree.
                                if (hsParentId != 0 && (bac.GetModel(hsParentId)).RootId == mac.RootId)
                                {
                                    Web.Lib.Fast.ShowMsg("error", "有效数字!,,", "");
                                }
                            }
                            else if (hsParentId == mac.id)
                            {
                                Web.Lib.Fast.ShowMsg("error", "参数(ParentId)错误!,", "");
                            }

                            mac.Info = CommonLib.GetRequest.GetString("Info", CommonLib.Method.Post, "");
                            mac.ClassName = CommonLib.GetRequest.GetString("ClassName", CommonLib.Method.Post, "");
                            mac.LinkUrl = CommonLib.GetRequest.GetString("LinkUrl", CommonLib.Method.Post, "");
                            mac.Target = CommonLib.GetRequest.GetInt32("Target", CommonLib.Method.Post, 0);
                            mac.ClassName = CommonLib.GetRequest.GetString("ClassName", CommonLib.Method.Post, "");

                            // Fresh RootId equal to the highest id plus one, used when the record
                            // becomes top level. Example: a highest id of 41 gives 42, and an
                            // empty table gives 1.
                            int hsRootId = bac.GetMaxId("id");
                            if (hsRootId == 0) { hsRootId = 1; } else { hsRootId = hsRootId + 1; };
                            // Three move cases: from a parent to the top level, from one parent to
                            // another, or from the top level to under a parent. Top level to top
                            // level changes nothing here.
                            if (mac.ParentId != hsParentId)
                            {
                                if (!(mac.ParentId == 0 && hsParentId == 0))
                                {
                                    // Child to top level. mac's ChildStr is removed as a whole
                                    // token from the ChildStr lists of records whose ParentStr
                                    // contains mac's ParentStr as text.
                                    if (mac.ParentId > 0 && hsParentId == 0)
                                    {
                                        System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                        TmpModelList = bac.GetModelList("Select Id,ChildStr From AllClass Where ParentStr like '%" + mac.ParentStr + "%'");
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            string hs1 = TmpModelList[i].ChildStr;
                                            // Token filter. Split on commas, keep tokens not equal
                                            // to mac.ChildStr, join with spaces, trim, and turn
                                            // the spaces back into commas. Example: "3,7,9" with
                                            // mac.ChildStr "7" becomes "3 9 ", then "3 9", then
                                            // "3,9". Only a whole-token match is removed.
                                            string[] strArray = hs1.Split(',');
                                            string NewChildStr = "";
                                            for (int j = 0; j <= strArray.GetUpperBound(0); j++)
                                            {
                                                if (strArray[j] != mac.ChildStr.ToString())
                                                {
                                                    NewChildStr = NewChildStr + strArray[j] + ' ';
                                                }
                                            }
                                            TmpModelList[i].ChildStr = (NewChildStr.Trim()).Replace(" ", ",");
                                            bac.Update(TmpModelList[i]);
                                        }
                                        // Number of records matched by the same ParentStr
                                        // substring, with a minimum of 1. It is subtracted from
                                        // the old parent's Child and then from each record reached
                                        // by following ParentId links upward, up to mac.Depth
                                        // steps.
                                        int hsRecord = bac.GetRecordCount("Select RootId From AllClass Where ParentStr like '%" + mac.ParentStr + "%' Order By Orders Asc");
                                        int innerChild = hsRecord != 0 ? hsRecord : 1;
                                        Model.AllClass hsTmpAllClassModel = bac.GetModel(mac.ParentId);
                                        hsTmpAllClassModel.Child = hsTmpAllClassModel.Child - innerChild;
                                        bac.Update(hsTmpAllClassModel);
                                        int TmphsParentId1 = mac.ParentId;
                                        for (int j = 0; j < mac.Depth; j++)
                                        {
                                            hsTmpAllClassModel = bac.GetModel(TmphsParentId1);
                                            if (hsTmpAllClassModel != null)
                                            {
                                                TmphsParentId1 = hsTmpAllClassModel.ParentId;
                                                hsTmpAllClassModel.Child = hsTmpAllClassModel.Child - innerChild;
                                                bac.Update(hsTmpAllClassModel);
                                            }
                                        }
                                        // Matched records lose mac.Depth levels, take the new
                                        // RootId, and have mac's ParentStr text removed from their
                                        // paths. mac itself then becomes a top-level record with
                                        // Depth 0, Orders 0 and path "0".
                                        TmpModelList = bac.GetModelList("Select * From AllClass Where ParentStr like '%" + mac.ParentStr + "%' Order By Orders Asc");
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            TmpModelList[i].Depth = TmpModelList[i].Depth - mac.Depth;
                                            TmpModelList[i].RootId = hsRootId;
                                            TmpModelList[i].ParentStr = TmpModelList[i].ParentStr.Replace(mac.ParentStr, "");
                                            bac.Update(TmpModelList[i]);
                                        }
                                        mac.Depth = 0;
                                        mac.Orders = 0;
                                        mac.RootId = hsRootId;
                                        mac.ParentId = 0;
                                        mac.ParentStr = "0";
                                    }
                                    else if (mac.ParentId > 0 && hsParentId > 0)
                                    {
                                        System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                        TmpModelList = bac.GetModelList("Select Id,ChildStr From AllClass Where ParentStr like '%" + mac.ParentStr + "%'");
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            string hs1 = TmpModelList[i].ChildStr;
                                            string[] strArray = hs1.Split(',');
                                            string NewChildStr = "";
                                            for (int j = 0; j <= strArray.GetUpperBound(0); j++)
                                            {
                                                if (strArray[j] != mac.ChildStr.ToString())
                                                {
                                                    NewChildStr = NewChildStr + strArray[j] + ' ';
                                                }
                                            }
                                            TmpModelList[i].ChildStr = (NewChildStr.Trim()).Replace(" ", ",");
                                            bac.Update(TmpModelList[i]);
                                        }
                                        Model.AllClass hsModel1 = bac.GetModel(hsParentId);
                                        TmpModelList = bac.GetModelList("Select RootId From AllClass Where ParentStr like '%" + mac.ParentStr + "%' Order By Orders Asc");
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            TmpModelList[i].Depth = hsModel1.Depth - mac.Depth + 1;
                                            TmpModelList[i].Orders = hsModel1.Orders + i;
                                            TmpModelList[i].RootId = hsModel1.RootId;
                                            TmpModelList[i].ParentStr = hsModel1.ParentStr + "," + hsModel1.id + "," + TmpModelList[i].ParentStr.Replace(mac.ParentStr, "");
                                            bac.Update(TmpModelList[i]);
                                        }

                                        // Number of records moved, with a minimum of 1. Records in
                                        // the target tree ordered after the new parent are pushed
                                        // back by this count plus one to open room.
                                        int hsTmpInt = TmpModelList.Count;
                                        if (hsTmpInt == 0)
                                        {
                                            hsTmpInt = 1;
                                        }
                                        TmpModelList = bac.GetModelList("Select * From AllClass Where RootId=" + hsModel1.RootId + " And Orders>" + hsModel1.Orders);
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            TmpModelList[i].Orders = TmpModelList[i].Orders + hsTmpInt + 1;
                                            bac.Update(TmpModelList[i]);
                                        }
                                        // Kept because the ancestor walks below overwrite
                                        // hsParentId while climbing ParentId links.
                                        int hsStmpAllClassId = hsParentId;
                                        // Both branches run the same updates. They add the moved
                                        // count to the new parent and its ancestors, then subtract
                                        // it from the old parent and its ancestors; the upward
                                        // loops run hsModel1.Depth and mac.Depth times in either
                                        // form.
                                        if (mac.RootId == hsModel1.RootId)
                                        {
                                            Model.AllClass hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                            if (hsTmp1AllClassModel != null)
                                            {
                                                hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child + hsTmpInt;
                                                bac.Update(hsTmp1AllClassModel);
                                            }
                                            for (int i = 1; i <= hsModel1.Depth; i++)
                                            {
                                                hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                                if (hsTmp1AllClassModel != null)
                                                {
                                                    hsParentId = hsTmp1AllClassModel.ParentId;
                                                    hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                                    if (hsTmp1AllClassModel != null)
                                                    {
                                                        hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child + hsTmpInt;
                                                        bac.Update(hsTmp1AllClassModel);
                                                    }
                                                }
                                            }
                                            hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                            if (hsTmp1AllClassModel != null)
                                            {
                                                hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child - hsTmpInt;
                                                bac.Update(hsTmp1AllClassModel);
                                            }

                                            for (int i = 0; i < mac.Depth; i++)
                                            {
                                                hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                                if (hsTmp1AllClassModel != null)
                                                {
                                                    TmphsParentId = hsTmp1AllClassModel.ParentId;
                                                    hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                                    if (hsTmp1AllClassModel != null)
                                                    {
                                                        hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child - hsTmpInt;
                                                        bac.Update(hsTmp1AllClassModel);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Model.AllClass hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                            if (hsTmp1AllClassModel != null)
                                            {
                                                hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child + hsTmpInt;
                                                bac.Update(hsTmp1AllClassModel);
                                            }
                                            for (int i = 0; i < hsModel1.Depth; i++)
                                            {
                                                hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                                if (hsTmp1AllClassModel != null)
                                                {
                                                    hsParentId = hsTmp1AllClassModel.ParentId;
                                                    hsTmp1AllClassModel = bac.GetModel(hsParentId);
                                                    if (hsTmp1AllClassModel != null)
                                                    {
                                                        hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child + hsTmpInt;
                                                        bac.Update(hsTmp1AllClassModel);
                                                    }
                                                }
                                            }
                                            hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                            if (hsTmp1AllClassModel != null)
                                            {
                                                hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child - hsTmpInt;
                                                bac.Update(hsTmp1AllClassModel);
                                            }

                                            for (int i = 0; i < mac.Depth; i++)
                                            {
                                                hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                                if (hsTmp1AllClassModel != null)
                                                {
                                                    TmphsParentId = hsTmp1AllClassModel.ParentId;
                                                    hsTmp1AllClassModel = bac.GetModel(TmphsParentId);
                                                    if (hsTmp1AllClassModel != null)
                                                    {
                                                        hsTmp1AllClassModel.Child = hsTmp1AllClassModel.Child - hsTmpInt;
                                                        bac.Update(hsTmp1AllClassModel);
                                                    }
                                                }
                                            }
                                        }

                                        // The moved id is appended to the new parent's ChildStr
                                        // and, when that parent is not top level, to every record
                                        // whose ParentStr contains the parent's ParentStr.
                                        Model.AllClass hsModel2 = bac.GetModel(hsStmpAllClassId);
                                        hsModel2.ChildStr = hsModel2.ChildStr + "," + Id;
                                        bac.Update(hsModel2);
                                        if (hsModel2.ParentId > 0)
                                        {
                                            TmpModelList = bac.GetModelList("Select Id,ChildStr From AllClass Where ParentStr like '%" + hsModel2.ParentStr + "%'");
                                            for (int i = 0; i < TmpModelList.Count; i++)
                                            {
                                                TmpModelList[i].ChildStr = TmpModelList[i].ChildStr + "," + Id;
                                                bac.Update(TmpModelList[i]);
                                            }
                                        }
                                        // mac sits just after its new parent in Orders, one level
                                        // deeper, with the parent's path plus the parent's id as
                                        // its own path.
                                        mac.Depth = hsModel1.Depth + 1;
                                        mac.Orders = hsModel1.Orders + 1;
                                        mac.RootId = hsModel1.RootId;
                                        mac.ParentId = hsStmpAllClassId;
                                        mac.ParentStr = hsModel1.ParentStr + "," + hsModel1.id;
                                    }
                                    else
                                    {
                                        System.Collections.Generic.List<Model.AllClass> TmpModelList;
                                        Model.AllClass hsModel = bac.GetModel(hsParentId);
                                        string hs1 = hsModel.ChildStr + "," + mac.ChildStr;
                                        hsModel.ChildStr = hs1;
                                        bac.Update(hsModel);
                                        if (hsModel.ParentId != 0)
                                        {
                                            TmpModelList = bac.GetModelList("Select Id,ChildStr From AllClass Where ParentStr like '%" + hsModel.ParentStr + "%'");
                                            for (int i = 0; i < TmpModelList.Count; i++)
                                            {
                                                hs1 = TmpModelList[i].ChildStr + "," + mac.ChildStr;
                                                TmpModelList[i].ChildStr = hs1;
                                                bac.Update(TmpModelList[i]);
                                            }
                                        }

                                        // Size of mac's whole tree, counted by RootId. It is added
                                        // to the Child of the new parent and its ancestors, and it
                                        // sets how far later records in the target tree shift in
                                        // Orders.
                                        int hs2 = bac.GetRecordCount("Select Id,RootId From AllClass Where RootId=" + mac.RootId);
                                        hsModel = bac.GetModel(hsParentId);
                                        hsModel.Child = hsModel.Child + hs2;
                                        bac.Update(hsModel);
                                        // Target parent id, saved before the ancestor loop changes
                                        // hsParentId; it becomes the ParentId of the moved
                                        // top-level rows.
                                        int TmphsParentId1 = hsParentId;
                                        for (int i = 0; i < hsModel.Depth; i++)
                                        {
                                            Model.AllClass hsTmpModel = bac.GetModel(hsParentId);
                                            if (hsTmpModel != null)
                                            {
                                                hsParentId = hsTmpModel.ParentId;
                                                hsTmpModel = bac.GetModel(hsParentId);
                                                hsTmpModel.Child = hsTmpModel.Child + hs2;
                                                bac.Update(hsTmpModel);
                                            }
                                        }
                                        TmpModelList = bac.GetModelList("Select Id,Orders,RootId From AllClass Where RootId=" + hsModel.RootId + " And Orders>" + hsModel.Orders);
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            TmpModelList[i].Orders = TmpModelList[i].Orders + hs2 + 1;
                                            bac.Update(TmpModelList[i]);
                                        }
                                        TmpModelList = bac.GetModelList("Select * From AllClass Where RootId=" + mac.RootId);
                                        for (int i = 0; i < TmpModelList.Count; i++)
                                        {
                                            string hs3;
                                            // Rows of the moved tree with ParentId 0 are
                                            // re-parented directly. Their path becomes the
                                            // parent's path plus the parent's id, or just the
                                            // parent's id when the parent is top level. Depth and
                                            // Orders are offset from the parent, and RootId is
                                            // taken from it.
                                            if (TmpModelList[i].ParentId == 0)
                                            {
                                                hs3 = "";
                                                if (hsModel.ParentStr == "0")
                                                {
                                                    int hs4 = hsModel.id;
                                                    hs3 = hs4.ToString();
                                                }
                                                else
                                                {
                                                    hs3 = hsModel.ParentStr + "," + hsModel.id;
                                                }
                                                TmpModelList[i].Depth = TmpModelList[i].Depth + hsModel.Depth + 1;
                                                TmpModelList[i].Orders = TmpModelList[i].Orders + hsModel.Orders + i;
                                                TmpModelList[i].RootId = hsModel.RootId;
                                                TmpModelList[i].ParentStr = hs3;
                                                TmpModelList[i].ParentId = TmphsParentId1;
                                                bac.Update(TmpModelList[i]);
                                            }
                                            else
                                            {
                                                // For other rows of the moved tree, the composed
                                                // path is written to mac.ParentStr while the row's
                                                // own ParentStr is set to hs3, which is empty. The
                                                // CheckAndFixClass pass after the update rebuilds
                                                // paths from ParentId links.
                                                hs3 = "";
                                                if (hsModel.ParentStr == "0")
                                                {
                                                    mac.ParentStr = hsModel.id + "," + TmpModelList[i].ParentStr;
                                                }
                                                else
                                                {
                                                    mac.ParentStr = hsModel.ParentStr + "," + hsModel.id + "," + TmpModelList[i].ParentStr;
                                                }
                                                TmpModelList[i].Depth = TmpModelList[i].Depth + hsModel.Depth + 1;
                                                TmpModelList[i].Orders = TmpModelList[i].Orders + hsModel.Orders + i;
                                                TmpModelList[i].RootId = hsModel.RootId;
                                                TmpModelList[i].ParentStr = hs3;
                                                bac.Update(TmpModelList[i]);
                                            }
                                        }

                                        mac.ParentId = TmphsParentId1;
                                    }
                                }
                            }
                            // Edited records are stamped with the current agent as owner before
                            // saving.
                            mac.AgentUserId = AgentUserId;
                            bac.Update(mac);
                            Orders = 1;
                            // The full repair recomputes Depth, ParentStr, Orders, non-top-level
                            // RootId and Child from ParentId links for every record reachable from
                            // the top level. It supersedes many values the move branches wrote.
                            // Orders is reset first because the repair continues counting from the
                            // field's value.
                            CheckAndFixClass(0);
                            Web.Lib.Cache.Cache_Base.ClearActiveCache("LinkInfoKey" + AgentUserId);
                            Web.Lib.Fast.ShowMsg("success", "成功!", Request.Path + "?Action=New&ClassType=" + ClassType);
                        }
                        else
                        {
                            UI_Edit.Visible = true;
                        }
                        break;
                    }
                // Adds a record from the posted form; a GET only shows the form panel. The new
                // record's placement comes from the posted ParentId.
                case "NewReParentId":
                    {
                        if (Request.HttpMethod.ToLower() == "post")
                        {
                            mac.Info = CommonLib.GetRequest.GetString("Info", CommonLib.Method.Post, "");
                            mac.ClassType = ClassType;
                            mac.Child = 0;
                            mac.ChildStr = "0";
                            mac.LinkUrl = CommonLib.GetRequest.GetString("LinkUrl", CommonLib.Method.Post, "");
                            mac.Target = CommonLib.GetRequest.GetInt32("Target", CommonLib.Method.Post, 0);
                            mac.ClassName = CommonLib.GetRequest.GetString("ClassName", CommonLib.Method.Post, "");
                            int hsParentId = CommonLib.GetRequest.GetInt32("ParentId", CommonLib.Method.Post, 0);
                            mac.ParentId = hsParentId;
                            // When no record loads for the posted ParentId, for example 0 from the
                            // "parent" option, the new record is top level with a fresh RootId
                            // (highest id plus one). ParentId still keeps the posted value.
                            Model.AllClass hsModel = bac.GetModel(mac.ParentId);
                            if (hsModel == null)
                            {
                                int hsRootId = bac.GetMaxId("id");
                                if (hsRootId == 0) { hsRootId = 1; } else { hsRootId = hsRootId + 1; }
                                mac.Depth = 0;
                                mac.ParentStr = "0";
                                mac.RootId = hsRootId;
                            }
                            else
                            {
                                // Under an existing parent, the path is the parent's path plus the
                                // parent's id, or just the parent's id when the parent's path is
                                // "0". Example: parent 8 with path "3" gives "3,8" at the parent's
                                // Depth plus one.
                                string hs1 = hsModel.ParentStr;
                                if (hs1 == "0")
                                {
                                    mac.ParentStr = mac.ParentId.ToString();
                                }
                                else
                                {
                                    mac.ParentStr = hs1 + "," + mac.ParentId;
                                }
                                mac.Depth = hsModel.Depth + 1;
                                mac.RootId = hsModel.RootId;
                            }
                            mac.AgentUserId = AgentUserId;
                            // ChildStr and Orders depend on the id that Add returns, so the record
                            // is re-read and updated in a second step; Orders is then rewritten by
                            // the repair below.
                            int NewId = bac.Add(mac);
                            mac = bac.GetModel(NewId);
                            mac.ChildStr = NewId.ToString();
                            mac.Orders = NewId;
                            bac.Update(mac);
                            if (mac.ParentId != 0)
                            {
                                string hs1 = mac.ParentStr;
                                System.Collections.Generic.List<Model.AllClass> ModelList3;
                                // Appends the new id to the ChildStr of every ancestor named in
                                // the path, using the path directly as an IN list. Example: path
                                // "3,8" and new id 12 append ",12" to records 3 and 8.
                                ModelList3 = bac.GetModelList("Select Id,ChildStr From AllClass Where id in (" + hs1 + ")");
                                for (int i = 0; i < ModelList3.Count; i++)
                                {
                                    ModelList3[i].ChildStr = ModelList3[i].ChildStr + "," + NewId;
                                    bac.Update(ModelList3[i]);
                                }
                            }
                            Orders = 1;
                            CheckAndFixClass(0);
                            Web.Lib.Cache.Cache_Base.ClearActiveCache("LinkInfoKey" + AgentUserId);
                            Web.Lib.Fast.ShowMsg("success", "成功!", Request.Path + "?Action=New&ClassType=" + ClassType);
                        }
                        else
                        {
                            UI_Edit.Visible = true;
                        }
                        break;
                    }
                // Default listing of records of the current ClassType. Only the two types tested
                // below are also filtered by agent; the others list every agent's records.
                default:
                    {
                        UI_Default.Visible = true;
                        string hsSqlstr = "ClassType=" + ClassType;
                        if (ClassType == (int)CommonLib.Enums.ClassType.商城分类 || ClassType == (int)CommonLib.Enums.ClassType.商品类别)
                        {
                            hsSqlstr += " And AgentUserId=" + AgentUserId;
                        }
                        {
                            System.Collections.Generic.List<Model.AllClass> ModelList;
                            ModelList = bac.GetModelList("", -1, hsSqlstr, "");
                            for (int i = 0; i < ModelList.Count; i++)
                            {
                                ShowList += "<tr>";
                                ShowList += "<td align=\"center\">" + ModelList[i].id + "</td>";
                                ShowList += "<td align=\"center\">";
                                // Indents the name by one tab per Depth level plus one extra tab,
                                // so a Depth 2 record gets three tabs.
                                for (int j = 0; j < ModelList[i].Depth; j++)
                                {
                                    ShowList += "\t";
                                }
                                ShowList += "\t";
                                ShowList += ModelList[i].ClassName + "</td>";
                                ShowList += "<td align=\"center\">";
                                // Top-level rows get a RootId input named "r" followed by the id;
                                // the Class action reads these back on POST.
                                if (ModelList[i].ParentId == 0)
                                {
                                    ShowList += "\t<input type=\"text\" name=\"r" + ModelList[i].id + "\" value=\"" + ModelList[i].RootId + "\" style='text-align:center;width:50px'>";
                                }
                                ShowList += "</td>";
                                // The add link passes this record's id as ParentId to the New
                                // action, and the edit link goes to the Edit action for this id.
                                ShowList += "<td><div class=\"gird_operate\"><a title=\"增加子分类\" class=\"gird_add\" href=\"?Action=New&ParentId=" + ModelList[i].id + "&ClassType=" + ClassType + "\"></a><a title=\"修改\" class=\"gird_mod\" href=\"?Action=Edit&Id=" + ModelList[i].id + "&ClassType=" + ClassType + "\"></a>";
                                ShowList += "</div></td>";
                                ShowList += "</tr>";
                            }
                        }
                        break;
                    }
            }
            // Builds the link-type options from every enum name whose value is not -1. The option
            // value is the enum name rather than its number, and the shown text comes from the
            // switch below.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Type enumType = typeof(CommonLib.Enums.ClassType);
            string[] namesArray = Enum.GetNames(enumType);
            foreach (string name in namesArray)
            {
                if ((int)Enum.Parse(enumType, name) != -1)
                {
                    string showName = "";
                    CommonLib.Enums.ClassType EmName = (CommonLib.Enums.ClassType)Enum.Parse(enumType, name);
                    // Each enum value is paired with a display text here. Types whose case only
                    // breaks, and any value without a case, produce an option with empty text.
                    switch ((int)EmName)
                    {
                        case (int)CommonLib.Enums.ClassType.商城广告类型列表: { showName = "提交Action.aspx"; break; }
                        case (int)CommonLib.Enums.ClassType.商品类别: { break; }
                        case (int)CommonLib.Enums.ClassType.运费类型: { showName = "div隔开超链接"; break; }
                        case (int)CommonLib.Enums.ClassType.支付方式列表: { showName = "标记稳定正则式(Action.aspx)"; break; }
                        case (int)CommonLib.Enums.ClassType.发货方式列表: { showName = "随机转跳推广链接"; break; }
                        case (int)CommonLib.Enums.ClassType.商城分类: { break; }
                        case (int)CommonLib.Enums.ClassType.默认: { break; }
                        case (int)CommonLib.Enums.ClassType.图文: { showName = "参数提交Action.aspx"; break; }
                        case (int)CommonLib.Enums.ClassType.文章分类: { showName = "手机站转跳推广链接"; break; }
                        case (int)CommonLib.Enums.ClassType.已下载文件: { showName = "…………非本站超链接组…………"; break; }
                        case (int)CommonLib.Enums.ClassType.头部文字: { showName = "领取优惠券"; break; }
                        case (int)CommonLib.Enums.ClassType.商品相册: { showName = "程序帮助"; break; }
                        case (int)CommonLib.Enums.ClassType.超链接: { break; }
                        case (int)CommonLib.Enums.ClassType.帮助类型: { showName = "新手帮助建议"; break; }
                        case (int)CommonLib.Enums.ClassType.批发价格类型: { showName = "求助帮助"; break; }
                        case (int)CommonLib.Enums.ClassType.商品属性: { showName = "界面类别"; break; }
                        case (int)CommonLib.Enums.ClassType.文章自定义类别: { showName = "…………本站超链接组…………"; break; }
                    }
                    sb.Append(string.Format("<option value='{0}'>{1}</option>", name, showName));
                }
            }

            LinkTypeSelectStr = sb.ToString();

            // Parent drop-down over all records of this type and agent. A leading option with
            // value 0 stands for top level, which the Edit and add branches treat as no parent.
            System.Collections.Generic.List<Model.AllClass> ModelList1;
            ModelList1 = bac.GetModelList("", -1, "ClassType=" + ClassType + " And AgentUserId=" + AgentUserId, "");
            ParentSelectStr += "<option value='0'>≡父类≡</option>";
            for (int i = 0; i < ModelList1.Count; i++)
            {
                ParentSelectStr += "\t<option ";
                // The option whose id matches mac.ParentId is preselected, which is the loaded
                // record's parent on the Edit page.
                if (ModelList1[i].id == mac.ParentId)
                {
                    ParentSelectStr += "selected";
                }
                ParentSelectStr += " value=\"" + ModelList1[i].id + "\">";
                // One "—" marker per Depth level, so a Depth 2 record shows two markers before the
                // star and name.
                for (int j = 0; j < ModelList1[i].Depth; j++)
                {
                    ParentSelectStr += "—&nbsp;";
                }
                ParentSelectStr += "☆";
                ParentSelectStr += ModelList1[i].ClassName + "</option>";
            }
        }
    }
}
