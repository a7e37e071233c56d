/*
 * Builds HTML and JavaScript for a three-level cascading drop-down over six-character codes made
 * of two-character segments, where "00" marks an unused level. GetCTSelect splits a default code
 * into three levels and calls GetCTSelectByParent once per level. GetCTSelectByParent fills each
 * list from BLL.CT.GetModelList, using the parent code's non-"00" prefix and trailing zeros as a
 * filter. GetCTName rebuilds a code's ancestors by zero-padding its prefixes and joins their
 * names. GetCTCode picks the deepest chosen value from a comma-separated post.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;

using System.Data.SqlClient;
using System.ComponentModel;

namespace Web.Lib
{
    public class CityHelper
    {
        /// <summary>
        /// Shared by every GetCTSelectByParent call; the GetCTName overloads create their own
        /// instance on each call.
        /// </summary>
        static BLL.CT bc = new BLL.CT();
        static Model.CT mc = new Model.CT();
        public CityHelper()
        {
        }
        /// <summary>
        /// The emitted script only has branches for the spans ID_1 and ID_2. For a change at level
        /// cn it sets Count = cn + 2 and clears the options of form1.CT_Select_Count through
        /// CT_Select_4.
        /// </summary>
        public static string GetCTScript(string ID)
        {//地区选择级联脚本
            string Scrpt = "<script language=\"javascript\">";
            Scrpt += "\r\nfunction Get_CT_Select(CTSelectId,ParentValue, cn) {";
            Scrpt += "\r\n    var Count = parseInt(cn) + 1 + 1;";
            for (var i = 1; i < 3; i++)
            {
                Scrpt += "\r\n    if (CTSelectId == \"" + ID + "_" + i + "\") {";
                Scrpt += "\r\n        for (var j = Count; j < 5; j++) {";
                Scrpt += "\r\n            eval(\"document.form1.CT_Select_\" + j + \".options.length=0;\");";
                Scrpt += "\r\n        }";
                Scrpt += "\r\n        document.getElementById(\"" + ID + "_\" + Count).style.display = \"none\";";
                Scrpt += "\r\n        if (Count < 4) document.getElementById(\"" + ID + "_\" + Count).style.display = \"none\";";
                Scrpt += "\r\n        document.getElementById(\"" + ID + "_" + i + "\").style.display = \"inline\";";
                Scrpt += "\r\n        document.getElementById(CTSelectId).style.display = \"inline\";";
                Scrpt += "\r\n        document.getElementById(\"" + ID + "_" + (i + 1) + "\").style.display = \"inline\";";
                if (i == 1)
                {
                    Scrpt += "\r\n    if (CTSelectId == \"" + ID + "_" + (i + 2) + "\") return;";
                }

                Scrpt += "\r\n    }";
            }
            Scrpt += "\r\n}";
            Scrpt += "\r\n</script>";
            return Scrpt;

        }
        /// <summary>
        /// Example: Parent "110000" leaves prefix "11", so this is level 2 and the filter is "like
        /// '%00' and like '11%' and &lt;&gt; '110000'". Parent "000000" gives level 1 with the
        /// filter "like '%0000'". Parent must be at least six characters or Substring throws.
        /// </summary>
        public static string GetCTSelectByParent(string SelectName, string SelectId, string Parent, string DefaultValue)
        {//按父栏目地区选择下拉框
            string ParentCode = Parent;
            string[] ParentNums = { Parent.Substring(0, 2), Parent.Substring(2, 2), Parent.Substring(4, 2) };
            int NotNumCount = 0;
            Parent = "";
            foreach (string str in ParentNums)
            {
                if (str == "00")
                {
                    NotNumCount++;
                    continue;
                }
                Parent += str;
            }
            // Each "00" segment counts as an empty level wherever it appears, not only at the end.
            int ParentNum = 3 - NotNumCount; //父栏目的层数
            int Num = ParentNum + 1; //本栏目的级别
            string SpaceCharacter = "";
            for (int i = 3; i > Num; i--) SpaceCharacter += "00";
            BLL.CT bcp = bc;

            // Doubling single quotes keeps each value inside its SQL string literal. The "<>"
            // condition drops the parent itself, because it also matches both patterns.
            List<Model.CT> mList = bcp.GetModelList(" CTCode like '%" + SpaceCharacter + "' and CTCode like '" + Parent.Replace("'", "''") + "%' and CTCode<>'" + ParentCode.Replace("'", "''") + "' ");
            // No children means no select element, so the caller's span stays empty.
            if (mList.Count > 0)
            {
                string cts = "<select  name=\"" + SelectName + "\" id=\"" + SelectId + "_" + Num + "\" style=\"display: ;\">";
                cts += "<option  value=\"\"></option>";

                for (int i = 0; i < mList.Count; i++)
                {
                    cts += "<option  value=\"" + mList[i].CTCode + "\"" + (mList[i].CTCode == DefaultValue ? " selected" : "") + ">" + mList[i].CTName + "</option>";
                }

                cts += "</select>";
                return cts;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Example: "110105" renders children of 000000, 110000 and 110100, with 110000, 110100 and
        /// 110105 selected. "110000" renders level 1 and the children of 11 with nothing picked,
        /// and leaves span 3 empty.
        /// </summary>
        public static string GetCTSelect(string SelectName, string SelectId, string DefaultValue)
        {//地区选择下拉框
            string CTS = "";
            if (string.IsNullOrEmpty(DefaultValue))
            {
                DefaultValue = "000000";
            }
            for (int i = 1; i <= 3; i++)
            {
                CTS += "<span id=\"" + SelectId + "_" + i + "\" style=\"display: ;\">";

                string Parent = "";
                // Parent is the first i-1 segments padded to six characters. ThisParent, built
                // next, is the first i segments and serves as this level's selected value.
                Parent = DefaultValue.Substring(0, (i - 1) * 2) + "000000";
                Parent = Parent.Substring(0, 6);
                string ThisParent = DefaultValue.Substring(0, i * 2) + "000000";
                string ThisCode = DefaultValue.Substring((i - 1) * 2, 2);
                ThisParent = ThisParent.Substring(0, 6);
                string ParenCode = "00" + Parent;
                // Prefixing "00" makes this the parent's own last segment, which is "00" at level
                // 1. A level is drawn when it or its parent has a chosen segment.
                ParenCode = ParenCode.Substring((i - 1) * 2, 2);
                if (ThisCode != "00" || ParenCode != "00")
                {
                    CTS += GetCTSelectByParent(SelectName, SelectId, Parent, ThisParent);
                }
                else if (i == 1 && DefaultValue == "000000")
                {
                    CTS += GetCTSelectByParent(SelectName, SelectId, Parent, ThisParent);
                }

                CTS += "</span>";

            }
            return CTS;
        }

        public static string GetCTName(string CTCode, bool IsFullPath)
        {//获取地区名称
            BLL.CT bcp = new BLL.CT();
            string CTName = "";
            if (IsFullPath)
            {
                // The loop runs once per non-"00" segment; "110100" looks up 110000 and then
                // 110100. The [0] index throws when a code has no matching row.
                for (int i = 1; i <= 3 - GetZeroSegmentCount(CTCode); i++)
                {
                    string Parent = CTCode.Substring(0, i * 2); int j = 6 - i * 2;
                    for (int k = 1; k <= j; k++) Parent += "0";
                    Model.CT mp = bcp.GetModelList(" CTCode='" + Parent.Replace("'", "''") + "' ")[0];
                    CTName += mp.CTName;
                }
            }
            else
            {
                Model.CT mp = bcp.GetModelList(" CTCode='" + CTCode.Replace("'", "''") + "' ")[0];
                CTName += mp.CTName;
            }
            return CTName;
        }
        /// <summary>
        /// Always appends SpaceCharacter after every name, the last one included, so "-" gives
        /// "A-B-".
        /// </summary>
        public static string GetCTName(string CTCode, string SpaceCharacter)
        {//获取地区名称
            BLL.CT bcp = new BLL.CT();
            string CTName = "";
            for (int i = 1; i <= 3 - GetZeroSegmentCount(CTCode); i++)
            {
                string Parent = CTCode.Substring(0, i * 2); int j = 6 - i * 2;
                for (int k = 1; k <= j; k++) Parent += "0";
                Model.CT mp = bcp.GetModelList(" CTCode='" + Parent.Replace("'", "''") + "' ")[0];
                CTName += mp.CTName + SpaceCharacter;
            }
            return CTName;
        }
        private static int GetZeroSegmentCount(string CTCode)
        {
            int n = 0;
            // Only whole two-character pairs are checked; an odd trailing character is ignored.
            for (int s = 0; s + 2 <= CTCode.Length; s += 2)
            {
                if (CTCode.Substring(s, 2) == "00") n++;
            }
            return n;
        }
        /// <summary>
        /// Scans from the end and returns the first entry that is neither empty nor "000000" after
        /// trimming, without trimming it. "110000,110100,000000" gives "110100", and an input with
        /// no such entry gives string.Empty. Null or empty input gives "000000".
        /// </summary>
        public static string GetCTCode(string CTCode)
        {

            string val = string.Empty;
            if (!string.IsNullOrEmpty(CTCode))
            {
                string[] vals = CTCode.Split(',');
                for (int i = vals.Length - 1; i >= 0; i--)
                {
                    if (!string.IsNullOrEmpty(vals[i]) && vals[i].Trim() != "000000")
                    {
                        val = vals[i];
                        break;
                    }
                }
            }
            else
            {
                val = "000000";
            }
            return val;
        }
    }
}
