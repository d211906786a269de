using System;
using System.Collections.Generic;
using System.Web;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>
    /// Starts or stops a project from a request
    /// </summary>
    public class BuildControl : CommonHttpHandler
    {
        private enum Method
        {
            None,
            Start,
            Stop
        }

        public override void ProcessRequest(HttpContext context)
        {
            base.ProcessRequest(context);

            try
            {
                switch (RequestedMethod)
                {
                    case Method.Start:
                        BuildServer.StartProject(AuthenticationToken, Project, true, Variables, UndefineExisting);
                        break;
                    case Method.Stop:
                        BuildServer.StopProject(AuthenticationToken, Project);
                        break;
                }
            }
            catch (UserNotAuthenticatedException)
            {
                context.Response.Redirect("~/Login.aspx?ReturnURL=" + ReturnURL, true);
            }
            catch (UserNotAuthorizedException)
            {
                context.Response.Redirect("~/Login.aspx?ReturnURL=" + ReturnURL, true);
                return;
            }
            catch
            {
                context.Response.StatusCode = 500;
                return;
            }

            context.Response.Redirect(!string.IsNullOrEmpty(ReturnURL) ? ReturnURL : "~/Default.aspx");
        }

        /// <summary>
        /// Authentication token to use when starting the project
        /// </summary>
        protected override string AuthenticationToken
        {
            get
            {
                if (!string.IsNullOrEmpty(Context.Request.QueryString["Token"]))
                {
                    return Context.Request.QueryString["Token"];
                }

                return base.AuthenticationToken;
            }
            set
            {
                base.AuthenticationToken = value;
            }
        }

        /// <summary>
        /// Indicates if this request should start or stop the project
        /// </summary>
        private Method RequestedMethod
        {
            get
            {
                // If the method is null, return the null value
                if (string.IsNullOrEmpty(Context.Request.QueryString["Method"])) return Method.None;

                // Default the output values
                Method method;

                // Check to see if the provided string names a method
                bool parseStatus = Enum.IsDefined(typeof(Method), Context.Request.QueryString["Method"]);

                // Get the method value and return it to the calling method
                if (parseStatus)
                {
                    method = (Method)Enum.Parse(typeof(Method), Context.Request.QueryString["Method"]);
                }
                else
                {
                    method = Method.None;
                }
                
                return method;
            }
        }

        /// <summary>
        /// Name of the project to start/stop
        /// </summary>
        private string Project
        {
            get
            {
                return Context.Request.QueryString["Project"];
            }
        }

        /// <summary>
        /// URL to redirect to after completion of the event
        /// </summary>
        private string ReturnURL
        {
            get
            {
                if (string.IsNullOrEmpty(Context.Request.QueryString["ReturnURL"])) return "~/Default.aspx";
                string url = System.Web.HttpUtility.UrlDecode(Context.Request.QueryString["ReturnURL"]);
                if (!IsLocalUrl(url)) return "~/Default.aspx";
                return url;
            }
        }

        /// <summary>
        /// Indicates if the URL stays within this site
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            string trimmed = url.Trim().Replace("\t", "").Replace("\r", "").Replace("\n", "");
            if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\")) return false;
            Uri uri;
            return Uri.TryCreate(trimmed, UriKind.Relative, out uri);
        }

        /// <summary>
        /// Variables to pass to the build control
        /// </summary>
        private VariableDef[] Variables
        {
            get
            {
                // Define the list of variables making up the build
                List<VariableDef> lstVariables = new List<VariableDef>();

                // Iterate through the query string names
                foreach (string name in Context.Request.QueryString.Keys)
                {
                    // Process all items that are not parameters of this handler
                    if (string.Compare(name, "Method", true) != 0 &&
                        string.Compare(name, "Project", true) != 0 &&
                        string.Compare(name, "ReturnURL", true) != 0 &&
                        string.Compare(name, "Undefine", true) != 0 &&
                        string.Compare(name, "Token", true) != 0)
                    {
                        // Add a variable with overriden enabled to the array
                        lstVariables.Add(new VariableDef(name, Context.Request.QueryString[name], true));
                    }
                }

                // return the selected variables
                return lstVariables.ToArray();
            }
        }

        /// <summary>
        /// Indicates if existing variables with the same name should be undefined prior to running the build
        /// </summary>
        private bool UndefineExisting
        {
            get
            {
                // Check for null
                if (string.IsNullOrEmpty(Context.Request.QueryString["Undefine"])) return false;

                // Check if the string is a valid bool
                bool blnTemp;
                if (!bool.TryParse(Context.Request.QueryString["Undefine"], out blnTemp)) return false;
                
                // Set the existing status
                return blnTemp;
            }
        }

        /// <summary>
        /// Required permissions for this file
        /// </summary>
        protected override Permission[] RequiredPermissions
        {
            get
            {
                return new[] {Permission.StartProjects, Permission.StopProjects};
            }
        }

        /// <summary>
        /// Indictes if this is reusable
        /// </summary>
        public override bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
