/*
 * Holds one web site's settings as plain settable properties with no validation, and turns them
 * into a single log-style line through ToString. Bindings and Scriptmaps are string arrays and
 * MimeMap a list of name/value collections, so a caller can carry several entries in each; the
 * class only stores what it is given.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CommonLib.Model
{
    public class WebSite
    {
        /// <summary>
        /// HTTP错误重定向URL
        /// </summary>
        public string HttpErrors { get; set; }
        /// <summary>
        /// 运行目录(应用池池名称)
        /// </summary>
        public string AppPoolId { get; set; }
        /// <summary>
        /// 网站名称
        /// </summary>
        public string ServerComment { get; set; }
        /// <summary>
        /// 网站根目录
        /// </summary>
        public string WwwRoot { get; set; }
        /// <summary>
        /// WEB站点的绑定启用协议
        /// </summary>
        public string[] Bindings { get; set; }
        /// <summary>
        /// MIME映射
        /// </summary>
        public List<NameValueCollection> MimeMap { get; set; }
        /// <summary>
        /// IIS过滤器
        /// </summary>
        public string IIsFilters { get; set; }
        /// <summary>
        /// 带宽
        /// </summary>
        public int BandWidth { get; set; }
        /// <summary>
        /// IIS日志容量(KB)
        /// </summary>
        public long IIS { get; set; }
        /// <summary>
        /// 可运行文件扩展名
        /// </summary>
        public string[] Scriptmaps { get; set; }
        /// <summary>
        /// 默认文档
        /// </summary>
        public string defaultDOC { get; set; }
        /// <summary>
        /// 来宾用户名
        /// </summary>
        public string GuestUserName { get; set; }
        /// <summary>
        /// 来宾用户密码
        /// </summary>
        public string GuestUserPass { get; set; }


        /// <summary>
        /// Builds one line of "Name:value" pairs separated by tab characters, in the order the
        /// properties are declared.
        /// </summary>
        public override string ToString()
        {
            // String concatenation treats a null property as empty text, so unset fields appear as
            // "Name:" followed by nothing rather than throwing.
            return "HttpErrors:" + HttpErrors + "\t" +
                "AppPoolId:" + AppPoolId + "\t" +
                "ServerComment:" + ServerComment + "\t" +
                "WwwRoot:" + WwwRoot + "\t" +
                "Bindings:" + Bindings + "\t" +
                "MimeMap:" + MimeMap + "\t" +
                "IIsFilters:" + IIsFilters + "\t" +
                "BandWidth:" + BandWidth + "\t" +
                "IIS:" + IIS + "\t" +
                "Scriptmaps:" + Scriptmaps + "\t" +
                "GuestUserName:" + GuestUserName + "\t" +
                "GuestUserPass:" + GuestUserPass;
        }
    }
}
