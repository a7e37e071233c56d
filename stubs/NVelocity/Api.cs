// Stand-in for NVelocity, used by Web/Lib/TemplateHelper.cs: the public types it calls
// (engine set up from ExtendedProperties, context, template loaded from the file resource path and merged).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NVelocity.Context;
using NVelocity.Runtime;

namespace Commons.Collections
{
    /// <summary>Engine settings by name.</summary>
    public class ExtendedProperties : Hashtable
    {
        public void AddProperty(string key, object value)
        {
            this[key] = value;
        }
    }
}

namespace NVelocity.Runtime
{
    public static class RuntimeConstants
    {
        public const string FILE_RESOURCE_LOADER_PATH = "file.resource.loader.path";
        public const string INPUT_ENCODING = "input.encoding";
    }
}

namespace NVelocity.Context
{
    public interface IContext
    {
        object Put(string key, object value);
        object Get(string key);
    }
}

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object Put(string key, object value)
        {
            object old = Get(key);
            if (value == null)
            {
                values.Remove(key);
            }
            else
            {
                values[key] = value;
            }
            return old;
        }

        public object Get(string key)
        {
            return key != null && values.TryGetValue(key, out object v) ? v : null;
        }
    }

    /// <summary>A parsed template; Merge writes it with the context's values.</summary>
    public class Template
    {
        private readonly Action<IContext, TextWriter> render;

        internal Template(string name, string text, App.VelocityEngine engine)
        {
            render = new Parser(text, name, engine).Parse();
        }

        public void Merge(IContext context, TextWriter writer)
        {
            render(context, writer);
        }
    }
}

namespace NVelocity.App
{
    public class VelocityEngine
    {
        private string path = ".";
        private Encoding encoding = Encoding.GetEncoding("ISO-8859-1");

        public void Init(Commons.Collections.ExtendedProperties properties)
        {
            path = Convert.ToString(properties[RuntimeConstants.FILE_RESOURCE_LOADER_PATH] ?? path);
            object enc = properties[RuntimeConstants.INPUT_ENCODING];
            if (enc != null)
            {
                encoding = Encoding.GetEncoding(Convert.ToString(enc));
            }
        }

        public Template GetTemplate(string name)
        {
            string file = Path.Combine(path, name.TrimStart('/', '\\').Replace('\\', '/'));
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("Unable to find resource '" + name + "'", file);
            }
            return new Template(name, File.ReadAllText(file, encoding), this);
        }
    }
}
