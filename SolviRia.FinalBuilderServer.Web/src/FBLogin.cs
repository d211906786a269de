/*
 * Backs the login page. On the first load it tries the build service with the admin/admin
 * credentials, and if they still authenticate it shows a notice asking the user to sign in and
 * change them. When the Login control raises Authenticate, the entered name and password go to the
 * service and the returned UserDef is stored through CurrentUser. The AuthenticationResult then
 * picks the failure text and decides whether the control accepts the login.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.Security;
using SolviRia.FinalBuilderServer.Web.UserControls;
using SolviRia.FinalBuilderServer.ServerAPI;


namespace SolviRia.FinalBuilderServer.Web
{
    public class FBLogin : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Login Login1;
        protected System.Web.UI.WebControls.Label lblDefaultUser;

        #region Web Control Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Login1.Focus();

            if (!this.Page.IsPostBack)
            {
                // Any failure reaching the service is swallowed by the empty catch, so the notice
                // stays hidden and the page loads normally.
                try
                {
                    IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));
                    AuthenticationResult result;
                    UserDef user;

                    // A non-null user means these credentials are still accepted; the out result
                    // is not looked at here.
                    user = remObject.Authenticate("admin", "admin", out result);
                    if (user != null)
                    {
                        lblDefaultUser.Text = @"The default Administrative username is 'admin' with password 'admin'.  Please log in as this user and change the password (which will also remove this message).";
                        lblDefaultUser.Visible = true;
                    }
                }
                catch
                {
                }
            }
        }

        protected void chkRemember_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion


        private AuthenticationResult SiteSpecificAuthenticationMethod(string UserName, string Password)
        {
            AuthenticationResult result;

            try
            {
                IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));
                // authenticate the user info

                UserDef user = remObject.Authenticate(UserName, Password, out result);

                // The user is stored whatever the result is, so after each attempt the session
                // holds exactly what Authenticate returned.
                CurrentUser.UserLoggedIn(this.Page, user);

                return result;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Login.aspx - Authenticate", ex, this);
                // Exceptions are reported through ErrorHandler and mapped to InvalidPassword,
                // which Login1_Authenticate shows as the generic failure text.
                return AuthenticationResult.InvalidPassword;
            }
        }

        protected void Login1_Authenticate(object sender, AuthenticateEventArgs e)
        {
            AuthenticationResult result = SiteSpecificAuthenticationMethod(Login1.UserName, Login1.Password);
            switch (result)
            {
                case AuthenticationResult.Success:
                    Login1.FailureText = string.Empty;
                    break;
                case AuthenticationResult.Inactive:
                    Login1.FailureText = "Login attempt was not successful because the specifed user is inactive.";
                    break;
                default:
                    Login1.FailureText = "Your login attempt was not successful. Please try again.";
                    break;
            }
            // Only Success authenticates. Inactive gets its own message, and every other result
            // gets the generic one.
            e.Authenticated = (result == AuthenticationResult.Success);
        }
    }
}
