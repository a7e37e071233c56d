using System;
using System.Collections;
using System.IO;
using System.Web;

namespace Web.Common.Ueditor.net
{
    /// <summary>
    /// 编辑器的文件上传(表单字段upfile)
    /// </summary>
    public class Uploader
    {
        /// <param name="pathbase">相对网站根目录的保存目录</param>
        /// <param name="size">大小限制,单位KB</param>
        /// <returns>url、originalName、state(成功为SUCCESS)、size</returns>
        public Hashtable upFile(HttpContext cxt, string pathbase, string[] filetype, int size)
        {
            Hashtable info = new Hashtable();
            info["url"] = info["originalName"] = info["size"] = "";
            HttpPostedFile file = cxt.Request.Files["upfile"];
            string ext = file == null ? "" : Path.GetExtension(file.FileName).ToLower();
            if (file == null || file.ContentLength == 0)
                info["state"] = "没有上传文件";
            else if (Array.IndexOf(filetype, ext) < 0)
                info["state"] = "不允许的文件类型";
            else if (file.ContentLength > size * 1024)
                info["state"] = "文件大小超出限制";
            else
            {
                string dir = pathbase + DateTime.Now.ToString("yyyy-MM-dd") + "/";
                Directory.CreateDirectory(cxt.Server.MapPath("~/" + dir));
                string name = Guid.NewGuid().ToString("N") + ext;
                file.SaveAs(cxt.Server.MapPath("~/" + dir + name));
                info["url"] = dir + name;
                info["originalName"] = Path.GetFileName(file.FileName);
                info["size"] = file.ContentLength;
                info["state"] = "SUCCESS";
            }
            return info;
        }
    }
}
