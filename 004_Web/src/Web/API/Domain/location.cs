/*
 * Resolves a region code to a comma-joined Chinese name through CityHelper and fills a
 * locationModel with each part (province, city, third level) in Chinese, full pinyin and, for
 * province and city, pinyin initials.
 */
using CommonLib;
using Model;
using System;
using System.Web;

namespace Web.API.Domain
{
    public class location
    {
        public static locationModel GetInfo(string CTCode)
        {
            locationModel lm = new locationModel();
            string tmpname = Web.Lib.CityHelper.GetCTName(CTCode,",");
            // Split always yields at least one element, so strs[0] is safe even for an empty name;
            // later parts are filled only when present.
            string[] strs = tmpname.Split(',');
            lm.fullCN = tmpname;

            lm.fullEN = HanziToPinyin.GetAllPYLetters(tmpname);

            lm.uprov1 = strs[0];
            lm.uprov2 = HanziToPinyin.GetAllPYLetters(lm.uprov1);
            lm.uprov3 = HanziToPinyin.GetFirstPYLetter(lm.uprov1);
            if (strs.Length >= 2)
            {
                lm.ucity1 = strs[1];
                lm.ucity2 = HanziToPinyin.GetAllPYLetters(lm.ucity1);
                lm.uctiy3 = HanziToPinyin.GetFirstPYLetter(lm.ucity1);
            }
            if (strs.Length >= 3)
            {
                lm.ucountry1 = strs[2];
                lm.ucountry2 = HanziToPinyin.GetAllPYLetters(lm.ucountry1);
            }
            return lm;
        }
    }
}
