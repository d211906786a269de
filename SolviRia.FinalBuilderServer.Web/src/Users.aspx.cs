/*
 * Code-behind for the user administration page. It lists users in a grid, reports how many are
 * active against the user licence count, and lets permitted users edit or delete them. On first
 * load BindUsers fills the grid, and the DataBound and RowDataBound handlers then decide which
 * edit and delete controls each row shows. Those choices depend on the caller's permissions, on
 * whether the row is the signed-in user, and on whether the row's admin rights may be removed.
 * Editing passes the username through session state and redirects; deleting removes the user,
 * signs the caller out if they deleted themselves, and rebinds.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Licensing;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web
{
    public partial class Users : CommonPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Binding happens only on the first request; on postbacks the grid is restored
                // from view state, and BindUsers runs again only after a successful delete.
                BindUsers();
            }

            // This runs on every request, postbacks included, so any "UserRoles" entry left in
            // session is cleared whenever this page is shown.
            Session["UserRoles"] = null;
        }

        protected override Permission[] RequiredPermissions
        {
            get
            {
                return new [] {Permission.CreateUsers, Permission.ModifyUsers, Permission.DeleteUsers};
            }
        }

        /// <summary>
        /// Fills the grid from the user list and writes the usage sentence. The unused user licence
        /// count is passed to ContentFormatters.Pluralise with "license" and "s" to form the last
        /// word.
        /// </summary>
        private void BindUsers()
        {
            GridViewUsers.DataSource = Users.GetUsers(GetAuthentication());
            GridViewUsers.DataBind();

            var unusedLicenseCount = Licenses.GetUnusedLicenseCount(LicenseType.User);
            ListItemUsage.InnerText = string.Format("Currently {0} out of {1} users are set as active, with {2} unused user {3}.",
                                                    Users.ActiveUserCount, Users.UserCount, unusedLicenseCount,
                                                    ContentFormatters.Pluralise(unusedLicenseCount, "license", "s"));
        }

        protected void GridViewUsers_DataBound(object sender, EventArgs e)
        {
            // This relies on the grid's column order: column 0 is shown only with DeleteUsers and
            // column 1 only with ModifyUsers.
            GridViewUsers.Columns[0].Visible = IsAuthorized(Permission.DeleteUsers);
            GridViewUsers.Columns[1].Visible = IsAuthorized(Permission.ModifyUsers);
        }

        protected void GridViewUsers_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The row's data key holds the username, so the grid's DataKeyNames must name the
            // username field.
            var username = GridViewUsers.DataKeys[e.NewEditIndex].Value as string;
            Session.Add("EditUser", username);
            // Passing true ends the response, so the grid never enters its own edit mode.
            Response.Redirect("UserEdit.aspx", true);
        }

        protected void GridViewUsers_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                var username = GridViewUsers.DataKeys[e.RowIndex].Value as string;
                // A failure here, for example when the user no longer exists, jumps to the catch
                // block and skips both the sign-out and the rebind.
                Users.DeleteUser(GetAuthentication(), username);

                // Deleting your own account ends your session at once, since its identity no
                // longer exists.
                if (Username == username) //Current user
                {
                    SignOut();
                }
                BindUsers();
            }
            catch (Exception ex)
            {
                // The error label shows the exception message, and the grid keeps its previous
                // rows.
                LabelError.Text = "Error deleting user : " + ex.Message;
            }
        }

        protected string FormatRoles(object dataItem)
        {
            // Anything that is not a User, including null, yields an empty string.
            var user = dataItem as Management.Users.User;
            if (user == null) return string.Empty;
            return ContentFormatters.ConvertEnumerable(user.Roles, ", ");
        }

        /// <summary>
        /// Builds two mailto links, an icon and the address as text, or an empty string when the
        /// email is null or empty. Both values are attribute-encoded for the href and title, and
        /// the link text is HTML-encoded. A null username gives an empty title suffix.
        /// </summary>
        protected string GetEmailData(object email, object username)
        {
            if (email != null && email.ToString() != "")
            {
                var emailText = email.ToString();
                var usernameText = username != null ? username.ToString() : string.Empty;
                var emailAttribute = HttpUtility.HtmlAttributeEncode(emailText);
                var usernameAttribute = HttpUtility.HtmlAttributeEncode(usernameText);
                var html = "<a class=\"plainLink\" href=\"mailto:" + emailAttribute + "\" title=\"Send Email to " + usernameAttribute + "\"><img src=\"images/email.gif\" style=\"vertical-align: middle;\" alt=\"Send Email\"></a>&nbsp;";
                html = html + "<a href=\"mailto:" + emailAttribute + "\" title=\"Send Email to " + usernameAttribute + "\">" + HttpUtility.HtmlEncode(emailText) + "</a>";
                return html;
            }
            return string.Empty;
        }

        protected void GridViewUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no User data item, so only data rows are adjusted.
            var user = e.Row.DataItem as Management.Users.User;
            if (user != null)
            {
                // One SafeToRemoveAdminRights call is made per bound row.
                var unsafeToRemove = !Users.SafeToRemoveAdminRights(GetAuthentication(), user.Username);
                if (user.Username == Username || unsafeToRemove) //Current user, or cannot remove the last admin.
                {
                    e.Row.FindControl("ImageButtonDelete").Visible = false;
                    // When the row is both the current user and unsafe to remove, the last-admin
                    // image wins.
                    if (unsafeToRemove)
                        e.Row.FindControl("ImageDisabledDeleteLastAdmin").Visible = true;
                    else
                        e.Row.FindControl("ImageDisabledDeleteCurrent").Visible = true;
                }
            }
        }

        protected void ButtonReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/AdministrationDefault.aspx", true);
        }
    }
}
