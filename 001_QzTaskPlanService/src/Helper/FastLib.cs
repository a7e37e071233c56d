/*
 * Sends SQL to a remote query service over HTTP and keeps a daily text log. Each statement is
 * DES-encrypted twice and packed with a key and an HMAC-SHA1 sign into query parameters. GetHTML
 * then sends it to ServerUrl, and the JSON reply is read as a ReturnModel whose BackInfo may hold
 * a DataTable. Failures are logged through WriteTxtLog and returned as null or nothing. ServerUrl
 * starts empty and prefixes every request path, so it must hold the service base address before
 * any call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Net;
using System.IO;
using System.Data;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Security.Cryptography;
using Microsoft.Web.Administration;
using System.Net.Mail;
using CommonLib;
namespace QzTaskPlanService.Helper
{
    public class FastLib
    {
        public static string ServerUrl = "";
        /// <summary>
        /// Every WriteTxtLog call locks on this, so threads such as background mail sends do not
        /// write the log file at the same moment.
        /// </summary>
        public static object locker = new object();

        public static DataRowCollection QuerySQL(string SQL)
        {
            //进行双重加密
            SQL = EncryptDES(SQL);
            // This encrypts the already encrypted Base64 text. An 8-byte statement such as "select
            // 1" pads to 16 bytes, giving 24 Base64 characters. The second pass gives 32 bytes and
            // 44 characters.
            SQL = EncryptDES(SQL);
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SQL", SQL);
            nvc.Add("SQLKey", "QUERY_SQL_KEY_PLACEHOLDER");
            // The sign covers the final SQL and SQLKey values, so it must be computed after both
            // are added and after encryption.
            nvc.Add("sign", GetSign(nvc));
            string strBackInfo = GetHTML(ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery", nvc, Method.Get, "utf-8");
            ReturnModel rm = new ReturnModel();
            try
            {
                rm = JsonConvert.DeserializeObject<ReturnModel>(strBackInfo);
                // A reply that parses to null is logged with the request parameters, with SQLKey
                // masked by NVCToLogString.
                if (rm == null)
                {
                    QzTaskPlanService.Helper.FastLib.WriteTxtLog("반퓹된륩蛟놔못橙:" + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
                    return null;
                }
            }
            catch { QzTaskPlanService.Helper.FastLib.WriteTxtLog("반퓹륩蛟뇜斤口呵겨: " + strBackInfo); return null; }

            if (!rm.ReturnState)
            {
                QzTaskPlanService.Helper.FastLib.WriteTxtLog("륩蛟뇜斤呵겨: " + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
                return null;
            }

            DataTable dt;
            try
            {
                if (rm.BackInfo != null)
                {
                    // BackInfo's text is parsed as a JSON array of row objects, and only the Rows
                    // are returned. Callers get null alike for no data, a failed call or
                    // unparsable rows.
                    dt = JsonConvert.DeserializeObject<DataTable>(rm.BackInfo.ToString());
                    return dt.Rows;
                }
                else
                {
                    return null;
                }

            }
            catch
            {
                QzTaskPlanService.Helper.FastLib.WriteTxtLog("DataTable껸츠呵겨: " + rm.BackInfo.ToString());
                return null;

            }
        }
        public static void ExecuteSQL(string SQL)
        {
            //进行双重加密
            SQL = EncryptDES(SQL);
            // Uses the same double encryption as QuerySQL. Only the SQLKey value differs, and no
            // rows are read back.
            SQL = EncryptDES(SQL);
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("SQL", SQL);
            nvc.Add("SQLKey", "EXECUTE_SQL_KEY_PLACEHOLDER");
            nvc.Add("sign", GetSign(nvc));

            string strBackInfo = GetHTML(ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery", nvc, Method.Get, "utf-8");
            ReturnModel rm = new ReturnModel();
            try
            {
                rm = JsonConvert.DeserializeObject<ReturnModel>(strBackInfo);
                if (rm == null)
                {
                    QzTaskPlanService.Helper.FastLib.WriteTxtLog("饋κ륩蛟놔못橙:" + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
                    return;
                }
            }
            catch { QzTaskPlanService.Helper.FastLib.WriteTxtLog("饋κ륩蛟뇜斤口呵겨: " + strBackInfo); return; }

            // A failure is only logged, so the caller cannot tell whether the statement ran.
            if (!rm.ReturnState)
            {
                QzTaskPlanService.Helper.FastLib.WriteTxtLog("饋κQType呵겨: " + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
            }

        }

        public static bool WriteTxtLog(string LogInfo)
        {
            lock (locker)
            {
                // The Log folder sits beside the assembly file. Its location comes from CodeBase
                // and not from the working directory.
                string pathUrl = Path.GetDirectoryName(new Uri(typeof(FastLib).Assembly.CodeBase).LocalPath) + Path.DirectorySeparatorChar;
                if (!Directory.Exists(pathUrl + @"Log"))
                {
                    Directory.CreateDirectory(pathUrl + @"Log");
                }
                string WriteFilePath = pathUrl + @"Log\" + DateTime.Now.ToString("yyyy_MM_dd") + ".txt";
                if (File.Exists(WriteFilePath))
                {
                    // Appends as UTF-8. An exception here is not caught and reaches the caller.
                    StreamWriter sw = new StreamWriter(WriteFilePath, true, System.Text.Encoding.UTF8);
                    sw.WriteLine(LogInfo);
                    sw.Close();
                    return true;
                }
                else
                {
                    try
                    {
                        // CreateNew fails if the file already exists. Any failure in this branch
                        // returns false instead of throwing.
                        FileStream fst = new FileStream(WriteFilePath, FileMode.CreateNew);
                        fst.Close();
                        StreamWriter sw = new StreamWriter(WriteFilePath, true, System.Text.Encoding.UTF8);
                        sw.WriteLine(LogInfo);
                        sw.Close();
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Cuts text between two markers. CutType 1 keeps both markers, and CutType 2 keeps only
        /// the text between them. For "a[b]c" with "[" and "]", type 1 gets start 1 and end 3+1=4,
        /// giving "[b]"; type 2 gets start 2 and end 3, giving "b".
        /// </summary>
        public static string strCut(string strContent, string StartStr, string EndStr, int CutType)
        {
            string oStr = null;
            int StartPosition = 0;
            int EndPosition = 0;
            try
            {
                switch (CutType)
                {
                    case 1:
                        StartPosition = strContent.IndexOf(StartStr);
                        EndPosition = strContent.IndexOf(EndStr, StartPosition) + EndStr.Length;
                        break;
                    case 2:
                        StartPosition = strContent.IndexOf(StartStr);
                        // Only type 2 checks for a missing start marker. In type 1, IndexOf throws
                        // on start -1, and the catch returns "".
                        if (StartPosition < 0)
                        {
                            return "";
                        }
                        StartPosition += StartStr.Length;
                        EndPosition = strContent.IndexOf(EndStr, StartPosition);
                        break;
                }

                // A missing end marker gives a negative length, and null input throws; both end in
                // "". Any other CutType leaves both positions at 0, which also gives "".
                oStr = strContent.Substring(StartPosition, EndPosition - StartPosition);
            }
            catch
            {
                oStr = "";
            }
            return oStr;
        }
        public static string EncryptDES(string encryptString)
        {
            try
            {
                // DES needs an 8-byte key and IV, taken as the UTF-8 bytes of the first eight
                // characters. DecryptDES must use the same pair.
                byte[] bytes = Encoding.UTF8.GetBytes("KEY_8CHR".Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes("IV_8CHRS".Substring(0, 8));
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, cryptoProvider.CreateEncryptor(bytes, rgbIV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                // The cipher goes out as Base64 so it can travel as a query parameter. On any
                // failure, such as null input, the input comes back unchanged.
                return Convert.ToBase64String(ms.ToArray());

            }
            catch
            {
                return encryptString;
            }
        }


        public static string DecryptDES(string decryptString)
        {
            try
            {

                byte[] bytes = Encoding.UTF8.GetBytes("KEY_8CHR".Substring(0, 8));
                byte[] rgbIV = Encoding.UTF8.GetBytes("IV_8CHRS".Substring(0, 8));

                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(bytes, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                // NUL characters are stripped from the result. Input that is not valid Base64, or
                // cannot be decrypted with this key, comes back unchanged.
                return Encoding.UTF8.GetString(mStream.ToArray()).Replace("\0", "");
            }
            catch
            {
                return decryptString;
            }
        }

        /// <summary>
        /// Joins the pairs as key=value&amp;..., URL-encoding values but not keys, and trims the
        /// trailing ampersand. An empty collection gives "".
        /// </summary>
        public static string NVCToString(NameValueCollection NVC)
        {
            string strPar = "";
            foreach (string key in NVC)
            {
                strPar += key + "=" + HttpUtility.UrlEncode(NVC[key]) + "&";
            }
            return strPar.Trim('&');
        }

        private static string NVCToLogString(NameValueCollection NVC)
        {
            // Works on a copy, so the caller's collection keeps its real SQLKey while the log
            // shows ***.
            NameValueCollection logNvc = new NameValueCollection(NVC);
            if (logNvc["SQLKey"] != null)
            {
                logNvc["SQLKey"] = "***";
            }
            return NVCToString(logNvc);
        }

        /// <summary>
        /// Turns each parameter other than sign (in any case) into key+value, then sorts and
        /// concatenates these entries and hashes the result with HMAC-SHA1. The 20-byte hash
        /// becomes 40 upper-case hex characters. Because of the sort, the order in which parameters
        /// were added does not change the sign.
        /// </summary>
        public static string GetSign(NameValueCollection Pars)
        {
            string key = "SIGN_KEY_PLACEHOLDER";
            byte[] data = Encoding.UTF8.GetBytes(key);
            List<string> strList = new List<string>();
            foreach (string ss in Pars)
            {
                if (ss.ToLower() != "sign")
                {
                    strList.Add(ss + Pars[ss]);
                }
            }
            strList.Sort();
            string pData = "";
            foreach (string s in strList)
            {
                pData += s;
            }
            HMACSHA1 hMACSHA1 = new HMACSHA1(data);
            hMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(pData));
            byte[] hashResults = hMACSHA1.Hash;
            string sign = BitConverter.ToString(hashResults).Replace("-", string.Empty).ToUpper();
            return sign;
        }

        public static void UpdateTastPlanLastDate(string UpdateId)
        {
            NameValueCollection nvc = new NameValueCollection();
            // Sets LastRunTime to now and NextRunTime to now plus GapMinute minutes, so GapMinute
            // 30 builds '30 minute'. Quotes in the id are doubled, turning O'x into 'O''x', and
            // null becomes an empty id. This SQL is sent without DES encryption.
            nvc.Add("SQL", "update Task_Plan set LastRunTime=CURRENT_TIMESTAMP,NextRunTime= CURRENT_TIMESTAMP+cast(GapMinute||' minute' as interval) where recid='" + (UpdateId ?? "").Replace("'", "''") + "'");
            nvc.Add("SQLKey", "EXECUTE_SQL_KEY_PLACEHOLDER");
            nvc.Add("sign", FastLib.GetSign(nvc));

            string strBackInfo = FastLib.GetHTML(ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery", nvc, Method.Get, "utf-8");

            ReturnModel rm = new ReturnModel();
            try
            {
                rm = JsonConvert.DeserializeObject<ReturnModel>(strBackInfo);
                if (rm == null)
                {
                    QzTaskPlanService.Helper.FastLib.WriteTxtLog("뫘劤헌뙤닸뇨鑒앴呵겨:" + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
                    return;
                }
            }
            catch { QzTaskPlanService.Helper.FastLib.WriteTxtLog("뫘劤頓炬呵겨 코휭輕념:" + strBackInfo); return; }

            if (!rm.ReturnState)
            {
                QzTaskPlanService.Helper.FastLib.WriteTxtLog("뫘劤頓炬呵겨" + ServerUrl + "/FastServices/FastPageService_test.svc/SystemQuery" + " 禿鑒" + NVCToLogString(nvc));
            }
        }
        public static DataRowCollection GetTaskList(string strWhere)
        {
            // Selects tasks whose NextRunTime is at or before local now, formatted yyyy-MM-dd
            // HH:mm:ss, with strWhere appended after "and". UpdateTastPlanLastDate moves
            // NextRunTime forward, so a row drops out of this list until its gap has passed.
            string SQL = @" select TaskInfo,RecID,TaskType,TaskUrl,GapMinute,GapDay,RunCirle,StartTime,EndTime,Remark2  from Task_Plan 
where NextRunTime<='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"' " + (!string.IsNullOrEmpty(strWhere) ? " and " + strWhere + " " : "");

            return FastLib.QuerySQL(SQL);
        }

        public static DataRowCollection GetTaskPlanList(string strWhere)
        {
            // Lists Task_Plan rows with no due-time filter, and strWhere becomes the whole where
            // clause.
            return FastLib.QuerySQL(@" select * from Task_Plan " + (!string.IsNullOrEmpty(strWhere) ? " where " + strWhere : ""));
        }

        public static string GetHTML(string GetUrl, NameValueCollection Pars, Method m, string CharSet)
        {
            WebClient wc = new WebClient();
            string sHtml = "";
            try
            {
                // Post sends Pars as a form body and decodes the reply as UTF-16 when CharSet is
                // unicode, or as UTF-8 otherwise.
                if (m == Method.Post)
                {
                    byte[] resultByte = wc.UploadValues(GetUrl, m.ToString().ToUpper(), Pars);
                    if (CharSet.ToLower() == "unicode" || CharSet.ToLower() == "unicode")
                    {
                        sHtml = Encoding.Unicode.GetString(resultByte);
                    }
                    else { sHtml = Encoding.UTF8.GetString(resultByte); }
                }
                else
                {
                    if (CharSet.ToLower() == "unicode" || CharSet.ToLower() == "unicode")
                    {
                        wc.Encoding = Encoding.Unicode;
                    }
                    else { wc.Encoding = Encoding.UTF8; }

                    string strPar = "";
                    foreach (string key in Pars)
                    {
                        strPar += key + "=" + HttpUtility.UrlEncode(Pars[key]) + "&";
                    }
                    strPar = strPar.Trim('&');
                    // Appends the URL-encoded pairs with & when the URL already has a query
                    // string, or with ? otherwise.
                    GetUrl = GetUrl.Contains("?") ? GetUrl + "&" + strPar : GetUrl + "?" + strPar;
                    sHtml = wc.DownloadString(GetUrl);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and callers receive the empty sHtml instead of an exception.
                WriteTxtLog("GetHTML error: " + ex.ToString());
            }
            return sHtml;
        }

    }
}
