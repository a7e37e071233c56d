/*
 * Builds category navigation text and HTML from AllClass records loaded through BLL.AllClass.
 * GetParentStr, GetParentId and GetClassName each read a single record by id. GetMySetpClassIds
 * turns the records sharing a parent into an id list, which GetClassList and GetClassSelect use to
 * keep their output to one level of the tree. GetStepSelect calls GetClassSelect repeatedly while
 * walking up the parent chain. Every method makes its own BLL.AllClass and no state is shared, so
 * calls can come in any order.
 */
namespace Web.Lib
{
    using BLL;
    using System;
    using System.Collections.Generic;

    public class ClassHelper
    {
        /// <summary>
        /// Loads the records named in ClassId's stored ParentStr together with ClassId in one
        /// GetModelList call. Each name gets a link built from LinkLeftStr + id + LinkRightStr,
        /// plus LinkTarget only when that is non-empty. When LinkLeftStr is empty, names are
        /// written as plain text with no wrapper.
        /// </summary>
        public static string GetClassPath(int ClassId, string BlankString, string LinkLeftStr, string LinkRightStr, string LinkTarget)
        {
            unchecked
            {
                string ClassCrumb_V = "";
                BLL.AllClass Bll_Class_V = new BLL.AllClass();
                // An unknown ClassId or an empty ParentStr skips the query entirely and returns
                // "", even when ClassId itself has a record.
                string ClassStr_V = GetParentStr(ClassId);
                if (!string.IsNullOrEmpty(ClassStr_V))
                {
                    // Entries keep the order GetModelList returns; nothing is sorted here.
                    List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList(eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幅") + ClassStr_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幆") + ClassId + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幌"));
                    for (int i_V = 0; i_V < ClassList_V.Count; i_V++)
                    {
                        if (!string.IsNullOrEmpty(LinkLeftStr))
                        {
                            ClassCrumb_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幌") + (string.IsNullOrEmpty(LinkTarget) ? "" : eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幓") + LinkTarget) + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幝") + LinkLeftStr + ClassList_V[i_V].id + LinkRightStr + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幤");
                        }
                        ClassCrumb_V += ClassList_V[i_V].ClassName;
                        if (!string.IsNullOrEmpty(LinkLeftStr))
                        {
                            ClassCrumb_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幂");
                        }
                        // BlankString goes only between entries: with three records it follows the
                        // first and second, not the third.
                        if (i_V < ClassList_V.Count - 1)
                        {
                            ClassCrumb_V += BlankString;
                        }
                    }
                }
                return ClassCrumb_V;
            }
        }

        /// <summary>
        /// Returns ParentStr exactly as stored, or "" when no record has this id.
        /// </summary>
        public static string GetParentStr(int ClassId)
        {
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            Model.AllClass Model_Class_V = Bll_Class_V.GetModel(ClassId);
            if (Model_Class_V != null)
            {
                return Model_Class_V.ParentStr;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Reduces request text to one integer id; empty or null input, or text that becomes empty
        /// after the replacements, gives 0.
        /// </summary>
        public static int GetSelectId(string RequestStr)
        {
            int TempId_V;
            if (!string.IsNullOrEmpty(RequestStr))
            {
                RequestStr = RequestStr.Trim().Replace(eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帨"), "");
                RequestStr = (eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帪") + RequestStr + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帪")).Replace(eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帳"), "");
                if (!string.IsNullOrEmpty(RequestStr))
                {
                    // Only one matching character is removed at each end; repeated ones stay.
                    if (RequestStr.Substring(0, 1) == eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帪"))
                    {
                        RequestStr = RequestStr.Remove(0, 1);
                    }

                    if (RequestStr.Substring((RequestStr.Length - 1), 1) == eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帪"))
                    {
                        RequestStr = RequestStr.Remove((RequestStr.Length - 1), 1);
                    }

                    // With several comma-separated values only the last is used, so "3,7,12"
                    // yields 12. Convert.ToInt32 throws FormatException when the chosen part is
                    // not an integer.
                    if (RequestStr.IndexOf(',') != -1)
                    {
                        string[] strArrayStr_V = RequestStr.Split(',');
                        TempId_V = Convert.ToInt32(strArrayStr_V[(strArrayStr_V.Length - 1)]);
                    }
                    else
                    {
                        TempId_V = Convert.ToInt32(RequestStr);
                    }

                }
                else
                {
                    TempId_V = 0;
                }

            }
            else
            {
                TempId_V = 0;
            }

            return TempId_V;
        }

        /// <summary>
        /// Returns a fixed fallback string instead of null when the id has no record.
        /// </summary>
        public static string GetClassName(int ClassId)
        {
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            Model.AllClass Model_Class_V = Bll_Class_V.GetModel(ClassId);
            if (Model_Class_V == null)
            {
                return eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帴");
            }
            else
            {
                return Model_Class_V.ClassName;
            }
        }

        /// <summary>
        /// Lists the records matched by the built filter, each optionally wrapped with LableString
        /// and with a link made from BeforeLink + id + AfterLink. Only the entry whose id equals
        /// DefaultId gets DefaultCSS.
        /// </summary>
        public static string GetClassList(int DefaultId, int Depth, string DefaultCSS, string LableString, string BeforeLink, string AfterLink)
        {
            unchecked
            {
                string ClassHtml_V = "";
                string where = eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帺");
                BLL.AllClass Bll_Class_V = new BLL.AllClass();
                Model.AllClass Model_Class_V = Bll_Class_V.GetModel(DefaultId);
                // The id list is computed even for an unknown DefaultId, but it is added to the
                // filter only when DefaultId has a record.
                string ParentList_V = GetMySetpClassIds(DefaultId);
                if (Model_Class_V != null)
                {
                    where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帿") + ParentList_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幆");
                }
                if (Depth != 0)
                {
                    // The cap is relative to the default record: Depth 2 with Depth argument 1
                    // gives 3. With no record the cap is 0 whatever Depth is.
                    int MaxDepth_V = (Model_Class_V == null ? 0 : (Model_Class_V.Depth + Depth));
                    where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哀") + MaxDepth_V;
                }
                List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList(where);
                for (int i_V = 0; i_V < ClassList_V.Count; i_V++)
                {
                    if (!string.IsNullOrEmpty(LableString))
                    {
                        ClassHtml_V = ClassHtml_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃品") + LableString + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哂");
                    }
                    if (!string.IsNullOrEmpty(BeforeLink))
                    {
                        ClassHtml_V = ClassHtml_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哃") + BeforeLink;
                        ClassHtml_V += ClassList_V[i_V].id;
                        ClassHtml_V += AfterLink;
                        ClassHtml_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哅");
                        if (DefaultId == ClassList_V[i_V].id)
                        {
                            ClassHtml_V = ClassHtml_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哄") + DefaultCSS + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哅");
                        }
                        ClassHtml_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哂");
                    }
                    ClassHtml_V += ClassList_V[i_V].ClassName;
                    if (!string.IsNullOrEmpty(BeforeLink))
                    {
                        ClassHtml_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哇");
                    }
                    if (!string.IsNullOrEmpty(LableString))
                    {
                        ClassHtml_V = ClassHtml_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哈") + LableString + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哂");
                    }
                }
                return ClassHtml_V;
            }
        }

        /// <summary>
        /// Joins the ids of records fetched using ClassId's parent id, with a separator only
        /// between them: three ids give two separators, and no records give "". An unknown ClassId
        /// uses parent 0.
        /// </summary>
        public static string GetMySetpClassIds(int ClassId)
        {
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            int ParentId_V = GetParentId(ClassId);
            List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList((eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃臨") + ParentId_V));
            string ReturnStr_V = "";
            for (int i_V = 0; i_V < ClassList_V.Count; i_V++)
            {
                ReturnStr_V += ClassList_V[i_V].id;
                if (i_V < (ClassList_V.Count - 1))
                {
                    ReturnStr_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帪");
                }
            }
            return ReturnStr_V;
        }

        /// <summary>
        /// The filter starts from ClassType and adds AgentUserId only for the 客服分类 and 可选客服 types.
        /// It then renders one SelectName control with an entry per record, marking the one whose
        /// id equals DefaultId.
        /// </summary>
        public static string GetClassSelect(int ClassType, int AgentUserId, int DefaultId, int Depth, string SelectName)
        {
            unchecked
            {
                string ClassSelect_V = "";
                string where = (eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冸") + ClassType + ((ClassType == ((int)(CommonLib.Enums.ClassType.客服分类)) || ClassType == ((int)(CommonLib.Enums.ClassType.可选客服))) ? (eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冴") + AgentUserId) : ""));
                BLL.AllClass Bll_Class_V = new BLL.AllClass();
                Model.AllClass Model_Class_V = Bll_Class_V.GetModel(DefaultId);
                string ParentList_V = GetMySetpClassIds(DefaultId);
                // Unlike GetClassList, the sibling restriction is added whenever the id list is
                // non-empty, even if DefaultId has no record.
                if (!string.IsNullOrEmpty(ParentList_V))
                {
                    where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帿") + ParentList_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃幆");
                }
                if (Depth != 0)
                {
                    int MaxDepth_V = (Model_Class_V == null ? 0 : (Model_Class_V.Depth + Depth));
                    where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哀") + MaxDepth_V;
                }
                List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList(where);
                ClassSelect_V = ClassSelect_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冹") + SelectName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冿") + SelectName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃倰");
                // The opening and closing fragments are always written, so the result is never ""
                // even when no records match.
                ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冀");
                for (int i_V = 0; i_V < ClassList_V.Count; i_V++)
                {
                    ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冮");
                    if (DefaultId == ClassList_V[i_V].id)
                    {
                        ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冯");
                    }
                    ClassSelect_V = ClassSelect_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冰") + ClassList_V[i_V].id + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃倰") + ClassList_V[i_V].ClassName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冿");
                }
                ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翂");
                return ClassSelect_V;
            }
        }

        /// <summary>
        /// Takes its id list from the stored ChildStr of ClassId, adds a clause built with ClassId,
        /// and renders the same control shape as GetClassSelect. It returns "" when ClassId has no
        /// record, ChildStr is empty, or ChildStr equals ClassId alone.
        /// </summary>
        public static string GetChildSelect(int ClassId, int Depth, string SelectName)
        {
            unchecked
            {
                string ClassSelect_V = "";
                string where = eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哓");
                BLL.AllClass Bll_Class_V = new BLL.AllClass();
                Model.AllClass Model_Class_V = Bll_Class_V.GetModel(ClassId);
                string ChildStr_V = Model_Class_V == null ? "" : Model_Class_V.ChildStr;
                // The comparison is exact text, so "5" differs from " 5" for ClassId 5.
                if ((ChildStr_V != ClassId.ToString()) && !(string.IsNullOrEmpty(ChildStr_V)))
                {
                    where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃帿") + ChildStr_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翃") + ClassId;
                    if (Depth != 0)
                    {
                        // Model_Class_V cannot be null here, because a null record leaves ChildStr
                        // as "" and fails the test above; the cap is therefore always its Depth
                        // plus Depth.
                        int MaxDepth_V = (Model_Class_V == null ? 0 : (Model_Class_V.Depth + Depth));
                        where = where + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃哀") + MaxDepth_V;
                    }
                    List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList(where);
                    ClassSelect_V = ClassSelect_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冹") + SelectName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冿") + SelectName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃倰");
                    ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冀");
                    for (int i_V = 0; i_V < ClassList_V.Count; i_V++)
                    {
                        ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冮");
                        if (ClassId == ClassList_V[i_V].id)
                        {
                            ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冯");
                        }
                        ClassSelect_V = ClassSelect_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冰") + ClassList_V[i_V].id + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃倰") + ClassList_V[i_V].ClassName + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冿");
                    }
                    ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翂");
                }
                return ClassSelect_V;
            }
        }

        /// <summary>
        /// Returns the Depth of the first record GetModelList gives for this ClassType query, or 0
        /// when none is found.
        /// </summary>
        public static int GetMaxDepth(int ClassType)
        {
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            List<Model.AllClass> ClassList_V = Bll_Class_V.GetModelList("", 1, (eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃冸") + ClassType), eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翊"));
            if (ClassList_V.Count > 0)
            {
                return ClassList_V[0].Depth;
            }
            return 0;
        }

        /// <summary>
        /// An unknown id returns 0, and callers pass that on as an id.
        /// </summary>
        public static int GetParentId(int ClassId)
        {
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            Model.AllClass Model_Class_V = Bll_Class_V.GetModel(ClassId);
            if (Model_Class_V != null)
            {
                return Model_Class_V.ParentId;
            }
            return 0;
        }

        /// <summary>
        /// Walks up from DefaultId through GetParentId, prepending one GetClassSelect per level so
        /// the topmost comes first. For example, DefaultId 12 at Depth 2 whose parents are 7 and 3
        /// yields selects for 3, 7 and 12, in that order. With no record, a single select for id 0
        /// is written.
        /// </summary>
        public static string GetStepSelect(int ClassType, int AgentUserId, int DefaultId, string SelectName)
        {
            string ClassSelect_V = "";
            BLL.AllClass Bll_Class_V = new BLL.AllClass();
            int MaxDepth_V = GetMaxDepth(ClassType);
            Model.AllClass Model_Class_V = Bll_Class_V.GetModel(DefaultId);
            int DefaultDepth_V = Model_Class_V == null ? -1 : Model_Class_V.Depth;
            ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翑");
            ClassSelect_V = ClassSelect_V + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翝") + ClassType + eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃倰");
            if (Model_Class_V != null)
            {
                int i_V = DefaultId;
                string TempSelect_V = "";
                // The loop runs Depth + 1 times, so a record at Depth 0 gives exactly one select.
                for (int j_V = 0; j_V <= DefaultDepth_V; j_V++)
                {
                    // Depth 1 caps each select at one level below that record, and the sibling
                    // list keeps it to that record's level.
                    TempSelect_V = (GetClassSelect(ClassType, AgentUserId, i_V, 1, SelectName) + TempSelect_V);
                    i_V = GetParentId(i_V);
                }
                ClassSelect_V += TempSelect_V;
            }
            else
            {
                for (int i_V = 0; i_V <= MaxDepth_V; i_V++)
                {
                    if (i_V == 0)
                    {
                        ClassSelect_V += GetClassSelect(ClassType, AgentUserId, 0, 1, SelectName);
                    }
                }
            }
            ClassSelect_V += eIeglGJyj4SnWacship.eAD6HP1aF4207("𠄃翕");
            return ClassSelect_V;
        }
    }
}
