// Stand-in for IIS 7's configuration API (Microsoft.Web.Administration), used by 002_Core
// (src/IIS/IIS7WebManager.cs) and 001_QzTaskPlanService (src/Helper/TaskPlanHandler.cs).
// This file: the element tree over the XML file that ServerManager loads and saves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// One XML element of the configuration file; attributes are read and written as text.
    /// </summary>
    public class ConfigurationElement
    {
        internal readonly XmlElement Element;

        internal ConfigurationElement(XmlElement element)
        {
            Element = element;
        }

        public object this[string attributeName]
        {
            get { return Element.HasAttribute(attributeName) ? Element.GetAttribute(attributeName) : null; }
            set
            {
                if (value == null)
                {
                    Element.RemoveAttribute(attributeName);
                    return;
                }
                string text = value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value, CultureInfo.InvariantCulture);
                Element.SetAttribute(attributeName, text);
            }
        }

        internal string GetString(string name, string fallback)
        {
            return Element.HasAttribute(name) ? Element.GetAttribute(name) : fallback;
        }

        internal long GetLong(string name, long fallback)
        {
            return Element.HasAttribute(name) ? long.Parse(Element.GetAttribute(name), CultureInfo.InvariantCulture) : fallback;
        }

        internal bool GetBool(string name, bool fallback)
        {
            return Element.HasAttribute(name) ? bool.Parse(Element.GetAttribute(name)) : fallback;
        }

        internal TimeSpan GetTime(string name, TimeSpan fallback)
        {
            return Element.HasAttribute(name) ? TimeSpan.Parse(Element.GetAttribute(name), CultureInfo.InvariantCulture) : fallback;
        }

        internal T GetEnum<T>(string name, T fallback)
        {
            return Element.HasAttribute(name) ? (T)Enum.Parse(typeof(T), Element.GetAttribute(name), true) : fallback;
        }

        /// <summary>
        /// The child element with this tag, created when missing.
        /// </summary>
        internal XmlElement Child(string name)
        {
            return ChildOf(Element, name);
        }

        internal static XmlElement ChildOf(XmlElement parent, string name)
        {
            XmlElement child = parent[name];
            if (child == null)
            {
                child = parent.OwnerDocument.CreateElement(name);
                parent.AppendChild(child);
            }
            return child;
        }
    }

    /// <summary>
    /// Child elements with one tag name, in document order.
    /// </summary>
    public class ConfigurationElementCollectionBase<T> : ConfigurationElement, IEnumerable<T> where T : ConfigurationElement
    {
        private readonly string tag;
        private readonly Func<XmlElement, T> wrap;

        internal ConfigurationElementCollectionBase(XmlElement element, string tag, Func<XmlElement, T> wrap) : base(element)
        {
            this.tag = tag;
            this.wrap = wrap;
        }

        internal List<T> Items
        {
            get { return Element.ChildNodes.OfType<XmlElement>().Where(x => x.Name == tag).Select(wrap).ToList(); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public T this[int index]
        {
            get { return Items[index]; }
        }

        public void Clear()
        {
            foreach (T item in Items)
            {
                Element.RemoveChild(item.Element);
            }
        }

        public void Remove(T element)
        {
            Element.RemoveChild(element.Element);
        }

        internal T AddNew()
        {
            XmlElement x = Element.OwnerDocument.CreateElement(tag);
            Element.AppendChild(x);
            return wrap(x);
        }

        /// <summary>
        /// The item whose name attribute matches, ignoring case; null when there is none.
        /// </summary>
        internal T Find(string name)
        {
            return Items.FirstOrDefault(i => string.Equals(i.Element.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The entries of a section, whatever their tag.
    /// </summary>
    public class ConfigurationElementCollection : ConfigurationElement, IEnumerable<ConfigurationElement>
    {
        internal ConfigurationElementCollection(XmlElement element) : base(element)
        {
        }

        public ConfigurationElement CreateElement(string elementTagName)
        {
            return new ConfigurationElement(Element.OwnerDocument.CreateElement(elementTagName));
        }

        public ConfigurationElement Add(ConfigurationElement element)
        {
            Element.AppendChild(element.Element);
            return element;
        }

        public IEnumerator<ConfigurationElement> GetEnumerator()
        {
            return Element.ChildNodes.OfType<XmlElement>().Select(x => new ConfigurationElement(x)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A section kept under &lt;location path="..."&gt;, as nested elements named by the section path.
    /// </summary>
    public class ConfigurationSection : ConfigurationElement
    {
        internal ConfigurationSection(XmlElement element) : base(element)
        {
        }

        public ConfigurationElementCollection GetCollection()
        {
            return new ConfigurationElementCollection(Element);
        }

        /// <summary>
        /// Drops what this location set (attributes and entries); nothing is kept above the location level.
        /// </summary>
        public void RevertToParent()
        {
            Element.RemoveAll();
        }
    }

    public class Configuration
    {
        private readonly XmlDocument doc;

        internal Configuration(XmlDocument doc)
        {
            this.doc = doc;
        }

        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            XmlElement location = doc.DocumentElement.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.Name == "location" && string.Equals(e.GetAttribute("path"), locationPath, StringComparison.OrdinalIgnoreCase));
            if (location == null)
            {
                location = doc.CreateElement("location");
                location.SetAttribute("path", locationPath);
                doc.DocumentElement.AppendChild(location);
            }
            XmlElement section = location;
            foreach (string part in sectionPath.Split('/'))
            {
                section = ConfigurationElement.ChildOf(section, part);
            }
            return new ConfigurationSection(section);
        }
    }
}
