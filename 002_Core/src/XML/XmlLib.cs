using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Core.XML
{
    /// <summary>
    /// 读写站点的web.config
    /// </summary>
    public class XmlLib
    {
        private string fileName;
        private XmlDocument doc = new XmlDocument();

        /// <summary>
        /// 载入文件，不存在时从空的configuration开始
        /// </summary>
        public XmlLib(string fileName)
        {
            this.fileName = fileName;
            if (File.Exists(fileName))
            {
                doc.Load(fileName);
            }
            else
            {
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration />");
            }
        }

        /// <summary>
        /// 按路径取节点，路径上缺少的节点随之创建
        /// </summary>
        public XmlNode GetNode(string path)
        {
            return GetOrCreate(doc, path);
        }

        /// <summary>
        /// 在节点下按路径添加一个元素
        /// </summary>
        public void AddItem(XmlNode node, string path)
        {
            AddItem(node, path, new List<NameValueCollection> { new NameValueCollection() });
        }

        /// <summary>
        /// 在节点下按路径为每组属性添加一个元素；路径的前几段是父节点
        /// </summary>
        public void AddItem(XmlNode node, string path, List<NameValueCollection> items)
        {
            int index = path.LastIndexOf('/');
            XmlNode parent = index < 0 ? node : GetOrCreate(node, path.Substring(0, index));
            foreach (NameValueCollection item in items)
            {
                XmlElement element = doc.CreateElement(path.Substring(index + 1));
                foreach (string key in item)
                {
                    element.SetAttribute(key, item[key]);
                }
                parent.AppendChild(element);
            }
        }

        public void Save()
        {
            doc.Save(fileName);
        }

        private XmlNode GetOrCreate(XmlNode node, string path)
        {
            foreach (string name in path.Split('/'))
            {
                XmlNode child = node.SelectSingleNode(name);
                if (child == null)
                {
                    child = node.AppendChild(doc.CreateElement(name));
                }
                node = child;
            }
            return node;
        }
    }
}
