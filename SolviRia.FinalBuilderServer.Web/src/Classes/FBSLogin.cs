using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Authentication;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    ///<summary>
    /// Specialises the standard asp.net login control.
    ///</summary>
    public class FBSLogin : Login
    {
        ///<summary>
        /// Intialises a new instance of the <see cref="FBSLogin"/> class.
        ///</summary>
        public FBSLogin()
        {
            // Handles the base Login control's own Authenticate event, so the hosting page need
            // not supply a handler.
            Authenticate += OnAuthenticate;
        }

        /// <summary>
        /// Occurs when the user has been authenticated.
        /// </summary>
        public event AuthenticateEventHandler Authenticated;

        /// <summary>
        /// Occurs when authentication fails.
        /// </summary>
        public event EventHandler<AuthenticationFailureEventsArgs> AuthenticationFailure;

        /// <summary>
        /// Called when the user has been authenticated.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAuthenticated(AuthenticateEventArgs e)
        {
            if (Authenticated != null)
                Authenticated(this, e);
        }

        /// <summary>
        /// Called when authentication fails.
        /// </summary>
        /// <param name="reason"></param>
        protected virtual void OnAuthenticationFailure(string reason)
        {
            // Handlers are optional; with none attached the failure is only shown through
            // FailureText.
            if (AuthenticationFailure != null)
                AuthenticationFailure(this, new AuthenticationFailureEventsArgs(reason));
        }

        /// <summary>
        /// Validates user logins and updates the AuthenticationToken.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnAuthenticate(object sender, AuthenticateEventArgs e)
        {
            string result;           
            var frontendPage = Page as CommonPage;
            // The hosting page must be a CommonPage, because it supplies the authentication
            // service and holds the resulting token.
            if (frontendPage == null) throw new Exception("This control must be run from an FBS CommonPage.");
            try
            {
                // Both the client's address and this front-end server's name are sent to the
                // authentication service.
                var identifier = new MachineIdentifier(Page.Request.UserHostAddress);
                var frontendHost = new MachineIdentifier(System.Web.HttpContext.Current.Server.MachineName);
                result = frontendPage.Authentication.Authenticate(identifier, UserName, Password,frontendHost);
            }
            catch (System.ServiceModel.FaultException<SolviRia.FinalBuilderServer.Management.Remoting.AuthenticationFault> ex)
            {
                // Only AuthenticationFault faults are caught here. Other exceptions propagate. The
                // early return leaves e.Authenticated untouched.
                FailureText = ex.Message; 
                OnAuthenticationFailure(FailureText);
                return;
            }
            
            // Reached only when Authenticate returned without a fault.
            e.Authenticated = true;

            FailureText = string.Empty;

            // The token is stored before Authenticated is raised, so handlers can already read it.
            frontendPage.AuthenticationToken = result;
            OnAuthenticated(e);
        }
    }

    /// <summary>
    /// Contains the reason why the authentication attempt failed.
    /// </summary>
    public class AuthenticationFailureEventsArgs : EventArgs
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AuthenticationFailureEventsArgs"/> class.
        /// </summary>
        /// <param name="reason">
        /// The reason supplied by the remoting service.
        /// </param>
        public AuthenticationFailureEventsArgs(string reason)
        {
            Reason = reason;
        }
        /// <summary>
        /// Gets or sets the authentication failure reason.
        /// </summary>
        /// <value>
        /// A string of human readable text.
        /// </value>
        public string Reason { get; set; }
    }   
}
