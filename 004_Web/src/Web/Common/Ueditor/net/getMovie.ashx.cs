/*
 * Proxies a video search for the editor. It takes the posted search key and video type, builds a
 * query against a remote search endpoint for the first 20 results, downloads the reply and writes
 * it out unchanged as UTF-8 text.
 */
using System;
using System.Net;
using System.Text;
using System.Web;

namespace Web.Common.Ueditor.net
{
    /// <summary>
    /// getMovie 的摘要说明
    /// </summary>
    public class getMovie : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // URL-encoded so spaces and symbols in the posted values cannot break the query
            // string.
            string searchKey = context.Server.UrlEncode(context.Request.Form["searchKey"]);
            string videoType = context.Server.UrlEncode(context.Request.Form["videoType"]);

            Uri url = new Uri("http://api.tudou.com/v3/gw?method=item.search&appKey=myKey&format=json&kw=" + searchKey + "&pageNo=1&pageSize=20&channelId=" + videoType + "&inDays=7&media=v&sort=s");
            System.Net.WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;
            // This is a blocking download, so any network or HTTP error propagates out of the
            // handler.
            byte[] pagedata = wc.DownloadData(url);
            context.Response.Write(Encoding.UTF8.GetString(pagedata));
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
