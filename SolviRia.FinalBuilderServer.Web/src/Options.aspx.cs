/*
 * Backs the user options page. The first load fills name, email and phone from the UserDef in
 * session and hides the password panel, whose visibility then follows the reset checkbox. Saving
 * sends the edited fields to the build service, plus the old and new passwords only when the panel
 * is showing. It then stores the returned UserDef as the current user and goes back to
 * Default.aspx. Errors from the update call appear in lblError, while failures creating the proxy
 * go to ErrorHandler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Remoting;


namespace SolviRia.FinalBuilderServer.Web
{
    public class Options : System.Web.UI.Page
    {
        protected TextBox txtUserName;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected TextBox txtEmail;
        protected RequiredFieldValidator RequiredFieldValidator5;
        protected RegularExpressionValidator RegularExpressionValidator5;
        protected TextBox txtPhoneNum;
        protected CheckBox chkResetPassword;
        protected Panel pnlChangePassword;
        protected TextBox txtOldPassword;
        protected RequiredFieldValidator RequiredFieldValidator6;
        protected TextBox txtNewPassword;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtRetypePassword;
        protected CompareValidator CompareValidator1;
        protected Label lblError;
        protected Button btnSave;
        protected Button Button1;

        #region Web Control Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Reads the session copy, so the fields show what was stored at login or at the
                // last save.
                UserDef user = CurrentUser.GetUserDef(this);

                this.txtEmail.Text = user.Email;
                this.txtPhoneNum.Text = user.PhoneNumber;
                this.txtUserName.Text = user.UserName;

                this.pnlChangePassword.Visible = false;
            }
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Default.aspx", true);
        }

        protected void chkResetPassword_CheckedChanged(object sender, EventArgs e)
        {
            this.pnlChangePassword.Visible = this.chkResetPassword.Checked;
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                IFBServerManager remObject = (IFBServerManager)RemotingHelper.CreateProxy(typeof(IFBServerManager));

                string sOldPass;
                string sNewPass;

                // The panel's visibility decides whether passwords are sent; when it is hidden,
                // both go to the service as empty strings.
                if (this.pnlChangePassword.Visible)
                {
                    sOldPass = this.txtOldPassword.Text;
                    sNewPass = this.txtNewPassword.Text;
                }
                else
                {
                    sOldPass = "";
                    sNewPass = "";
                }


                try
                {
                    UserDef user = remObject.UpdateUserOptions(CurrentUser.GetUserDef(this).LoginID, this.txtUserName.Text, this.txtEmail.Text, this.txtPhoneNum.Text, sOldPass, sNewPass);
                    // The returned user replaces the session copy, so name, email or phone changes
                    // show on other pages without logging in again.
                    CurrentUser.UserLoggedIn(this, user);
                    // Passing false lets the response finish instead of ending it with a thread
                    // abort, which the catch below would otherwise turn into an error message.
                    Response.Redirect("Default.aspx", false);
                }
                catch (Exception ex)
                {
                    this.lblError.Text = ex.Message;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Options.aspx - SaveOptions", ex, this);
            }
        }

        #endregion

    }
}
