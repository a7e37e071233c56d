/*
 * Echoes posted editor content back for preview: the "myEditor" field is written first, then the
 * "Title" field inside a centered block.
 */
using System;
using System.Web;

namespace Web.Common.Ueditor.net
{
    /// <summary>
    /// getContent 的摘要说明
    /// </summary>
    public class getContent : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            // Declared as plain text, but the body starts with a meta tag and contains HTML
            // fragments.
            context.Response.ContentType = "text/plain";
            // Encoding here and decoding at write time round-trips the text, so the posted markup
            // is written as it arrived.
            string text = context.Server.HtmlEncode(context.Request.Form["myEditor"]);
            string title = context.Server.HtmlEncode(context.Request.Form["Title"]);
            context.Response.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>");
            context.Response.Write(context.Server.HtmlDecode(text));
            context.Response.Write("<br>" + context.Server.HtmlDecode("<div align=center><h3>关闭窗口可查看标题内容:</h3> <br>" + title + "<br></div>"));
            context.Response.Write("<br><div align=center>Mira</div>");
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
