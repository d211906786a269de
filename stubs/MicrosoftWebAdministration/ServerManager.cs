// Stand-in for Microsoft.Web.Administration (IIS 7's configuration API: Windows only, served by no
// registry): the members the IIS 7 handler of the configuration tool calls. Sites, applications,
// virtual directories and bindings are kept in an XML file, the one named by the environment
// variable IIS_APPLICATIONHOST_CONFIG, else IIS/applicationHost.config in the common application data
// folder. A missing file is a fresh IIS: one "Default Web Site" on port 80.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace Microsoft.Web.Administration
{
    public class ServerManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SiteCollection), new XmlRootAttribute("sites"));

        private readonly string _file = Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IIS", "applicationHost.config");

        public ServerManager()
        {
            if (File.Exists(_file))
                using (Stream stream = File.OpenRead(_file))
                    Sites = (SiteCollection)Serializer.Deserialize(stream);
            else
            {
                Sites = new SiteCollection();
                Sites.Add("Default Web Site", @"%SystemDrive%\inetpub\wwwroot", 80);
            }
        }

        public SiteCollection Sites { get; private set; }

        public void CommitChanges()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
            using (Stream stream = File.Create(_file))
                Serializer.Serialize(stream, Sites);
        }
    }

    public class SiteCollection : List<Site>
    {
        public Site this[string name] => Find(s => s.Name == name);

        /// <summary>A new site gets the next free id, a root application and an http binding on all addresses.</summary>
        public Site Add(string name, string physicalPath, int port)
        {
            Site site = new Site { Name = name, Id = Count == 0 ? 1 : this.Max(s => s.Id) + 1 };
            site.Applications.Add("/", physicalPath);
            site.Bindings.Add(new Binding { Protocol = "http", BindingInformation = String.Format("*:{0}:", port) });
            Add(site);
            return site;
        }
    }

    [XmlType("site")]
    public class Site
    {
        [XmlAttribute("name")] public string Name { get; set; }
        [XmlAttribute("id")] public long Id { get; set; }
        [XmlElement("application")] public ApplicationCollection Applications { get; } = new ApplicationCollection();
        [XmlArray("bindings"), XmlArrayItem("binding")] public BindingCollection Bindings { get; } = new BindingCollection();
    }

    public class ApplicationCollection : List<Application>
    {
        public Application this[string path] => Find(a => a.Path == path);

        public Application Add(string path, string physicalPath)
        {
            Application application = new Application { Path = path };
            application.VirtualDirectories.Add("/", physicalPath);
            Add(application);
            return application;
        }
    }

    public class Application
    {
        [XmlAttribute("path")] public string Path { get; set; }
        [XmlElement("virtualDirectory")] public VirtualDirectoryCollection VirtualDirectories { get; } = new VirtualDirectoryCollection();
    }

    public class VirtualDirectoryCollection : List<VirtualDirectory>
    {
        public VirtualDirectory this[string path] => Find(v => v.Path == path);

        public VirtualDirectory Add(string path, string physicalPath)
        {
            VirtualDirectory directory = new VirtualDirectory { Path = path, PhysicalPath = physicalPath };
            Add(directory);
            return directory;
        }
    }

    public class VirtualDirectory
    {
        [XmlAttribute("path")] public string Path { get; set; }
        [XmlAttribute("physicalPath")] public string PhysicalPath { get; set; }
    }

    public class BindingCollection : List<Binding>
    {
    }

    /// <summary>BindingInformation is "address:port:host", "*" standing for all addresses.</summary>
    public class Binding
    {
        [XmlAttribute("protocol")] public string Protocol { get; set; }
        [XmlAttribute("bindingInformation")] public string BindingInformation { get; set; }

        [XmlIgnore]
        public bool IsIPPortHostBinding => Protocol == "http" || Protocol == "https";

        [XmlIgnore]
        public IPEndPoint EndPoint
        {
            get
            {
                string[] parts = BindingInformation.Split(':');
                return new IPEndPoint(parts[0] == "*" ? IPAddress.Any : IPAddress.Parse(parts[0]), int.Parse(parts[1]));
            }
        }
    }
}
