/*
 * Checks a remote XML feed for a newer server build and exposes the result as a read-only
 * snapshot. CheckForUpdates is the only way to get an instance. It downloads the feed with
 * ReadUpdates, then PopulateUpdateInformation compares the feed's build against AssemblyVersion,
 * which the static constructor reads once from the assembly's file version attribute. Any failure
 * along the way is logged as a warning and yields an instance whose UpdateAvailable is false.
 * CurrentVersion, LatestVersion, DownloadURL and Changes are filled only when an update is found;
 * otherwise the strings stay null and the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Xml;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// This class represents a check for updates (both local and external) to the FinalBuilder Server assembly(s).
    /// All data is loaded into the local class upon instantiation and all public properties are read-only.
    /// </summary>
    [Serializable]
    public class UpdateInformation
    {
        /// <summary>
        /// Private, so instances come only from CheckForUpdates; the list is created here so
        /// Changes is never null, even when the check fails.
        /// </summary>
        private UpdateInformation()
        {
            _Changes = new List<string>();
        }

        private string _LatestVersion;
        private bool _UpdateAvailable;
        private string _CurrentVersion;
        private readonly List<string> _Changes;
        private const string updateXmlFilename = "FBServer7Updates.xml";
        private string _DownloadURL;
        private const string webSiteURL = "http://updates.example/";
        /// <summary>
        /// Read once per process by the static constructor; empty when the assembly has no file
        /// version attribute, which makes every check report no update.
        /// </summary>
        public static readonly string AssemblyVersion;

        public string CurrentVersion
        {
            get { return _CurrentVersion; }
        }

        public string DownloadURL
        {
            get { return _DownloadURL; }
        }

        public string LatestVersion
        {
            get { return _LatestVersion; }
        }

        public bool UpdateAvailable
        {
            get { return _UpdateAvailable; }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so entries a caller adds or removes
        /// show up in this instance.
        /// </summary>
        public List<string> Changes
        {
            get { return _Changes; }
        }

        static UpdateInformation()
        {
            AssemblyVersion = GetInstalledVersion();
        }

        public static UpdateInformation CheckForUpdates()
        {
            UpdateInformation result = new UpdateInformation();
            try
            {
                // The feed location comes from the "UpdateURL" configuration setting, with the
                // built-in site and file name passed as the default value.
                XmlDocument doc = ReadUpdates(ApplicationConfiguration.GetConfiguration("UpdateURL", webSiteURL + "/" + updateXmlFilename));
                PopulateUpdateInformation(doc, result);
            }
            catch (Exception ex)
            {
                // Any exception lands here, whether from the network, a malformed document, a
                // missing node or an unparsable number, and the flag is forced false so a
                // half-filled result never claims an update.
                result._UpdateAvailable = false;
                ApplicationLogging.Instance.Add("Check for Updates", "Failed to check for updates: " + ex.Message, EntryType.Warning);
            }
            return result;
        }

        private static void PopulateUpdateInformation(XmlDocument remoteFile, UpdateInformation information)
        {
            string localVersion = AssemblyVersion;
            if(string.IsNullOrEmpty(localVersion))
            {
                // With no file version there is nothing to compare, so the result keeps
                // UpdateAvailable false and no details.
                return;
            }
            // Major is the text before the first dot and minor is the text after the last dot, so
            // a local "7.0.0.1234" gives 7 and 1234 and the middle parts are ignored. A version
            // with no dot makes IndexOf return -1 and Substring throw, which CheckForUpdates
            // catches.
            int localMajorVersion = Convert.ToInt32( localVersion.Substring(0, localVersion.IndexOf('.')) );
            int localMinorVersion = Convert.ToInt32( localVersion.Substring(localVersion.LastIndexOf('.') + 1) );

            // The feed's CurrentVersion major selects which Versions/Version element describes the
            // newest build; a missing node or attribute raises NullReferenceException, which
            // CheckForUpdates catches.
            int remoteMajorVersion = Convert.ToInt32( remoteFile.SelectSingleNode( "/FBServerUpdateInfo/CurrentVersion" ).Attributes[ "major" ].Value );
            string latestVersion = remoteFile.SelectSingleNode(string.Format("/FBServerUpdateInfo/Versions/Version[@major={0}]", remoteMajorVersion)).Attributes["currentbuild"].Value;
            // Only the last dotted part of currentbuild is compared, in the same way as the local
            // minor number.
            int remoteMinorVersion =  Convert.ToInt32( latestVersion.Substring( latestVersion.LastIndexOf('.') + 1));
            string downloadURL = remoteFile.SelectSingleNode(string.Format("/FBServerUpdateInfo/Versions/Version[@major={0}]", remoteMajorVersion)).Attributes["url"].Value;
            
            // An update exists when the remote major is higher, or when the majors match and the
            // remote build is higher. With local 7.0.0.1234 and remote currentbuild 7.0.0.1300, 7
            // equals 7 and 1300 > 1234, so the result is true; a lower remote major never counts,
            // even with a larger build number.
            information._UpdateAvailable = ( remoteMajorVersion > localMajorVersion || (remoteMajorVersion == localMajorVersion && remoteMinorVersion > localMinorVersion));
            if (!information.UpdateAvailable)
            {
                return; //no point continuing execution below if we don't need to.
            }

            //change details
            information._CurrentVersion = localVersion;
            information._LatestVersion = latestVersion;
            information._DownloadURL = downloadURL;
            // Each Change element under the chosen Version adds its text to Changes, in document
            // order.
            XmlNodeList nodes = remoteFile.SelectNodes( string.Format("/FBServerUpdateInfo/Versions/Version[@major={0}]/Changes/Change", remoteMajorVersion ));
            foreach (XmlNode node in nodes)
            {
                information.Changes.Add(node.InnerText);
            }  
        }

        /// <summary>
        /// Reads AssemblyFileVersionAttribute from the assembly that holds this class, not from the
        /// entry assembly, and returns an empty string when the attribute is absent.
        /// </summary>
        private static string GetInstalledVersion()
        {
            Assembly assembly = Assembly.GetAssembly(typeof(UpdateInformation));
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes.Length == 0)
            {
                return string.Empty;
            }
            AssemblyFileVersionAttribute versionAttribute = attributes[0] as AssemblyFileVersionAttribute;
            return versionAttribute.Version;
        }

        /// <summary>
        /// Downloads and parses the feed through the system proxy, throwing WebException when no
        /// HTTP response comes back or its status is anything but 200 OK.
        /// </summary>
        private static XmlDocument ReadUpdates(string url)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the downloaded document are not
            // fetched.
            doc.XmlResolver = null;
            WebRequest request = WebRequest.Create(url);
            request.Proxy = WebRequest.GetSystemWebProxy();
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            if (response != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (System.IO.Stream responseStream = response.GetResponseStream())
                    {
                        doc.Load(responseStream);
                        // Returning inside the using block still disposes the stream, after Load
                        // has read it fully.
                        return doc;
                    }
                }
                throw new WebException(string.Format("Could not connect to '{0}' to retrieve the update information. The web server returned '{1}'.",url,response.StatusCode));
            }
            throw new WebException(string.Format("Could not connect to '{0}' to retrieve the update information.",url));
        }
    }
}
