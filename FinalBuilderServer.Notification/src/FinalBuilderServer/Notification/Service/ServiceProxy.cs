/*
 * Every remote method goes through Call, so callers never handle the login token: the first call
 * of any kind logs in, and each login also reads whether the user may start and stop builds.
 * Update is the polling entry used by ServicePoller. It swaps in a new Projects dictionary and
 * keeps failures as Fault, whereas GetLastError, GetVariables and the project actions let failures
 * reach their caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Logging;

namespace FinalBuilderServer.Notification.Service
{
    /// <summary>
    /// One monitored server: its web service client, the login token and the projects read at the
    /// last update. A call refused for an expired login logs in again and is repeated once.
    /// </summary>
    internal class ServiceProxy
    {
        private readonly ServerDescription _description;
        private readonly FinalBuilderServerService _service;
        private string _token;

        internal ServiceProxy(ServerDescription description)
        {
            _description = description;
            _service = new FinalBuilderServerService();
            // The address is copied into the client once, here, and the client keeps it for the
            // life of the proxy.
            _service.Url = ServiceUrl;
            // UseDefaultCredentials makes the client send the logged-on Windows user's credentials
            // with each request.
            _service.UseDefaultCredentials = description.UseWindowsAuthentication;
            // Projects starts empty, so readers before the first Update see no projects rather
            // than null.
            Projects = new Dictionary<string, ProjectInformation>();
        }

        public string ServerUrl
        {
            get { return _description.WebSiteUrl; }
        }

        public string ServiceUrl
        {
            get { return ServerUrl.TrimEnd('/') + "/Services/FinalBuilderServer.asmx"; }
        }

        public string Name
        {
            get { return _description.Name; }
        }

        public Dictionary<string, ProjectInformation> Projects { get; internal set; }

        /// <summary>
        /// True after an Update that threw, until the next Update succeeds.
        /// </summary>
        public bool IsFaulted
        {
            get { return Fault != null; }
        }

        public Exception Fault { get; private set; }

        /// <summary>
        /// Counts the logins after the first one, that is, each time a call was repeated for a
        /// token the server no longer accepted.
        /// </summary>
        public int ReauthenticationCount { get; private set; }

        public bool CanStartBuild { get; private set; }

        public bool CanStopBuild { get; private set; }

        public IEnumerable<ProjectInformation> GetProjects()
        {
            return Projects.Values;
        }

        /// <summary>
        /// Distinct non-empty groups in descending order: the menus put each new group on top, so
        /// they show ascending.
        /// </summary>
        public string[] GetGroups()
        {
            return Projects.Values.Select(p => p.Group).Where(g => !String.IsNullOrEmpty(g)).Distinct().OrderByDescending(g => g).ToArray();
        }

        public string GetLastError(string projectName)
        {
            return Call(() => _service.GetLastProjectError(_token, projectName));
        }

        public VariableDef[] GetVariables(string projectName)
        {
            return Call(() => _service.GetProjectVariables(_token, projectName));
        }

        public void Start(string projectName)
        {
            // The web methods return nothing, so these wrappers return true only to fit Call's
            // Func<T>.
            Call(() => { _service.StartProject(_token, projectName); return true; });
        }

        public void Start(string projectName, string[] variables)
        {
            Call(() => { _service.StartProjectWithVariables(_token, projectName, variables); return true; });
        }

        public void Stop(string projectName)
        {
            Call(() => { _service.StopProject(_token, projectName); return true; });
        }

        public void TakeResponsiblity(string projectName, string comment)
        {
            Call(() => { _service.TakeResponsibility(_token, projectName, comment); return true; });
        }

        /// <summary>
        /// Reads the project list; a failure is kept as the Fault rather than thrown.
        /// </summary>
        internal void Update()
        {
            try
            {
                // Projects is replaced only when both the call and ToDictionary succeed. A failed
                // call, or two projects with the same name making ToDictionary throw, leaves the
                // previous dictionary in place and is recorded as Fault.
                Projects = Call(() => _service.GetProjects(_token)).ToDictionary(p => p.Name);
                Fault = null;
                Log.Instance.Add("{0}: {1} projects", ServerUrl, Projects.Count);
            }
            catch (Exception ex)
            {
                Fault = ex;
                Log.Instance.Add("{0}: {1}", ServerUrl, ex.Message);
            }
        }

        private void Authenticate()
        {
            // The token and both permission flags are refreshed together on every login.
            _token = _service.SecureAuthenticate(_description.Username, _description.GetPassword());
            CanStartBuild = _service.HasPermission(_token, Permission.StartProjects);
            CanStopBuild = _service.HasPermission(_token, Permission.StopProjects);
        }

        private T Call<T>(Func<T> call)
        {
            // A null token means there has been no login yet.
            if (_token == null)
                Authenticate();
            try
            {
                return call();
            }
            catch (SoapException)
            {
                // A SOAP fault while the token is still valid is a real error, so it goes to the
                // caller unchanged.
                if (_service.IsAuthenticated(_token))
                    throw;
                ReauthenticationCount++;
                Log.Instance.Add("{0}: authenticating again", ServerUrl);
                Authenticate();
                // The repeated call is not wrapped, so a second failure reaches the caller.
                // Exceptions other than SoapException are never retried.
                return call();
            }
        }
    }
}
