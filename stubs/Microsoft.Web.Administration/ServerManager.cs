// Stand-in for IIS 7's configuration API (Microsoft.Web.Administration), used by 002_Core
// (src/IIS/IIS7WebManager.cs) and 001_QzTaskPlanService (src/Helper/TaskPlanHandler.cs).
// This file: ServerManager over one applicationHost-like XML file, and the sites it holds.
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public enum ObjectState
    {
        Started,
        Stopped
    }

    /// <summary>
    /// Reads the file named by the environment variable IIS_CONFIG_FILE, else applicationHost.xml
    /// beside the program; CommitChanges writes it back, once: as in IIS, a committed manager is
    /// read-only, and further changes need a new ServerManager.
    /// </summary>
    public class ServerManager
    {
        private readonly string path;
        private readonly XmlDocument doc = new XmlDocument();
        private bool committed;

        public ServerManager()
        {
            path = Environment.GetEnvironmentVariable("IIS_CONFIG_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "applicationHost.xml");
            }
            if (File.Exists(path))
            {
                doc.Load(path);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("configuration"));
            }
            XmlElement host = ConfigurationElement.ChildOf(doc.DocumentElement, "system.applicationHost");
            Sites = new SiteCollection(ConfigurationElement.ChildOf(host, "sites"));
            ApplicationPools = new ApplicationPoolCollection(ConfigurationElement.ChildOf(host, "applicationPools"));
        }

        public SiteCollection Sites { get; private set; }

        public ApplicationPoolCollection ApplicationPools { get; private set; }

        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration(doc);
        }

        public void CommitChanges()
        {
            if (committed)
            {
                throw new InvalidOperationException("The configuration is read only: it has been committed by CommitChanges; use a new ServerManager.");
            }
            committed = true;
            doc.Save(path);
        }
    }

    public class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        internal SiteCollection(XmlElement element) : base(element, "site", x => new Site(x))
        {
        }

        /// <summary>
        /// Null when no site has this name (names match ignoring case).
        /// </summary>
        public Site this[string name]
        {
            get { return Find(name); }
        }

        /// <summary>
        /// A started site with the smallest free id, an http binding "*:port:" and a root
        /// application whose root virtual directory points at physicalPath.
        /// </summary>
        public Site Add(string name, string physicalPath, int bindingPort)
        {
            long id = 1;
            while (Items.Any(s => s.Id == id))
            {
                id++;
            }
            Site site = AddNew();
            site["name"] = name;
            site["id"] = id;
            site["state"] = ObjectState.Started;
            site.Bindings.Add("*:" + bindingPort + ":", "http");
            Application app = site.Applications.AddNew();
            app["path"] = "/";
            VirtualDirectory dir = app.VirtualDirectories.AddNew();
            dir["path"] = "/";
            dir["physicalPath"] = physicalPath;
            return site;
        }

        /// <summary>
        /// Removes the site and the &lt;location&gt; sections kept under its name.
        /// </summary>
        public new void Remove(Site site)
        {
            XmlElement root = Element.OwnerDocument.DocumentElement;
            foreach (XmlElement location in root.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "location"
                && string.Equals(e.GetAttribute("path"), site.Name, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                root.RemoveChild(location);
            }
            base.Remove(site);
        }
    }

    public class Site : ConfigurationElement
    {
        internal Site(XmlElement element) : base(element)
        {
        }

        public string Name
        {
            get { return GetString("name", ""); }
        }

        public long Id
        {
            get { return GetLong("id", 0); }
            set { this["id"] = value; }
        }

        public ObjectState State
        {
            get { return GetEnum("state", ObjectState.Started); }
        }

        public BindingCollection Bindings
        {
            get { return new BindingCollection(Child("bindings")); }
        }

        public SiteLimits Limits
        {
            get { return new SiteLimits(Child("limits")); }
        }

        public ApplicationCollection Applications
        {
            get { return new ApplicationCollection(Element); }
        }

        public void Start()
        {
            this["state"] = ObjectState.Started;
        }

        public void Stop()
        {
            this["state"] = ObjectState.Stopped;
        }
    }

    public class SiteLimits : ConfigurationElement
    {
        internal SiteLimits(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// Bytes per second; 4294967295 means unlimited.
        /// </summary>
        public long MaxBandwidth
        {
            get { return GetLong("maxBandwidth", 4294967295L); }
            set { this["maxBandwidth"] = value; }
        }

        public long MaxConnections
        {
            get { return GetLong("maxConnections", 4294967295L); }
            set { this["maxConnections"] = value; }
        }
    }

    public class BindingCollection : ConfigurationElementCollectionBase<Binding>
    {
        internal BindingCollection(XmlElement element) : base(element, "binding", x => new Binding(x))
        {
        }

        /// <summary>
        /// bindingInformation is "ip:port:host", e.g. "*:80:www.example.com".
        /// </summary>
        public Binding Add(string bindingInformation, string bindingProtocol)
        {
            Binding binding = AddNew();
            binding["protocol"] = bindingProtocol;
            binding["bindingInformation"] = bindingInformation;
            return binding;
        }
    }

    public class Binding : ConfigurationElement
    {
        internal Binding(XmlElement element) : base(element)
        {
        }

        /// <summary>
        /// "protocol://ip:port:host", e.g. "http://*:80:www.example.com": the callers strip
        /// "http://" and "*" and split the rest on ':'.
        /// </summary>
        public override string ToString()
        {
            return GetString("protocol", "http") + "://" + GetString("bindingInformation", "");
        }
    }

    public class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        internal ApplicationCollection(XmlElement element) : base(element, "application", x => new Application(x))
        {
        }
    }

    public class Application : ConfigurationElement
    {
        internal Application(XmlElement element) : base(element)
        {
        }

        public string ApplicationPoolName
        {
            get { return GetString("applicationPool", "DefaultAppPool"); }
            set { this["applicationPool"] = value; }
        }

        public VirtualDirectoryCollection VirtualDirectories
        {
            get { return new VirtualDirectoryCollection(Element); }
        }
    }

    public class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        internal VirtualDirectoryCollection(XmlElement element) : base(element, "virtualDirectory", x => new VirtualDirectory(x))
        {
        }
    }

    public class VirtualDirectory : ConfigurationElement
    {
        internal VirtualDirectory(XmlElement element) : base(element)
        {
        }

        public string PhysicalPath
        {
            get { return GetString("physicalPath", ""); }
            set { this["physicalPath"] = value; }
        }
    }
}
