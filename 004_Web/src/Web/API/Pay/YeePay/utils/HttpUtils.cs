/*
 * Sends a GET or POST request and returns the response body decoded as gb2312 text. SendRequest
 * picks the branch by method name: GET appends the parameter string to the URL, while POST first
 * re-encodes each parameter name and value into a form body. Failures during the response stage
 * come back as the exception message instead of a body.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Data.OleDb;
using System.Security;
using System.IO;
using CommonLib;
using System.Web;

namespace Web.API.Pay.YeePay.utils
{
    /// <summary>
    /// Utils 
    /// </summary>
    public abstract class HttpUtils
    {

        /// <summary>
        /// 请求服务器数据
        /// </summary>
        /// <param name="url">提交的URL地址</param>
        /// <param name="para">提交的参数 例如：?name=value</param>
        /// <param name="method">提交方式POST/GET 默认为GET</param>
        public static string SendRequest(string url, string para, string method)
        {
            string responseTxt = "";
            // An empty URL yields null, while a method other than GET or POST yields an empty
            // string.
            if (url == null || url == "")
            {
                return null;
            }

            if (method == null || method == "")
            {
                method = "GET";
            }

            if (method.ToUpper() == "GET")
            {

                try
                {
                    // para is appended as-is, so it must start with ? to form a query string.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + para);
                    request.Method = "GET";


                    // ServicePointManager settings are process-wide, so this also affects other
                    // requests made in the same process.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("gb2312")))
                    {
                        responseTxt = sr.ReadToEnd();
                    }
                }
                catch (Exception error)
                {
                    // Callers get the exception message in place of a response body.
                    return error.Message;
                }
            }

            if (method.ToUpper() == "POST")
            {
                if (para != null && para.Length > 0)
                {
                    // A leading ? is dropped because the body must be the bare query.
                    if (para.IndexOf('?') == 0)
                    {
                        para = para.Substring(1);
                    }
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                #region 分析参数，使中文等特殊字符按GB2312进行UrlEncode


                StringBuilder sb = new StringBuilder();
                char[] paraDelimitters = { '?', '=', '&' };
                byte[] postData = null;
                if (para != null)
                {
                    int start = 0;
                    // Splits at ?, = and &, keeping each delimiter and URL-encoding the text
                    // between them with gb2312. So a=中&b=1 keeps a, =, & and b=1 but turns 中 into
                    // percent escapes of its gb2312 bytes. para must hold unencoded values, since
                    // an existing % becomes %25.
                    while (start < para.Length)
                    {
                        int paraIndex = para.IndexOfAny(paraDelimitters, start);
                        if (paraIndex == -1)
                        {
                            sb.Append(HttpUtility.UrlEncode(para.Substring(start, para.Length - start), Encoding.GetEncoding("gb2312")));
                            break;
                        }
                        sb.Append(HttpUtility.UrlEncode(para.Substring(start, paraIndex - start), Encoding.GetEncoding("gb2312")));
                        sb.Append(para.Substring(paraIndex, 1));
                        start = paraIndex + 1;
                    }
                    // After encoding the text is ASCII, so Encoding.Default gives one byte per
                    // character and ContentLength matches the body.
                    postData = Encoding.Default.GetBytes(sb.ToString());

                    request.ContentLength = postData.Length;
                    // Errors while opening or writing the request stream occur outside the try
                    // below, so they are thrown to the caller.
                    System.IO.Stream newStream = request.GetRequestStream();
                    newStream.Write(postData, 0, postData.Length);
                    newStream.Close();
                }
                else
                {
                    request.ContentLength = 0;
                }
                #endregion


                try
                {
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    Stream stream = response.GetResponseStream();
                    Byte[] read = new Byte[512];

                    MemoryStream ms = new MemoryStream();
                    // Reads the body in 512-byte chunks into memory and decodes it once, so a
                    // multi-byte character split between chunks is decoded intact.
                    int bytes = stream.Read(read, 0, 512);
                    while (bytes > 0)
                    {
                        ms.Write(read, 0, bytes);

                        bytes = stream.Read(read, 0, 512);
                    }
                    Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
                    responseTxt += encode.GetString(ms.ToArray());
                    response.Close();

                    return responseTxt;
                }
                catch (Exception er)
                {
                    return er.Message;
                }
            }

            return responseTxt;
        }

        public static string SendRequest(string url, string para)
        {
            return SendRequest(url, para, "GET");
        }
    }
}
