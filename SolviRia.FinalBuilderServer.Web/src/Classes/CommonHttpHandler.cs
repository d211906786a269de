/*
 * Base for session-aware HTTP handlers that checks each authenticated request twice: that the
 * FBS7Cookie token is still accepted by the authentication service, and that the user holds the
 * permissions a subclass requires. ProcessRequest must run first, since it stores the HttpContext
 * that every other member reads. Failing either check ends in a redirect to the default page, and
 * a token that is no longer valid also signs the user out.
 */
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.SessionState ;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Remoting;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Web.Classes ;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
	public abstract class CommonHttpHandler : IHttpHandler, IRequiresSessionState
	{
        /// <summary>
        /// Per-instance state: the context set by ProcessRequest, the token read from the cookie
        /// once, and the lazily created build server proxy.
        /// </summary>
        private HttpContext _Context = null;
        private string _AuthenticationToken = null;
        private IFBServerManager _BuildServer = null;

        public abstract bool IsReusable { get; }

        /// <summary>
		/// Provides access to the status of the user authentication.
		/// </summary>
        protected virtual string AuthenticationToken
        {
            get
            {
                // Anonymous requests get an empty token without touching the cookie.
                if (!_Context.Request.IsAuthenticated)
                    return string.Empty;
                else
                {
                    if (string.IsNullOrEmpty(_AuthenticationToken))
                    {
                        HttpCookie fbCookie = _Context.Request.Cookies["FBS7Cookie"];
                        if (fbCookie == null)
                            return string.Empty;
                        // The first read caches the Id value and pushes the cookie back with a
                        // fresh seven-day expiry, giving a sliding lifetime.
                        _AuthenticationToken = fbCookie.Values["Id"];
						fbCookie.Expires = System.DateTime.Now.AddDays(7);
                        _Context.Response.Cookies.Set(fbCookie);
					}
                    return _AuthenticationToken;
                }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // An empty value sets the cookie's expiry thirty years in the past so the
                    // browser discards it.
                    _Context.Response.Cookies["FBS7Cookie"].Expires = System.DateTime.Now.AddYears(-30);
                }
                else
                {
                    HttpCookie fbCookie = _Context.Response.Cookies["FBS7Cookie"];
                    fbCookie.Values.Add("Id", value);
					fbCookie.Expires = System.DateTime.Now.AddDays(7);
                    _Context.Response.Cookies.Set(fbCookie);
                }
            }
        }

		protected IFBServerManager BuildServer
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

        protected HttpContext Context
		{
			get { return _Context; }
		}

		/// <summary>
		/// Null means no permission check; subclasses override it to list the permissions needed.
		/// </summary>
		protected virtual Permission[] RequiredPermissions
		{
			get { return null; }
		}

        protected void SignOut()
        {
            FormsAuthentication.SignOut();
            _Context.Session.Abandon();
            // Clearing the token deletes FBS7Cookie before the redirect ends the response.
            AuthenticationToken = string.Empty;
            _Context.Response.Redirect("~/Default.aspx");
        }

		virtual public void ProcessRequest(HttpContext context)
		{
            _Context = context;
            if (_Context.Request.IsAuthenticated)
            {
                bool isAuthenticated = false;
                ManagementHelper.AuthenticationService(delegate(IAuthenticationService s)
                {
                    isAuthenticated = s.IsAuthenticated(AuthenticationToken);
                });
                if (!isAuthenticated)
                    SignOut();
                // Response.Redirect ends the response, so a user signed out just above never
                // reaches this check.
                if (RequiredPermissions != null)
                {
                    bool hasPermission = false;
                    ManagementHelper.AuthorizationService(delegate(IAuthorizationService s)
                        {
                            hasPermission = s.HasPermissions(new ClientAuthentication(AuthenticationToken),RequiredPermissions);
                        });
                    if (!hasPermission)
                        _Context.Response.Redirect("~/Default.aspx");
                }
            }
		}


	}
}
