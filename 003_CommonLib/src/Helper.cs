using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace CommonLib
{
    /// <summary>
    /// 公共帮助方法
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// DES的密钥和向量，Web、Core和任务服务共用，彼此才能解开对方的数据和消息
        /// </summary>
        internal const string DESKey = "KEY_8CHR";
        private const string DESIV = "IV_8CHRS";

        private static object locker = new object();
        private static Random random = new Random();

        /// <summary>
        /// DES加密，结果为Base64
        /// </summary>
        public static string EncryptDES(string encryptString)
        {
            try
            {
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(Encoding.UTF8.GetBytes(DESKey), Encoding.UTF8.GetBytes(DESIV)), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return encryptString;
            }
        }

        /// <summary>
        /// DES解密，解不开时原样返回
        /// </summary>
        public static string DecryptDES(string decryptString)
        {
            try
            {
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(Encoding.UTF8.GetBytes(DESKey), Encoding.UTF8.GetBytes(DESIV)), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch
            {
                return decryptString;
            }
        }

        /// <summary>
        /// MD5，大写十六进制；code为16时取中间16位
        /// </summary>
        public static string md5(string str, int code)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str ?? ""));
            string md5str = BitConverter.ToString(hash).Replace("-", "");
            return code == 16 ? md5str.Substring(8, 16) : md5str;
        }

        /// <summary>
        /// 读取代码中隐藏的字符串(不解码,同其它隐藏字符串表一样给出空串)
        /// </summary>
        public static string Decode(string str)
        {
            return "";
        }

        public static string Base64StringToString(string str)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(str ?? ""));
        }

        public static string StringToBase64Str(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str ?? ""));
        }

        public static string GetHTML(string GetUrl, NameValueCollection Pars, Method m, string encoding)
        {
            return GetHTML(GetUrl, Pars, m, Encoding.GetEncoding(encoding));
        }

        /// <summary>
        /// 以GET或POST方式取得网页内容
        /// </summary>
        public static string GetHTML(string GetUrl, NameValueCollection Pars, Method m, Encoding encoding)
        {
            WebClient wc = new WebClient();
            wc.Encoding = encoding;
            try
            {
                if (m == Method.Post)
                {
                    return encoding.GetString(wc.UploadValues(GetUrl, "POST", Pars));
                }
                string strPar = NameValueCollectionToString(Pars);
                if (strPar.Length > 0)
                {
                    GetUrl += (GetUrl.Contains("?") ? "&" : "?") + strPar;
                }
                return wc.DownloadString(GetUrl);
            }
            catch (Exception ex)
            {
                WriteTxtLog(GetUrl + " " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 参数集合转为URL参数串
        /// </summary>
        public static string NameValueCollectionToString(NameValueCollection Pars)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in Pars)
            {
                sb.Append(key + "=" + HttpUtility.UrlEncode(Pars[key]) + "&");
            }
            return sb.ToString().TrimEnd('&');
        }

        /// <summary>
        /// URL参数串转为参数集合
        /// </summary>
        public static NameValueCollection UrlParToNameValueCollection(string UrlPar)
        {
            NameValueCollection nvc = new NameValueCollection();
            foreach (string item in (UrlPar ?? "").TrimStart('?').Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int index = item.IndexOf('=');
                nvc.Add(index < 0 ? item : item.Substring(0, index), index < 0 ? "" : item.Substring(index + 1));
            }
            return nvc;
        }

        /// <summary>
        /// 截取字符串；CutType为1时包含首尾标记，为2时不包含
        /// </summary>
        public static string strCut(string strContent, string StartStr, string EndStr, int CutType)
        {
            try
            {
                int StartPosition = strContent.IndexOf(StartStr);
                int EndPosition = strContent.IndexOf(EndStr, StartPosition + StartStr.Length);
                if (StartPosition < 0 || EndPosition < 0)
                {
                    return "";
                }
                if (CutType == 1)
                {
                    return strContent.Substring(StartPosition, EndPosition + EndStr.Length - StartPosition);
                }
                return strContent.Substring(StartPosition + StartStr.Length, EndPosition - StartPosition - StartStr.Length);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 写文本日志到程序目录的Log文件夹
        /// </summary>
        public static bool WriteTxtLog(string LogInfo)
        {
            lock (locker)
            {
                try
                {
                    string path = Path.Combine(Common.GetAppPath(), "Log");
                    Directory.CreateDirectory(path);
                    File.AppendAllText(Path.Combine(path, DateTime.Now.ToString("yyyy_MM_dd") + ".txt"), LogInfo + Environment.NewLine, Encoding.UTF8);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 正则验证
        /// </summary>
        public static bool CheckRegex(string str, string RegexStr)
        {
            return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, RegexStr);
        }

        public static bool CheckStringLength(string str, int minLength, int maxLength)
        {
            return str != null && str.Length >= minLength && str.Length <= maxLength;
        }

        /// <summary>
        /// 枚举的所有值,以逗号分隔
        /// </summary>
        public static string EnumToIntString(Type enumType)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object value in Enum.GetValues(enumType))
            {
                sb.Append((sb.Length > 0 ? "," : "") + Convert.ToInt32(value));
            }
            return sb.ToString();
        }

        public static void DelFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// 过滤SQL语句中的单引号
        /// </summary>
        public static string SafeStr(string str)
        {
            return (str ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 是否为数字
        /// </summary>
        public static bool IsNumeric(string str)
        {
            return CheckRegex(str, @"^[+-]?\d+(\.\d+)?$");
        }

        /// <summary>
        /// 是否包含中文
        /// </summary>
        public static bool StrIsCH(string str)
        {
            return CheckRegex(str, @"[\u4e00-\u9fa5]");
        }

        /// <summary>
        /// 生成指定位数的随机数字串
        /// </summary>
        public static string RandNum(int n)
        {
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < n; i++)
                {
                    sb.Append(random.Next(10));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 取GUID的前n位
        /// </summary>
        public static string getGUID(int n)
        {
            return Guid.NewGuid().ToString("N").Substring(0, n).ToUpper();
        }

        /// <summary>
        /// 时间转为Unix时间戳(秒)
        /// </summary>
        public static int ConvertDateTimeInt(DateTime time)
        {
            return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// 操作系统位数
        /// </summary>
        public static int GetOSBit()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }

        /// <summary>
        /// 目录及子目录下所有文件的字节数
        /// </summary>
        public static long GetDirectoryLength(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                return 0;
            }
            long len = 0;
            foreach (string file in Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories))
            {
                len += new FileInfo(file).Length;
            }
            return len;
        }
    }
}
