/*
 * Converts attribute strings to and from ProAttr and UserAttr lists. Entries are separated by ';'
 * and fields by '|', e.g. Color|Red;Size|L. The list-to-string methods use each class's own
 * ToString, so their output parses back with the matching string-to-list method.
 * GetRequestToString reparses a UserAttr string, refills each value from the current HTTP request
 * and serializes it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Web.Lib.Shop
{
    public class Helper
    {
        /// <summary>
        /// 将一个字符串转换为商品属性类
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static ProAttr StringToProAttr(string str)
        {
            // Null or empty input returns an attribute with both fields null. Input without a '|'
            // makes sArray[1] throw IndexOutOfRangeException, and any fields past the second are
            // ignored.
            ProAttr uai = new ProAttr();
            if (!string.IsNullOrEmpty(str))
            {
                string[] sArray = Regex.Split(str, "\\|");
                uai.AttrName = sArray[0];
                uai.AttrValue = sArray[1];
            }
            return uai;
        }

        /// <summary>
        /// 将商品属性字符串转换为一个属性集合
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static List<ProAttr> StringToListProAttr(string str)
        {
            List<ProAttr> lpa = new List<ProAttr>();
            // Every segment becomes an entry, so an empty string or a trailing ';' yields an
            // attribute with null fields. A null string makes Regex.Split throw.
            string[] sArray = Regex.Split(str, ";");
            foreach (string i in sArray)
            {
                lpa.Add(StringToProAttr(i));
            }
            return lpa;
        }

        /// <summary>
        /// 将一个属性集合转换为字符串
        /// </summary>
        /// <param name="lpa"></param>
        /// <returns></returns>
        public static string ProAttrListToString(List<ProAttr> lpa)
        {
            string str = "";
            int i = 0;
            foreach (ProAttr j in lpa)
            {
                // j is typed ProAttr, so this calls the name|value method declared with new, not
                // Object.ToString. The ';' goes only between entries, never after the last.
                str = str + j.ToString();
                i++;
                if (i < lpa.Count)
                {
                    str = str + ";";
                }
            }
            return str;
        }

        /// <summary>
        /// 将一个字符串转换为用户属性类
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static UserAttr StringToUserAttr(string str)
        {
            UserAttr uau = new UserAttr();
            if (!string.IsNullOrEmpty(str))
            {
                string[] sArray = Regex.Split(str, "\\|");
                uau.AttrName = sArray[0];
                uau.AttrValue = sArray[1];
                // Enum.Parse accepts both member names and the numeric text that UserAttr.ToString
                // writes. An unknown name or a missing third field throws.
                uau.UAT = (UserAttrType)Enum.Parse(typeof(UserAttrType), sArray[2]);
            }
            return uau;
        }

        /// <summary>
        /// 将用户属性字符串转换为一个属性集合
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static List<UserAttr> StringToListUserAttr(string str)
        {
            List<UserAttr> lua = new List<UserAttr>();
            string[] sArray = Regex.Split(str, ";");
            foreach (string i in sArray)
            {
                lua.Add(StringToUserAttr(i));
            }
            return lua;
        }

        /// <summary>
        /// 修改属性
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetRequestToString(string str)
        {
            List<UserAttr> luasou = StringToListUserAttr(str);
            List<UserAttr> luasin = new List<UserAttr>();
            foreach (UserAttr i in luasou)
            {
                // A key absent from the request gives null, which serializes as an empty field,
                // e.g. Age||1.
                string v = System.Web.HttpContext.Current.Request[i.AttrName];
                // Stripping ';' and '|' keeps posted text from adding entries or fields, so a
                // posted 3;4 is stored as 34.
                i.AttrValue = v == null ? null : v.Replace(";", "").Replace("|", "");
                luasin.Add(i);
            }
            return UserAttrListToString(luasin);
        }

        /// <summary>
        /// 将一个属性集合转换为字符串
        /// </summary>
        /// <param name="lua"></param>
        /// <returns></returns>
        public static string UserAttrListToString(List<UserAttr> lua)
        {
            string str = "";
            int i = 0;
            foreach (UserAttr j in lua)
            {
                str = str + j.ToString();
                i++;
                if (i < lua.Count)
                {
                    str = str + ";";
                }
            }
            return str;
        }
    }
}
