// Stand-in for Microsoft.TeamFoundation.Client.TeamFoundationServer (Team Foundation client library,
// outside code that can't be had). The server URL names a local folder (plain path or file:// URI)
// that stands for the repository; only the members the Team Foundation helper (001) calls.
using System;
using System.IO;
using System.Net;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.Client
{
    public class TeamFoundationServer
    {
        private readonly ICredentials _credentials;

        public TeamFoundationServer(string url, ICredentials credentials)
        {
            Uri uri;
            RootFolder = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
            _credentials = credentials;
        }

        internal string RootFolder { get; }

        public string AuthenticatedUserName { get; private set; }

        /// <summary>Connects: the repository folder must exist.</summary>
        public void Authenticate()
        {
            if (!Directory.Exists(RootFolder))
                throw new DirectoryNotFoundException("Repository folder not found: " + RootFolder);
            NetworkCredential credential = _credentials as NetworkCredential;
            AuthenticatedUserName = credential != null && !string.IsNullOrEmpty(credential.UserName)
                ? credential.UserName : Environment.UserName;
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(VersionControlServer) ? new VersionControlServer(this) : null;
        }
    }
}
