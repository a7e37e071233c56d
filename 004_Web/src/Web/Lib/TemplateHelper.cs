/*
 * Wraps an NVelocity engine that loads UTF-8 templates from one folder. Put collects values into a
 * single context, and Display merges a named template with that context and sends the result as
 * the whole HTTP response.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using NVelocity;
using NVelocity.App;
using NVelocity.Runtime;
using NVelocity.Context;
using Commons.Collections;

namespace Web.Lib
{
    /// <summary>
    /// 模版辅助类
    /// </summary>
    public class TemplateHelper
    {
        private VelocityEngine velocity;
        private IContext context;

        /// <summary>
        /// 构造一个模版处理实例
        /// </summary>
        /// <param name="templatePath">模版路径</param>
        public TemplateHelper(string templatePath)
        {
            velocity = new VelocityEngine();
            ExtendedProperties properties = new ExtendedProperties();
            properties.AddProperty(RuntimeConstants.FILE_RESOURCE_LOADER_PATH, templatePath);
            properties.AddProperty(RuntimeConstants.INPUT_ENCODING, "utf-8");
            // Init must run before GetTemplate, and Display's file names resolve against this
            // folder.
            velocity.Init(properties);
            context = new VelocityContext();
        }

        /// <summary>
        /// 存储变量键值对
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Put(string key, object value)
        {
            // Convert.ToString turns null into "", so null and empty values render blank instead
            // of leaving the $reference text.
            if (string.IsNullOrEmpty(Convert.ToString(value)))
            {
                value = "";
            }
            context.Put(key, value);
        }

        /// <summary>
        /// 用数据集存储变量键值对
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataset"></param>
        public void Put(string key, DataSet dataset)
        {
            if (dataset != null)
            {
                // Exposes only the first table's rows; a DataSet with no tables throws here.
                context.Put(key, dataset.Tables[0].Rows);
            }
            else
            {
                context.Put(key, null);
            }
        }

        /// <summary>
        /// 显示模版，输出到客户端，此函数被调用前一定要使用Put向模版中传递所需要的变量值
        /// </summary>
        /// <param name="templatFileName">模版文件名</param>
        public void Display(string templatFileName)
        {
            NVelocity.Template template;
            template = velocity.GetTemplate(templatFileName);
            StringWriter writer = new StringWriter();
            // The whole page is built in memory before the buffered response is cleared.
            // Response.End then stops the request, so code after Display does not run.
            template.Merge(context, writer);
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.Write(writer.ToString());
            HttpContext.Current.Response.End();
        }
    }
}
