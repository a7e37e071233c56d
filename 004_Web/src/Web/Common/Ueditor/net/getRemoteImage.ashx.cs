/*
 * Copies remote images into a local upload folder for the editor. The "upfile" value holds one or
 * more URLs joined by the "ue_separate_ue" marker. Each URL is checked by extension, then by the
 * scheme, size, status and content type of a first request, and is then downloaded under a new
 * unique name. Each URL adds one entry to tmpNames, either its saved relative path or "error", so
 * the reply lists results in input order along with the processed source string.
 */
using System;
using System.Collections;
using System.Net;
using System.Web;
using System.Text.RegularExpressions;
using System.IO;

namespace Web.Common.Ueditor.net
{
    /// <summary>
    /// getRemoteImage 的摘要说明
    /// </summary>
    public class getRemoteImage : IHttpHandler
    {
       public void ProcessRequest(HttpContext context)
        {
            //远程抓图，检查请求中是否有远程图片地址，有的话用WebClient下载到服务器
            string pathbase = "Web/Common/Ueditor/net/upload/";    //存放目录
            string savepath = context.Server.MapPath(pathbase);
            string[] allowFiles = { ".gif", ".png", ".jpg", ".jpeg", ".bmp" }; ;    //允许抓取的格式
            int filesize = 3000;//文件大小限制,单位kb

            #region 抓取远程图片到本地
            string source = context.Server.HtmlEncode(context.Request["upfile"]);
            // HtmlEncode turns every & into &amp;; this reverses just that one entity so
            // query-string ampersands in the URLs stay usable.
            source = source.Replace("&amp;", "&");
            string[] sourceURL = Regex.Split(source, "ue_separate_ue", RegexOptions.IgnoreCase);     // 取得源地址
            ArrayList tmpNames = new ArrayList();
            WebClient webClient = new WebClient();

            #region 替换本地图片路径
            string strOriText = string.Empty;
            string strFileExtension = string.Empty;
            string strNewFileName = string.Empty;
            try
            {
                for (int i = 0, len = sourceURL.Length; i < len; i++)
                {
                    try
                    {
                    //存储当前的文件名
                    strOriText = sourceURL[i];
                    // Only plain http URLs are fetched; https URLs and relative paths get "error".
                    if (!strOriText.StartsWith("http://", StringComparison.Ordinal))  //不是http开头的不处理
                    {
                        tmpNames.Add("error");
                        continue;
                    }
                    int intIndex = strOriText.LastIndexOf('.');      //从后向前找到第一个.的地方，为了获得扩展名
                    strFileExtension = strOriText.Substring(intIndex).ToLower();
                    if (Array.IndexOf(allowFiles, strFileExtension) == -1)
                    {
                        tmpNames.Add("error");
                        continue;
                    }

                    // 请求URL获得响应对象。
                    HttpWebResponse imgResponse = (HttpWebResponse)WebRequest.Create(strOriText).GetResponse();
                    //先判断是否是Http响应，然后文件大小是否符合要求
                    if (imgResponse.ResponseUri.Scheme.ToLower().Trim() != "http")
                    {
                        // ResponseUri is the address after any redirects, so a redirect to another
                        // scheme is rejected here.
                        tmpNames.Add("error");
                        imgResponse.Close();
                        continue;
                    }
                    // The limit is 3000 × 1024 = 3,072,000 bytes; a response without a
                    // Content-Length reports -1 and passes this check.
                    if (imgResponse.ContentLength > filesize * 1024)
                    {
                        tmpNames.Add("error");
                        imgResponse.Close();
                        continue;
                    }
                    if (imgResponse.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        tmpNames.Add("error");
                        imgResponse.Close();
                        continue;
                    }
                    // Any content type containing "image", such as image/png, is accepted.
                    if (imgResponse.ContentType.IndexOf("image") == -1)
                    {
                        tmpNames.Add("error");
                        imgResponse.Close();
                        continue;
                    }
                    // This first response is used only for the checks; the WebClient below fetches
                    // the file again.
                    imgResponse.Close();

                    //开始抓取图片
                    if (!Directory.Exists(savepath))
                    {
                        Directory.CreateDirectory(savepath);
                    }

                    // The timestamp uses a 12-hour hour field; the GUID keeps each name unique
                    // even for files saved in the same second.
                    strNewFileName = DateTime.Now.ToString("yyyyMMddhhmmss") + "_" + Guid.NewGuid() + strFileExtension;
                    webClient.DownloadFile(strOriText, savepath + strNewFileName);
                    tmpNames.Add(pathbase + strNewFileName);
                    }
                    catch (Exception)
                    {
                        // A failure on one URL records "error" for that URL, and the loop moves on
                        // to the next one.
                        tmpNames.Add("error");
                    }
                }
            }
            catch (Exception)
            {
                // Catches failures outside the per-URL work; the WebClient is disposed in either
                // case.
                tmpNames.Add("error");
            }
            finally
            {
                webClient.Dispose();
            }
            #endregion
            #endregion
              // The JSON uses single quotes: "url" holds the joined per-URL results and "srcUrl"
              // holds the processed source string.
              context.Response.Write( @"{'url':'" + converToString(tmpNames) + @"','tip':'远程图片抓取成功！','srcUrl':'" + source + @"'}" );
        }
        /// <summary>
        /// Joins the entries with the same marker the input used, without a trailing one: ["a",
        /// "error"] becomes "aue_separate_ueerror", and an empty list gives an empty string.
        /// </summary>
        private string converToString(ArrayList tmpNames)
       {
           string strNames = string.Empty;
           for (int i = 0, len = tmpNames.Count; i < len; i++)
           {
               strNames += tmpNames[i];
               if (i != tmpNames.Count -1)
               {
                   strNames += "ue_separate_ue";
               }
           }
           return strNames;
       }

        public bool IsReusable
        {
           get
            {
                return false;
            }
       }

    }
}
