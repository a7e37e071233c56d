/*
 * Fetches message text from a fixed remote endpoint and relays it unchanged as this handler's
 * response. It uses no request parameters and makes no signature check.
 */
using System.Web;
using System.Runtime.CompilerServices;

using CommonLib;
using System.Collections.Specialized;
using Web.Lib;

namespace Web.CommAPI.SYS
{
    /// <summary>
    /// softmsg 的摘要说明
    /// </summary>
    public class softmsg : IHttpHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessRequest(HttpContext context)
        {
            // Sends an empty parameter collection and decodes the response as UTF-8.
            string resh = CommonLib.Helper.GetHTML("http://api.vendor.example/getmsg.ashx", new NameValueCollection(), Method.GetAndPost, System.Text.Encoding.UTF8);
            // The raw fetched text is passed straight to Fast.ShowMsg.
            Fast.ShowMsg(resh);
        }

        public bool IsReusable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }
    }
}
