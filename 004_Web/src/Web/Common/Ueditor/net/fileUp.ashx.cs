/*
 * Accepts a file upload from the editor by passing it to Uploader.upFile with a target folder, an
 * extension allow list and a size cap. It then answers with a small JSON object built from the
 * url, originalName, state and size entries of the returned table.
 */
using System.Collections;
using System.Web;

namespace Web.Common.Ueditor.net
{
    /// <summary>
    /// fileUp 的摘要说明
    /// </summary>
    public class fileUp : IHttpHandler
    {
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            //上传配置
            context.Response.ContentType = "text/html";
            string pathbase = "Web/Common/Ueditor/net/upload/";  //存放目录
            string[] filetype = { ".gif", ".png", ".jpg", ".jpeg", ".bmp", ".rar", ".zip", ".doc" };//文件允许格式
            // Passed to upFile in kilobytes, so 100 means about 100 KB.
            int size = 100;//文件大小限制,单位KB
          
            Hashtable info = new Hashtable();//新建一个Hashtable
            Uploader up = new Uploader();

            //getting result
            info = up.upFile(context, pathbase, filetype, size);//获取上传状态

            // One key is renamed on output: the table's originalName entry becomes "original".
            context.Response.Write( "{" +
                    "\"url\":\"" + info["url"] + "\"," +
                    "\"original\":\"" + info["originalName"] + "\"," +
                    "\"state\":\"" + info["state"] + "\"," +
                    "\"size\":\"" + info["size"] + "\"" +
                "}");
        }
     
        /// <summary>
        /// Returns false, so the handler instance is not reused across requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
