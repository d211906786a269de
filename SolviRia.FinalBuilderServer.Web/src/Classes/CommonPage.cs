using System;
using System.Web;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Profiles;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.Exceptions;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
	/// <summary>
	/// This is the base class for all pages that don't need any specific configuration.
	/// It provides the default setup for a FinalBuilder Server website page and gives
	/// the page access to the following properties:
	/// 	Authentication - Remoting proxy for the Authentication service
	/// 	Authorization - Remoting proxy for the Authorization service
	/// 	Profile - Remoting proxy for the Profile service
	/// 	Users - Remoting proxy for the Users service
	/// 	BuildServer - Remoting proxy for the build server
	/// 
	/// 	Username - Returns the currently authenticated user or "Guest" for a
	/// 		visiting user who is not logged in.
	/// 	CurrentUser - For an authenticated user, this will return the User object for the
	/// 		current user.  This is not available when not logged in.
	/// </summary>
	public abstract class CommonPage : System.Web.UI.Page
	{
		/// <summary>
		/// Created on first use and reused for the rest of the request; the connection is closed in
		/// OnUnload.
		/// </summary>
		public IAuthenticationService Authentication
		{
            get
			{
				if (_Authentication == null)
					_Authentication = ConnectToManagementService<IAuthenticationService>();
				return _Authentication;
			}
		}
        private IAuthenticationService _Authentication = null;

		public IUsersService Users
		{
			get 
			{
                if (_Users == null)
                    _Users = ConnectToManagementService<IUsersService>();
                return _Users;
			}
		}
		private IUsersService _Users = null;

        public ILicenseService Licenses
        {
            get
            {
                if (_Licenses == null)
                    _Licenses = ConnectToManagementService<ILicenseService>();
                return _Licenses;
            }
        }

        private ILicenseService _Licenses = null;

		/// <summary>
		/// Static, so one proxy is shared by every page instance and every request in the
		/// application domain, unlike the per-page management services.
		/// </summary>
		public static IFBServerManager BuildServer
		{
			get
			{
                if (_BuildServer == null)
                {
                    _BuildServer = RemotingHelper.CreateProxy<IFBServerManager>();
                }
                return _BuildServer;
			}
		}
		private static IFBServerManager _BuildServer = null;

		/// <summary>
		/// A random value kept in the session, which the dashboard's start and stop links carry,
		/// so that another site cannot make a signed-in user's browser start or stop a build.
		/// </summary>
		public static string StartStopKey
		{
			get
			{
				if (HttpContext.Current.Session["StartStopKey"] == null)
					HttpContext.Current.Session["StartStopKey"] = Guid.NewGuid().ToString("N");
				return (string)HttpContext.Current.Session["StartStopKey"];
			}
		}

		public string Username
		{
			get 
			{
				if (!this.User.Identity.IsAuthenticated)
					return "Guest";
				else
					return this.User.Identity.Name;
			}
		}

		/// <summary>
		/// Null for guests; for a signed-in user the Users service is called once per page and the
		/// result is cached.
		/// </summary>
		public User CurrentUser
		{
			get 
			{
                if (_CurrentUser == null && User.Identity.IsAuthenticated)
                _CurrentUser = Users.GetUser(User.Identity.Name);
				return _CurrentUser;
			}
		}
		private User _CurrentUser = null;

		public IAuthorizationService Authorization
		{
			get
			{
				if (_Authorization == null)
					_Authorization = ConnectToManagementService<IAuthorizationService>();
				return _Authorization;
			}
		}
		private IAuthorizationService _Authorization = null;

        public IProfileService Profile
        {
            get
            {
                if (_Profile == null)
                    _Profile = ConnectToManagementService<IProfileService>();
                return _Profile;
            }
        }
        private IProfileService _Profile = null;

        /// <summary>
		/// Connects to a remote service .NET service using the host name and port
		/// specified in the application configuration.
		/// </summary>
		/// <typeparam name="T">The service type to connect to</typeparam>
		/// <returns>A remote service connection</returns>
        private T ConnectToManagementService<T>() where T : class
        {
            // Every service uses the same configured host and port; each call opens a separate
            // connection that OnUnload must disconnect.
            return ServiceDirectory.Connect<T>(ApplicationConfiguration.ManagementServiceHostName,
                                               ApplicationConfiguration.ManagementServicePort);
        }
        private string _AuthenticationToken = null;

        private ClientAuthorization _clientAuthorization = null;

        /// <summary>
		/// Logs off the current authenticated user.
		/// </summary>
        public void SignOut()
        {
            // Forms sign-out, session abandonment and clearing the token cookie all happen before
            // the redirect, because Response.Redirect ends the request by default.
            System.Web.Security.FormsAuthentication.SignOut();
            Session.Abandon();
            AuthenticationToken = string.Empty;
            Response.Redirect("~/Default.aspx");
        }

        private ProjectCollection _filteredProjects = null;
        private ProjectCollection _allProjects = null;

        /// <summary>
        /// The first result is cached for the page's lifetime, so a later call with a different
        /// filter still returns the first collection until InvalidateCachedProjects runs.
        /// </summary>
        internal ProjectCollection GetProjects(string authenticationToken,IProjectFilter filter)
        {
            if (_filteredProjects == null)
            {
                _filteredProjects = BuildServer.GetProjectCollection(authenticationToken, filter);
            }
            return _filteredProjects;
        }

        internal ProjectCollection GetAllProjects(string authenticationToken)
        {
            if (_allProjects == null)
            {
                // Cached separately from the filtered list, so GetProject can search both lists.
                _allProjects = BuildServer.GetProjectCollection(authenticationToken, ProjectFilterManager.Filters["All"]);
            }
            return _allProjects;
        }

        /// <summary>
        /// Names are matched case-insensitively. The filtered list is searched first, then the full
        /// list, and only then is the server asked.
        /// </summary>
        internal ProjectDef GetProject(string authenticationToken, string projectName)
        {

            if (_filteredProjects != null)
            //first lookup in the filtered collection.
            {
                foreach (ProjectDef project in _filteredProjects)
                {
                    if (string.Compare(project.Name, projectName, true) == 0)
                        return project;
                }
            }

            if (_allProjects != null)
            //next try the full project list, if we have it.
            {
                foreach (ProjectDef project in _allProjects)
                {
                    if (string.Compare(project.Name, projectName, true) == 0)
                        return project;
                }
            }

            //if we didn't have a useable list, then just try to get the project specifically from the server.
            try
            {
                return GetProjectFromServer(authenticationToken, projectName);
            }
            catch (ProjectNotFoundException)
            {
                //if the project could not be found, just go back to the default page.
                Response.Redirect("~/Default.aspx", true);
                // Not reached, because Redirect with true ends the request; the return is there to
                // satisfy the compiler.
                return null;
            }
        }

        /// <summary>
        /// Call this after an action that changes projects, so the next lookup fetches fresh lists
        /// from the server.
        /// </summary>
        protected void InvalidateCachedProjects()
        {
            _filteredProjects = null;
            _allProjects = null;
        }

        private static ProjectDef GetProjectFromServer(string authenticationToken, string projectName)
        {
            return BuildServer.GetProject(authenticationToken, projectName);
        }

        BuildQueueItem[] _queuedBuilds = null;

        /// <summary>
        /// Cached on the first call; later calls return the same array even if the authentication
        /// differs.
        /// </summary>
        internal BuildQueueItem[] GetQueuedBuilds(ClientAuthentication authentication)
        {
            if (_queuedBuilds == null)
            {
                _queuedBuilds = BuildServer.GetQueuedBuilds(authentication);
            }
            return _queuedBuilds;
        }

		/// <summary>
		/// Called when the page is loaded.  For an authenticated user the permissions
		/// are checked against the specified RequiredPermissions. If they are
		/// not granted, the user is redirected to the homepage.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
            if (Request.IsAuthenticated)
            {
                // The forms cookie can still be valid after the management service has expired the
                // token, so the token is checked again here.
                if (!Authentication.IsAuthenticated(AuthenticationToken))
                    SignOut();

                // Guests skip the permission check entirely. A page that needs permissions must
                // also deny anonymous access by other means.
                if (RequiredPermissions != null)
                {
                    bool authorized = Authorization.HasPermissions(GetAuthentication(), RequiredPermissions);
                    if (!authorized)
                        Response.Redirect("~/Default.aspx");
                }
            }
			base.OnLoad (e);
		}

        /// <summary>
        /// Disconnects the management services that were used by the page.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            if (_Users != null)
                ServiceDirectory.Disconnect<IUsersService>(_Users);
            if (_Profile != null)
                ServiceDirectory.Disconnect<IProfileService>(_Profile);
            if (_Licenses != null)
                ServiceDirectory.Disconnect<ILicenseService>(_Licenses);
            if (_Authentication != null)
                ServiceDirectory.Disconnect<IAuthenticationService>(_Authentication);
            if (_Authorization != null)
                ServiceDirectory.Disconnect<IAuthorizationService>(_Authorization);
            base.OnUnload(e);
        }

        private string GetAuthenticationToken()
        {
            if (Page.Request.IsAuthenticated)
            {
                HttpCookie fbCookie = Page.Request.Cookies["FBS7Cookie"];
                if (fbCookie != null)
                {
                    string token = fbCookie.Values["Id"];
                    // Every read slides the cookie's expiry seven days forward, so an active user
                    // stays signed in.
                    fbCookie.Expires = System.DateTime.Now.AddDays(7);
                    Page.Response.Cookies.Set(fbCookie);
                    return token;
                }
            }
            return string.Empty;
        }

        public string AuthenticationToken
        {
            get
            {
                if (!Request.IsAuthenticated)
                    return string.Empty;
                else
                {
                    // An empty token is not cached, so it is read from the cookie again on each
                    // access.
                    if (string.IsNullOrEmpty(_AuthenticationToken))
                        _AuthenticationToken = GetAuthenticationToken();

                    return _AuthenticationToken;
                }
            }
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Setting the expiry in the past makes the browser delete the cookie.
                    Response.Cookies["FBS7Cookie"].Expires = System.DateTime.Now.AddYears(-30);
                }
                else
                {
                    HttpCookie fbCookie = Response.Cookies["FBS7Cookie"];
                    fbCookie.Values.Add("Id", value);
                    fbCookie.Expires = System.DateTime.Now.AddDays(7);
                    Response.Cookies.Set(fbCookie);
                }
            }
        }

        internal virtual ClientAuthentication GetAuthentication()
        {
            return new ClientAuthentication(AuthenticationToken);
        }

        /// <summary>
		/// This property allows the page to specify the permissions that are required
		/// to access the page.
		/// </summary>
        protected virtual Permission[] RequiredPermissions
		{
			get { return null; }
		}

		/// <summary>
		/// Profile values are read on every request, so a language change made in one window
		/// applies to the next page opened in another.
		/// </summary>
		protected override void InitializeCulture()
		{
            if (Request.IsAuthenticated)
            {
                try
                {
                    // we want to refresh every time a page is accessed.
                    // that's prevent a user from setting a different language 
                    // in one window then happily navigating to another page
                    // and wondering why everything is still in english.
                    string uiCulture = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.Language);
                    if (!string.IsNullOrEmpty(uiCulture))
                    {
                        this.UICulture = uiCulture;
                    }

                    string culture = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.Format);
                    if (!string.IsNullOrEmpty(culture))
                        this.Culture = culture;
                }
                catch (System.ServiceModel.FaultException)
                {
                    // for some reason, sometimes a Fault comes through, 
                    // but the user is *really* signed out.
                    SignOut();
                }
            }
			base.InitializeCulture();
		}

        protected override void OnPreInit(EventArgs e)
        {
            // Modern is the fallback theme. A stored "Default" value is mapped to it, and a name
            // not found in FileManager.Themes is ignored.
            this.Page.Theme = "Modern";
            if (Request.IsAuthenticated)
            {
                string theme = Profile.GetValue(GetAuthentication(), Username, ProfileProperty.Theme);

                if (string.Equals(theme,"Default",StringComparison.CurrentCultureIgnoreCase))
                    theme = "Modern";

                if (!string.IsNullOrEmpty(theme) && Array.IndexOf(FileManager.Themes, theme) > -1)
                    this.Page.Theme = theme;
            }
            base.OnPreInit(e);
        }

        /// <summary>
        /// Specifies whether pages based on this page type are 
        /// allowed redirect to secondary pages.  This only applies
        /// to authenticated users that have been redirected from the login page.
        /// Return false to disable redirects for specific pages like the Login
        /// page itself.
        /// </summary>
        protected virtual bool AllowRedirects
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if a user has the specified permission.  This method returns
        /// false for guest users.
        /// </summary>
        public bool IsAuthorized(Permission permission)
        {
            if (User.Identity.IsAuthenticated)
            {
                return ClientAuthorization.IsAuthorized(permission);
            }
            return false;
        }

        /// <summary>
        /// Determines if the current user is authorized for a list of permissions.
        /// The method always returns false for guest users.
        /// </summary>
        public bool IsAuthorized(params Permission[] permissions)
        {
            if (User.Identity.IsAuthenticated)
            {
                return ClientAuthorization.IsAuthorized(permissions);
            }
            return false;
        }

        public bool IsAuthorized(Permission permission,string projectId)
        {
            if (User.Identity.IsAuthenticated)
            {
                return ClientAuthorization.IsAuthorized(permission, projectId);
            }
            return false;
        }

        /// <summary>
        /// Fetched once per page for a signed-in user and null for guests; the IsAuthorized
        /// overloads check authentication first for this reason.
        /// </summary>
        public ClientAuthorization ClientAuthorization
        {
            get
            {
                if (_clientAuthorization == null && User.Identity.IsAuthenticated)
                    _clientAuthorization = Authorization.GetClientAuthorization(GetAuthentication());
                return _clientAuthorization;
            }
        }
    }
}
