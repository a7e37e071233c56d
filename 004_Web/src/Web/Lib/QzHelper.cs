/*
 * Instance helpers for page templates. They do arithmetic on loosely typed values, mask and pad
 * strings, work out percentages and day differences, and turn integers into enum names. They also
 * split strings and read the parts, and query ad lists. Several methods only forward to other Lib
 * helpers or CommonLib. Unparsable numbers or dates usually give 0 or an empty string instead of
 * an exception, but arguments passed through ToString throw when null.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Data;
using CommonLib;
using System.Text.RegularExpressions;
namespace Web.Lib
{
    public class QzHelper
    {
        #region 数组是否包含某值
        /// <summary>
        /// 数组是否包含某值
        /// </summary>
        /// <param name="a">数组</param>
        /// <param name="b">判断对象</param>
        /// <returns></returns>
        public bool ArrayContains(Array a, object b)
        {
            // Array.IndexOf compares elements with Equals, so the boxed type matters: an int 5 is
            // not found in a long array holding 5.
            int index = Array.IndexOf(a,b);
            if (index > -1)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 计算数字
        /// <summary>
        /// 计算数字
        /// </summary>
        /// <param name="Number1">数字1</param>
        /// <param name="Number2">数字2</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public string CountNum(object Number1, object Number2, string type)
        {
            // Both operands go through ToString before CommonLib.ToObj.GetDecimal, so a null
            // operand throws before any conversion.
            decimal sum = CommonLib.ToObj.GetDecimal(Number1.ToString(), 0);
            decimal sub = CommonLib.ToObj.GetDecimal(Number2.ToString(), 0);
            switch (type)
            {
                case "+":
                    return (sum + sub).ToString();
                case "-":
                    return (sum - sub).ToString();
                // Multiplication is chosen by a capital X, not by *. Any operator outside the four
                // cases returns an empty string; CountNum(7, 2, "-") gives "5".
                case "X":
                    return (sum * sub).ToString();
                case "/":
                    // Decimal division by a zero second operand throws DivideByZeroException.
                    return (sum / sub).ToString();

            }
            return ""; ;
        }
        #endregion

        #region 隐蔽字符串
        /// <summary>
        /// 隐蔽字符串
        /// </summary>
        /// <param name="substr">源字符串</param>
        /// <param name="restr">替换字符串</param>
        /// <returns></returns>
        public string StringHiddenAny(object substr, string restr)
        {
            string returnstr = "";
            string lestr = substr.ToString();
            if (string.IsNullOrEmpty(lestr))
            {
                return restr + restr + restr;
            }
            // Only strings longer than two characters keep their first and last character.
            // ("abcdef", "*") gives "a***f", while "ab" gives "***".
            if (lestr.Length > 2)
            {
                returnstr = lestr.Substring(0, 1) + restr + restr + restr + lestr.Substring(lestr.Length - 1, 1);
                return returnstr;
            }
            return restr + restr + restr;
        }
        #endregion

        #region 填补字符串HeadStr+PadStr.PadLeft(totalWidth, PadChar.ToCharArray()[0])
        /// <summary>
        /// 填补字符串HeadStr+PadStr.PadLeft(totalWidth, PadChar.ToCharArray()[0])
        /// </summary>
        /// <param name="HeadStr"></param>
        /// <param name="PadStr"></param>
        /// <param name="totalWidth"></param>
        /// <param name="PadChar"></param>
        /// <returns></returns>
        public string PadLeft(string HeadStr, string PadStr, int totalWidth, string PadChar)
        {
            // Only the first character of PadChar is used, and an empty PadChar throws. ("NO",
            // "42", 5, "0") gives "NO00042".
            return HeadStr + PadStr.PadLeft(totalWidth, PadChar.ToCharArray()[0]);
        }
        #endregion

        #region 编码URL

        public string UrlEnCode(string str)
        {
            // Works only inside an HTTP request, since it goes through HttpContext.Current.
            return HttpContext.Current.Server.UrlEncode(str);
        }

        #endregion

        #region 计算百分比
        /// <summary>
        /// 计算百分比
        /// </summary>
        /// <param name="Num1"></param>
        /// <param name="Num2"></param>
        /// <returns></returns>
        public int GetPercentage(string Num1, string Num2)
        {
            double d1 = 0.0;
            double d2 = 0.0;

            try
            {
                // If either value fails to parse, the whole result is 0.
                d1 = Double.Parse(Num1);
            }
            catch
            {
                return 0;
            }
            try
            {
                d2 = Double.Parse(Num2);
            }
            catch
            {
                return 0;
            }

            //d1/d2*100=x%
            //d1/(d1/x%)=d2
            if (d1 == d2)
            {
                if (d1 == 0)
                {
                    return 0;
                }
                else
                {
                    return 100;
                }
            }
            else if (d2 > d1)
            {
                // In this branch d2 exceeds d1, so d2 can be 0 only when d1 is negative.
                if (d2 == 0)
                {
                    return 0;
                }
                else
                {
                    // The cast truncates, so ("1", "3") gives 33 and ("2", "3") gives 66.
                    return (int)(d1 / d2 * 100);
                }

            }
            else
            {
                // A numerator larger than the denominator is capped at 100.
                return 100;
            }
        }
        #endregion

        #region 获取时间
        /// <summary>
        /// 获取时间
        /// </summary>
        public DateTime GetDate
        {
            // Read afresh on every access, in local server time.
            get { return DateTime.Now; }
        }
        #endregion

        #region 获取时间间隔

        /// <summary>
        /// 获取时间间隔
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public int GetTimeCharacterspace(string time1, string time2)
        {

            DateTime ts1 = DateTime.Now;
            DateTime ts2 = DateTime.Now;

            try
            {
                ts1 = DateTime.Parse(time1);
            }
            catch
            {
                return 0;
            }
            try
            {
                ts2 = DateTime.Parse(time2);
            }
            catch
            {
                return 0;
            }

            // The result is time1 minus time2 in whole days, truncated toward zero. A time1 36
            // hours after time2 gives 1, and 36 hours before gives -1.
            TimeSpan result = ts1 - ts2;
            return result.Days;

        }

        #endregion


        #region 四舍五入
        public decimal Round(object Content, int length)
        {
            decimal d = CommonLib.ToObj.GetDecimal(Content.ToString(), 0);
            // Math.Round on decimal uses banker's rounding by default, so 2.345 to two places
            // gives 2.34 and 2.355 gives 2.36.
            return Math.Round(d, length);
        }
        #endregion


        #region 获取当前文档分类目录
        /// <summary>
        /// 获取当前文档分类目录
        /// </summary>
        /// <param name="ClassId">分类Id</param>
        /// <param name="BlankString">间隔文本</param>
        /// <param name="LinkLeftStr">链接左边字符串</param>
        /// <param name="LinkRightStr">链接右边字符串</param>
        /// <param name="LinkTarget">连接打开方式</param>
        /// <returns></returns>
        public string GetClassPath(int ClassId, string BlankString, string LinkLeftStr, string LinkRightStr, string LinkTarget)
        {
            return Lib.ClassHelper.GetClassPath(ClassId, BlankString, LinkLeftStr, LinkRightStr, LinkTarget);
        }
        #endregion

        #region 判断对象是否为空和为NULL
        /// <summary>
        /// 判断对象是否为空和为NULL
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns></returns>
        public bool IsEmptyOrNull(object obj)
        {
            // Returns true only when ToString yields an empty string; a null argument throws when
            // ToString is called.
            return string.IsNullOrEmpty(obj.ToString());
        }
        #endregion

        #region 获取模板Cookie
        /// <summary>
        /// 获取模板Cookie
        /// </summary>
        /// <param name="CookieName">Cookie名称</param>
        /// <returns></returns>
        public string GetCookie(string CookieName)
        {
            return Lib.CookiesHelper.GetCookiesValue(CookieName);
        }
        #endregion

        #region 使用DES加密算法解密字符串
        /// <summary>
        /// 使用DES加密算法解密字符串
        /// </summary>
        /// <param name="InputStr">待解密的字符串</param>
        /// <returns>解密后的字符串</returns>
        public string DecryptDES(string InputStr)
        {
            return CommonLib.Helper.DecryptDES(InputStr);
        }
        #endregion

        #region 分割字符串[固定的格式$*@∈|%值1$*@∈|%值2$*@∈|%值3]
        /// <summary>
        /// 分割字符串[固定的格式$*@∈|%值1$*@∈|%值2$*@∈|%值3]
        /// </summary>
        /// <param name="InputStr"></param>
        /// <param name="SplitStr"></param>
        /// <returns></returns>
        public string[] Split(string InputStr, string SplitStr)
        {
            // Null or empty input returns null, which ReadArray turns into an empty string.
            if (string.IsNullOrEmpty(InputStr))
            {
                return null;
            }
            // SplitStr is escaped in full, so every character of it is matched literally.
            Regex r = new Regex(Regex.Escape(SplitStr));
            return r.Split(InputStr);

        }
        #endregion
        #region 读取分割后的字符串数组
        /// <summary>
        /// 读取分割后的字符串数组
        /// </summary>
        /// <param name="InputArrar">源格式为Split的数组</param>
        /// <param name="ReadIndex">读取地址</param>
        /// <returns></returns>
        public string ReadArray(string[] InputArrar, int ReadIndex)
        {
            if (InputArrar == null)
            {
                return "";
            }
            // An index past the end gives an empty string; a negative index passes this check and
            // throws.
            return (InputArrar.Length > ReadIndex ? InputArrar[ReadIndex] : "");
        }
        #endregion

        #region 读取支付套API名称
        public string GetPayAPIName(int APIType)
        {
            // Enum.Parse accepts a digit string even when no member has that value, so an
            // undefined number comes back as its digits, for example 99 gives "99".
            return Enum.Parse(typeof(CommonLib.API.Pay_APIType), APIType.ToString()).ToString();
        }
        #endregion

        #region 枚举类型转字符
        /// <summary>
        /// 将整数表示的枚举类型转换为文字表达式
        /// </summary>
        /// <param name="EnumInt">枚举类型的整数表达式字符串</param>
        /// <param name="EnumName">枚举名,原形为typeof(CommonLib.API.Wy_APIType)[OrderState,RentSate,SystemType, Pro_APIType,SysArticleType]</param>
        /// <returns></returns>
        public string IntToEnumString(string EnumInt, string EnumName)
        {
            // The text is converted with ToObj.GetInt32 and handed to the integer overload.
            return IntToEnumString(CommonLib.ToObj.GetInt32(EnumInt, 0), EnumName);
        }
        /// <summary>
        /// 将整数表示的枚举类型转换为文字表达式
        /// </summary>
        /// <param name="EnumInt">枚举类型的整数表达式</param>
        /// <param name="EnumName">枚举名,原形为typeof(CommonLib.API.Wy_APIType)[OrderState,RentSate,SystemType,Pro_APIType,SysArticleType]</param>
        /// <returns></returns>
        public string IntToEnumString(int EnumInt, string EnumName)
        {
            string RetutnStr = "";
            // Only these five enum names are recognised, and any other name returns an empty
            // string. As with GetPayAPIName, a number with no matching member comes back as its
            // digits rather than throwing.
            switch (EnumName)
            {
                case "SysArticleType":
                    try
                    {
                        RetutnStr = Enum.Parse(typeof(CommonLib.Enums.SysArticleType), EnumInt.ToString()).ToString();
                    }
                    catch
                    {
                        RetutnStr = "";
                    }
                    break;
                case "Pro_APIType":
                    try
                    {
                        RetutnStr = Enum.Parse(typeof(CommonLib.API.Pro_APIType), EnumInt.ToString()).ToString();
                    }
                    catch
                    {
                        RetutnStr = "";
                    }
                    break;
                case "OrderState":
                    try
                    {
                        RetutnStr = Enum.Parse(typeof(CommonLib.Enums.OrderState), EnumInt.ToString()).ToString();
                    }
                    catch
                    {
                        RetutnStr = "";
                    }
                    break;
                case "RentSate":
                    try
                    {
                        RetutnStr = Enum.Parse(typeof(CommonLib.Enums.RentSate), EnumInt.ToString()).ToString();
                    }
                    catch
                    {
                        RetutnStr = "";
                    }
                    break;
                case "SystemType":
                    try
                    {
                        RetutnStr = Enum.Parse(typeof(CommonLib.Enums.SystemType), EnumInt.ToString()).ToString();
                    }
                    catch
                    {
                        RetutnStr = "";
                    }
                    break;

            }
            return RetutnStr;

        }
        #endregion

        #region 获取省份城市分类脚本
        public string GetCTScript(string SelectName)
        {
            return Lib.CityHelper.GetCTScript(SelectName);
        }
        #endregion

        #region 获取省份城市分类Select
        public string GetCTSelect(string SelectName, string SelectId, string DefaultValue)
        {
            return Lib.CityHelper.GetCTSelect(SelectName, SelectId, DefaultValue);
        }
        #endregion

        #region 获取站内帮助栏目树
        /// <summary>
        /// 获取站内帮助栏目树
        /// </summary>
        /// <param name="ClassType">分类类型</param>
        /// <param name="DefaultId">默认ID</param>
        /// <param name="SelectName">下拉菜单名</param>
        /// <returns></returns>
        public string GetStepSelect(int ClassType, int DefaultId, string SelectName)
        {
            // The agent user is looked up again on every call and passed to ClassHelper along with
            // the other arguments.
            int AgentUser = BLL.SysApplication.AgentUser();

            return ClassHelper.GetStepSelect(ClassType, AgentUser, DefaultId, SelectName);
        }
        #endregion

        #region 计算日期间隔
        public string GetDiffDays(DateTime dt1, DateTime dt2)
        {
            // Subtracts dt1 from dt2, the reverse order of GetTimeCharacterspace, so a later dt2
            // gives a positive count; partial days are dropped.
            TimeSpan DiffTime = dt2 - dt1;
            return DiffTime.Days.ToString();
        }
        #endregion

        #region 获取广告列表
        /// <summary>
        /// 获取广告列表
        /// </summary>
        /// <param name="TemplateId">模板Id</param>
        /// <param name="PlaceIndex">广告位置</param>
        /// <param name="AgentUserId"></param>
        /// <returns></returns>
        public DataRowCollection GetAdList(int TemplateId, int PlaceIndex, int AgentUserId)
        {
            BLL.Ad add = new BLL.Ad();
            string strWhere = "IsShow=1";
            // A TopNumber of -1 and descending ADOrder ordering are passed to Ad.GetList
            // unchanged.
            int TopNumber = -1;
            string OrderBy = "ADOrder DESC";
            // Only visible ads matching the template, the placement and the agent user are
            // selected; the integer ids are joined straight into the filter text.
            strWhere = strWhere + " AND LinkTemplateId=" + TemplateId + " AND PlaceIndex=" + PlaceIndex + " And AgentUserId=" + AgentUserId;
            // Only the rows of the first table in the returned DataSet are handed back.
            return add.GetList(strWhere, TopNumber, OrderBy).Tables[0].Rows;
        }
        #endregion

    }
}
