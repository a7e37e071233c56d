/*
 * Handles domain registration records. Bind reads a posted form field by field into a
 * Model.DomainUser, validating as it goes and stopping at the first bad field with a message in
 * backMsg. On success it finally stamps a random six-digit password, a waiting-to-submit state and
 * the current time. Which fields are required depends on values read earlier, so the order of
 * reads matters: the encoding decides the pinyin and location checks, the suffix decides the
 * certificate and ACN/ABN checks, and isTheSame decides whether the technical contact is read.
 * GetList is replaced by a query that joins each domain to its domain-class orders.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Cryptography;

namespace BLL
{
    /// <summary>
    /// 业务逻辑类 DomainUser 。
    /// </summary>
    public class DomainUser : DBUtility.Base.BllBase<DAL.DomainUser, Model.DomainUser>
    {
        public DomainUser() { }
        #region 域名注册商实名信息绑定
        /// <summary>
        /// 域名注册商实名信息绑定
        /// </summary>
        /// <param name="md">域名注册商实名信息实体类</param>
        /// <param name="backMsg">反回的错误信息</param>
        /// <returns></returns>
        public bool Bind(ref Model.DomainUser md, ref string backMsg)
        {
            //域名注册商实名信息
            md.Domain = CommonLib.GetRequest.GetString("Domain", CommonLib.Method.Post, "").ToLower();
            // Domain and DomainRoot are lower-cased before use, so later checks such as
            // Contains(".uk") see lower-case text; "Example" + ".COM" is tested against the regex
            // as "example.com".
            md.DomainRoot = CommonLib.GetRequest.GetString("DomainRoot", CommonLib.Method.Post, "").ToLower();
            string d = md.Domain + md.DomainRoot;
            if (!CommonLib.Helper.CheckRegex(d, CommonLib.RegexString.RegEx_Domain))
            {
                backMsg = "错误：域名格式";
                return false;
            }
            // The encoding chosen here drives both DomainType and the extra ZH/TW checks further
            // down. A name for which StrIsCH is true gets DomainENCZH when the DomainENC field is
            // exactly "ZH", and DomainENCTW for any other value, including absence. Every other
            // name gets DomainENCEN.
            if (CommonLib.Helper.StrIsCH(d))
            {
                if (CommonLib.GetRequest.GetString("DomainENC", CommonLib.Method.Post, "") == "ZH")
                    md.DomainENC = CommonLib.ServerRes.DomainENCZH;
                else
                    md.DomainENC = CommonLib.ServerRes.DomainENCTW;
            }
            else
            {
                md.DomainENC = CommonLib.ServerRes.DomainENCEN;
            }
            // Only DomainENCEN maps to 国际域名; both ZH and TW map to 国内域名.
            md.DomainType = md.DomainENC == CommonLib.ServerRes.DomainENCEN ? (int)CommonLib.Enums.DomainType.国际域名 : (int)CommonLib.Enums.DomainType.国内域名;
            // Each required field is read and checked in turn. On the first empty one the method
            // returns false with that field's message, leaving md holding the values assigned so
            // far.
            md.uname1 = CommonLib.GetRequest.GetString("uname1", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.uname1))
            {
                backMsg = "错误：域名持有人";
                return false;
            }
            md.uname2 = CommonLib.GetRequest.GetString("uname2", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.uname2))
            {
                backMsg = "错误：域名持有人(英文)";
                return false;
            }
            md.rname1 = CommonLib.GetRequest.GetString("rname1", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.rname1))
            {
                backMsg = "错误：注册商";
                return false;
            }
            md.rname2 = CommonLib.GetRequest.GetString("rname2", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.rname2))
            {
                backMsg = "错误：注册商(英文)";
                return false;
            }
            md.uaddr1 = CommonLib.GetRequest.GetString("uaddr1", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.uaddr1))
            {
                backMsg = "错误：地址";
                return false;
            }
            md.uaddr2 = CommonLib.GetRequest.GetString("uaddr2", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.uaddr2))
            {
                backMsg = "错误：地址(英文)";
                return false;
            }
            md.uemail = CommonLib.GetRequest.GetString("uemail", CommonLib.Method.Post, "");
            // The email is validated against a regex rather than by an emptiness test.
            if (!CommonLib.Helper.CheckRegex(md.uemail, CommonLib.RegexString.Regex_EMail))
            {
                backMsg = "错误：域名持有人Email";
                return false;
            }
            // uname3, uname4 and location are read for every encoding but required only for ZH and
            // TW.
            md.uname3 = CommonLib.GetRequest.GetString("uname3", CommonLib.Method.Post, "");
            md.uname4 = CommonLib.GetRequest.GetString("uname4", CommonLib.Method.Post, "");
            md.location = CommonLib.GetRequest.GetString("location", CommonLib.Method.Post, "");
            if (md.DomainENC == CommonLib.ServerRes.DomainENCZH || md.DomainENC == CommonLib.ServerRes.DomainENCTW)
            {
                if (string.IsNullOrEmpty(md.location))
                {
                    backMsg = "错误：国家编码";
                    return false;
                }
                if (string.IsNullOrEmpty(md.uname3))
                {
                    backMsg = "错误：域名持有人拼音";
                    return false;
                }
                if (string.IsNullOrEmpty(md.uname4))
                {
                    backMsg = "错误：姓拼音";
                    return false;
                }
            }
            md.certcode = CommonLib.GetRequest.GetString("certcode", CommonLib.Method.Post, "");
            md.certtype = CommonLib.GetRequest.GetString("certtype", CommonLib.Method.Post, "");
            md.entitytype = CommonLib.GetRequest.GetString("entitytype", CommonLib.Method.Post, "");
            // Contains is a substring test, so a root such as ".co.uk" or ".uk.com" triggers the
            // certificate checks, just as ".com.au" triggers the ACN or ABN check below.
            if (md.DomainRoot.Contains(".uk"))
            {
                if (string.IsNullOrEmpty(md.certcode))
                {
                    backMsg = "错误：注册证书编号";
                    return false;
                }
                if (string.IsNullOrEmpty(md.certtype))
                {
                    backMsg = "错误：注册证书类型";
                    return false;
                }
                if (string.IsNullOrEmpty(md.entitytype))
                {
                    backMsg = "错误：域名持有人分类";
                    return false;
                }
            }
            md.uincode = CommonLib.GetRequest.GetString("uincode", CommonLib.Method.Post, "");
            if (md.DomainRoot.Contains(".au") && string.IsNullOrEmpty(md.uincode))
            {
                backMsg = "错误：ACN or ABN";
                return false;
            }
            md.APIType = CommonLib.GetRequest.GetInt32("APIType", CommonLib.Method.Post, 0);
            md.dns1 = CommonLib.GetRequest.GetString("dns1", CommonLib.Method.Post, "");
            md.dns2 = CommonLib.GetRequest.GetString("dns2", CommonLib.Method.Post, "");
            md.ManageUrl = "";
            // PassWord is set to six random decimal digits from RandomDigits.
            md.PassWord = RandomDigits(6);

            //管理员信息
            md.trade = CommonLib.GetRequest.GetString("trade", CommonLib.Method.Post, "");
            // The fax country code defaults to "86" and is neither validated nor counted in the
            // length limit. The area code is optional but must be numeric when given.
            md.ufaxc = CommonLib.GetRequest.GetString("ufaxc", CommonLib.Method.Post, "86");
            md.ufaxa = CommonLib.GetRequest.GetString("ufaxa", CommonLib.Method.Post, "");
            if (!string.IsNullOrEmpty(md.ufaxa) && !CommonLib.Helper.IsNumeric(md.ufaxa))
            {
                backMsg = "错误：管理员传真区号";
                return false;
            }
            md.ufaxn = CommonLib.GetRequest.GetString("ufaxn", CommonLib.Method.Post, "");
            if (!CommonLib.Helper.IsNumeric(md.ufaxn))
            {
                backMsg = "错误：管理员传真";
                return false;
            }
            // Area code plus number may not exceed 12 characters: "0755" + "12345678" is 12 and
            // passes, while "010" + "1234567890" is 13 and fails. The telephone and technical
            // contact checks apply the same rule.
            if ((md.ufaxa + md.ufaxn).Length > 12)
            {
                backMsg = "错误：管理员传真超过限长12字符";
                return false;
            }
            md.ufaxe = CommonLib.GetRequest.GetString("ufaxe", CommonLib.Method.Post, "");
            md.utelc = CommonLib.GetRequest.GetString("utelc", CommonLib.Method.Post, "86");
            md.utela = CommonLib.GetRequest.GetString("utela", CommonLib.Method.Post, "");
            if (!string.IsNullOrEmpty(md.utela) && !CommonLib.Helper.IsNumeric(md.utela))
            {
                backMsg = "错误：管理员电话区号";
                return false;
            }
            md.uteln = CommonLib.GetRequest.GetString("uteln", CommonLib.Method.Post, "");
            if (!CommonLib.Helper.IsNumeric(md.uteln))
            {
                backMsg = "错误：管理员电话";
                return false;
            }
            if ((md.utela + md.uteln).Length > 12)
            {
                backMsg = "错误：管理员电话超过限长12字符";
                return false;
            }
            md.utele = CommonLib.GetRequest.GetString("utele", CommonLib.Method.Post, "");


            //技术/代理管理员信息
            bool isTheSame = bool.Parse(CommonLib.GetRequest.GetString("isTheSame", CommonLib.Method.Post, "False"));
            // When isTheSame is true none of the a* fields are read, so md keeps whatever values
            // they already held.
            if (!isTheSame)
            {
                md.aname1 = CommonLib.GetRequest.GetString("aname1", CommonLib.Method.Post, "");
                if (string.IsNullOrEmpty(md.aname1))
                {
                    backMsg = "错误：技术/代理管理员名称";
                    return false;
                }
                md.aname2 = CommonLib.GetRequest.GetString("aname2", CommonLib.Method.Post, "");
                // The English technical contact name is required only for DomainENCEN names.
                if (md.DomainENC == CommonLib.ServerRes.DomainENCEN && string.IsNullOrEmpty(md.aname2))
                {
                    backMsg = "错误：技术/代理管理员名称英文";
                    return false;
                }
                md.aemail = CommonLib.GetRequest.GetString("aemail", CommonLib.Method.Post, "");
                if (!CommonLib.Helper.CheckRegex(md.aemail, CommonLib.RegexString.Regex_EMail))
                {
                    backMsg = "错误：技术/代理管理员Email";
                    return false;
                }
                md.atelc = CommonLib.GetRequest.GetString("atelc", CommonLib.Method.Post, "86");
                md.atela = CommonLib.GetRequest.GetString("atela", CommonLib.Method.Post, "");
                if (!string.IsNullOrEmpty(md.atela) && !CommonLib.Helper.IsNumeric(md.atela))
                {
                    backMsg = "错误：技术/代理管理员电话区号";
                    return false;
                }
                md.ateln = CommonLib.GetRequest.GetString("ateln", CommonLib.Method.Post, "");
                if (!CommonLib.Helper.IsNumeric(md.ateln))
                {
                    backMsg = "错误：技术/代理管理员电话";
                    return false;
                }
                if ((md.atela + md.ateln).Length > 12)
                {
                    backMsg = "错误：技术/代理管理员电话超过限长12字符";
                    return false;
                }
                md.atele = CommonLib.GetRequest.GetString("atele", CommonLib.Method.Post, "");
                md.afaxc = CommonLib.GetRequest.GetString("afaxc", CommonLib.Method.Post, "86");
                md.afaxa = CommonLib.GetRequest.GetString("afaxa", CommonLib.Method.Post, "");
                if (!string.IsNullOrEmpty(md.afaxa) && !CommonLib.Helper.IsNumeric(md.afaxa))
                {
                    backMsg = "错误：技术/代理管理员传真区号";
                    return false;
                }
                md.afaxn = CommonLib.GetRequest.GetString("afaxn", CommonLib.Method.Post, "");
                if (!CommonLib.Helper.IsNumeric(md.afaxn))
                {
                    backMsg = "错误：技术/代理管理员传真";
                    return false;
                }
                if ((md.afaxa + md.afaxn).Length > 12)
                {
                    backMsg = "错误：技术/代理管理员传真超过限长12字符";
                    return false;
                }
                md.afaxe = CommonLib.GetRequest.GetString("afaxe", CommonLib.Method.Post, "");
            }

            //域名持有人所在地
            md.CTCode = Web.Lib.CityHelper.GetCTCode(CommonLib.GetRequest.GetString("ctcode", CommonLib.Method.Post, "CN86"));
            md.ust = CommonLib.GetRequest.GetString("ust", CommonLib.Method.Post, "locale=en");
            md.uzip = CommonLib.GetRequest.GetString("uzip", CommonLib.Method.Post, "");
            if (string.IsNullOrEmpty(md.uzip))
            {
                backMsg = "错误：邮编";
                return false;
            }

            //其他
            md.APIBackStr = "";
            // This read decides the final APIType; an absent field yields WeiYuan.
            md.APIType = CommonLib.GetRequest.GetInt32("APIType", CommonLib.Method.Post, (int)CommonLib.API.Pro_APIType.WeiYuan);
            // BuyTime defaults to 1, and zero or negative values such as -3 are raised to 1.
            md.BuyTime = CommonLib.GetRequest.GetInt32("BuyTime", CommonLib.Method.Post, 1);
            if (md.BuyTime <= 0)
            {
                md.BuyTime = 1;
            }
            md.State = (int)CommonLib.Enums.OrderState.等待提交;
            // RegDate and AddDate come from two separate DateTime.Now calls, so they can differ by
            // a few ticks.
            md.RegDate = System.DateTime.Now;
            md.AddDate = System.DateTime.Now;
            return true;
        }
        #endregion
        #region 域名及其订单
        /// <summary>
        /// 域名连同其订单(o):会员 MemberId、到期 ExpirationTime;站内没有自动续费,AutoRenew 都为 0
        /// </summary>
        public new DataSet GetList(string selRow, int topNum, string condition, string order)
        {
            // selRow is not used. The table expression left-joins domain-class orders on ControlId
            // = id, adding MemberId, ExpirationTime and a constant AutoRenew of 0. A domain with
            // no order still appears with nulls, and one with several orders appears once per
            // order.
            return dal.GetList("brabenix_DomainUser left join (select ControlId, UserId as MemberId, EndDate as ExpirationTime, 0 as AutoRenew from brabenix_Order where ClassType=" + (int)CommonLib.Enums.ClassType.Domain + ") o on o.ControlId=brabenix_DomainUser.id", topNum, condition, order, "");
        }
        #endregion

        /// <summary>
        /// Builds a string of decimal digits from a cryptographic random generator; a length of 0
        /// gives an empty string.
        /// </summary>
        private static string RandomDigits(int length)
        {
            char[] digits = new char[length];
            byte[] buffer = new byte[1];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < length; i++)
                {
                    do
                    {
                        rng.GetBytes(buffer);
                    } while (buffer[0] >= 250);
                    digits[i] = (char)('0' + buffer[0] % 10);
                }
            }
            return new string(digits);
        }
    }
}
