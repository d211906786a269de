/*
 * Loads and saves the management server host name as an appSettings entry in up to two XML config
 * files. The constructor walks ConfigurationFiles in order and keeps the value from the first
 * existing file that holds the entry. Save writes the current Hostname into every file that exists
 * and adds the entry where it is missing. ConfigurationFiles is rebuilt from the registry on each
 * read, so both methods see the site folder as it is at the time of the call.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using FinalBuilderServer.Configuration.Logging;
using Microsoft.Win32;

namespace FinalBuilderServer.Configuration.Remoting
{
    /// <summary>
    /// The management server's host name, kept as the ManagementServiceHostName appSetting in the
    /// build service's config file (beside this program) and in the web site's web.config (in the
    /// site folder the web configuration saved). It is read from the first file that has it; files
    /// not found are skipped with a warning.
    /// </summary>
    public class ManagementConfiguration
    {
        private const string SettingXPath = "/configuration/appSettings/add[@key='ManagementServiceHostName']";
        private string _hostname;

        public ManagementConfiguration()
        {
            foreach (string file in ConfigurationFiles)
            {
                // Once a host name is found the remaining files are skipped, so the build service
                // file takes precedence over Web.config.
                if (_hostname == null && File.Exists(file))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(file);
                    XmlElement setting = document.SelectSingleNode(SettingXPath) as XmlElement;
                    if (setting != null)
                        _hostname = setting.GetAttribute("value");
                }
            }
        }

        public string Hostname
        {
            get { return _hostname; }
            set { _hostname = value; }
        }

        public static string[] ConfigurationFiles
        {
            get
            {
                string buildService = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SolviRia.FinalBuilderServer.BuildService.exe.config");
                // The site folder comes from the Path value of this key. With no key, or no string
                // value there, only the build service file is listed.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RentaRel\FBServer7"))
                {
                    string sitePath = key == null ? null : key.GetValue("Path", null) as string;
                    if (sitePath == null)
                        return new string[] { buildService };
                    return new string[] { buildService, Path.Combine(sitePath, "Web.config") };
                }
            }
        }

        public void Save()
        {
            foreach (string file in ConfigurationFiles)
            {
                if (!File.Exists(file))
                {
                    Logger.Write(LogEntryType.Warning, "{0} was not found, so it does not hold the management server host name.", file);
                    continue;
                }

                XmlDocument document = new XmlDocument();
                // Keeps the file's existing layout and indentation when it is saved back.
                document.PreserveWhitespace = true;
                document.Load(file);
                XmlElement setting = document.SelectSingleNode(SettingXPath) as XmlElement;
                if (setting == null)
                {
                    // A missing appSettings element is appended under the root, and a missing add
                    // element under appSettings, before the value is set.
                    XmlNode settings = document.SelectSingleNode("/configuration/appSettings") ?? document.DocumentElement.AppendChild(document.CreateElement("appSettings"));
                    setting = (XmlElement)settings.AppendChild(document.CreateElement("add"));
                    setting.SetAttribute("key", "ManagementServiceHostName");
                }
                setting.SetAttribute("value", _hostname);
                document.Save(file);
                Logger.Write(LogEntryType.Information, "Management server host '{0}' written to {1}.", _hostname, file);
            }
        }
    }
}
