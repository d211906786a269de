/*
 * Edits one role assignment for a user, either on all servers or on a chosen set of servers. It
 * works on session objects left by UserEdit: the role list under the "User" query value plus
 * "_Roles", and the role being edited under "_EditRole", where null means a new role. Registered
 * servers appear as checkboxes, with the client's machine marked by an HTML badge that is stripped
 * when matching and saving. Servers that are not registered are kept in a text box, one per line.
 * Saving changes or appends to the session list, then returns to UserEdit with IsRedirect and
 * Modified set.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web
{
    public class UserRoleEdit : Web.Classes.CommonPage
    {
        private const string chooseARole = "(Choose A Role)";
        /// <summary>
        /// This badge is appended to a checkbox item's text, so it must be stripped before
        /// comparing or storing names, as MatchingServers and ButtonSave_Click do.
        /// </summary>
        private const string currentBuildServerLabel = " <span class=\"HintText\">(Current Build Server)</span>";

        protected Label LabelTitle;
        protected DropDownList cmbRoles;
        protected Label lblNoRoles;
        protected RequiredFieldValidator validateRoleName;
        protected HtmlTableRow trRoleDescription;
        protected Label lblRoleDescription;
        protected RadioButton rbAllServers;
        protected RadioButton rbTheseServers;
        protected CheckBoxList chkLstServers;
        protected TextBox txtServerList;
        protected Button ButtonSave;
        protected Button ButtonCancel;

        /// <summary>
        /// Without a stored role list the page only opens when NewUser is present; otherwise it
        /// leaves for the default page.
        /// </summary>
        protected void Page_Load( object sender, EventArgs e )
        {
            // Check if this from a new user and this is the first round (i.e. role list is null)
            if ( !ForNewUser && UserRoles == null )
            {
                // if this is the first time in the page then this is a bug... otherwise it could be a security breach since the page could 
                // be invoked directly without authorisation
                Response.Redirect( "~/Default.aspx" );
                return;
            }
            if ( !Page.IsPostBack )
            {
                InitialiseRoles();

                LoadRoleDetails();

                cmbRoles.Focus();
            }
            // Runs on every load, so the server inputs follow the "these servers" radio button
            // after each postback.
            txtServerList.Enabled = rbTheseServers.Checked;
            chkLstServers.Enabled = txtServerList.Enabled;
            // this must be set every time page is loaded (id est always after postback)
            bool isValidRole = cmbRoles.SelectedValue != chooseARole;
            // The placeholder "(Choose A Role)" has no description, so the description row is
            // shown only for a real role name.
            trRoleDescription.Visible = isValidRole;
            if ( isValidRole )
            {
                lblRoleDescription.Text = Authorization.GetRole( cmbRoles.SelectedValue ).Description;
            }
        }


        private bool ForNewUser
        {
            get
            {
                return Request.QueryString[ "NewUser" ] != null;
            }
        }

        private RoleForServers EditFromSession
        {
            get
            {
                // The key is built from the "User" query value, which UserEdit sets to its
                // EditingUsername.
                return Session[ Request.QueryString[ "User" ] + "_EditRole" ] as RoleForServers;
            }
            set
            {
                Session[ Request.QueryString[ "User" ] + "_EditRole" ] = value;
            }
        }

        private ICollection<RoleForServers> UserRoles
        {
            get
            {
                return Session[ Request.QueryString[ "User" ] + "_Roles" ] as ICollection<RoleForServers>;
            }
        }

        private void InitialiseRoles()
        {
            // Offers every role name except those the user already holds; the role being edited is
            // removed too, and LoadRoleDetails adds it back.
            List<string> roleNames = new List<string>( Authorization.GetRoleNames() );

            // Remove the roles that the user is already associated with
            ICollection<RoleForServers> rolesForUser = UserRoles;
            if ( rolesForUser != null )
            {
                foreach ( RoleForServers role in rolesForUser )
                {
                    roleNames.Remove( role.RoleName );
                }
            }

            foreach ( string role in roleNames )
            {
                cmbRoles.Items.Add( role );
            }

            {
                string chkBxItem; // partially precalculated checkbox item 
                ClientAuthentication serverAuthentication = GetAuthentication();
                //  render the checkbox array with the registered servers
                foreach ( string regSvr in Licenses.GetRegisteredServers() )
                {
                    // Names are lowercased, and the one that matches ClientMachine, ignoring case,
                    // gets the badge.
                    chkBxItem = regSvr.ToLower();
                    // mark the server the client is connected from
                    if ( chkBxItem.Equals(  serverAuthentication.ClientMachine, StringComparison.CurrentCultureIgnoreCase) )
                    {
                        // adds the badge
                        chkLstServers.Items.Add( chkBxItem + currentBuildServerLabel );
                    }
                    else
                    {
                        chkLstServers.Items.Add( chkBxItem );
                    }
                }
            }
        }

        /// <summary>
        /// For example, "build1" plus the badge compared with "BUILD1" matches once the badge is
        /// removed; two nulls also match through String.Equals.
        /// </summary>
        private bool MatchingServers( string a, string b )
        {
            if ( String.Equals( a, b, StringComparison.CurrentCultureIgnoreCase ) )
            {
                return true;
            }
            if ( a != null && b != null )
            {
                if ( a.Contains( currentBuildServerLabel ) || b.Contains( currentBuildServerLabel ) )
                {
                    return String.Equals( a.Replace( currentBuildServerLabel, String.Empty ), b.Replace( currentBuildServerLabel, String.Empty ), StringComparison.CurrentCultureIgnoreCase );
                }
            }
            return false;
        }

        private void LoadRoleDetails()
        {
            RoleForServers role = EditFromSession;

            if ( role != null )
            {
                cmbRoles.Items.Add( role.RoleName );
                cmbRoles.SelectedValue = role.RoleName;

                rbAllServers.Checked = role.ForAllServers;
                rbTheseServers.Checked = !rbAllServers.Checked;

                // Role servers with no matching checkbox are collected so they can appear in the
                // free-text box.
                List<string> servers = new List<string>();
                foreach ( string server in role.Servers )
                {
                    bool found = false;
                    foreach ( ListItem listItem in chkLstServers.Items )
                    {
                        if ( MatchingServers( listItem.Text, server ) )
                        {
                            found = true;
                            listItem.Selected = true;
                            break;
                        }
                    }
                    if ( !found )
                    {
                        servers.Add( server );
                    }
                }

                foreach ( string server in servers )
                {
                    // Each server is written on its own CRLF-ended line, which the split in
                    // ButtonSave_Click reads back.
                    txtServerList.Text += server + "\r\n";
                }
            }
            else
            {
                LabelTitle.Text = "Add New Role For User";
                // The placeholder sits at index 0 and is set as the validator's InitialValue, so
                // saving requires a real role choice.
                cmbRoles.Items.Insert( 0, chooseARole );
                validateRoleName.InitialValue = chooseARole;
                // A count of 1 means only the placeholder is left, because the user already holds
                // every role.
                if ( cmbRoles.Items.Count == 1 )
                {
                    cmbRoles.Enabled = false;
                    lblNoRoles.Visible = true;
                }
            }
        }

        protected void ButtonSave_Click( object sender, EventArgs e )
        {
            if ( EditFromSession == null )
            {
                // A new role is created and appended to the session list once; after that
                // EditFromSession returns the same object.
                EditFromSession = new RoleForServers( cmbRoles.Text );
                UserRoles.Add( EditFromSession );
            }

            RoleForServers role = EditFromSession;
            role.RoleName = cmbRoles.Text;
            role.ForAllServers = rbAllServers.Checked;
            // Servers are rebuilt from scratch: checked boxes with the badge removed, then lines
            // from the text box.
            role.Servers.Clear();

            foreach ( ListItem listItem in chkLstServers.Items )
            {
                if ( listItem.Selected )
                {
                    role.Servers.Add( listItem.Text.Replace( currentBuildServerLabel, String.Empty ) );
                }
            }

            string manual = txtServerList.Text;
            char[] splitChars = { '\r', '\n' };
            // Splitting on CR and LF with empty entries removed turns "a\r\nb\r\n" into "a" and
            // "b"; lines are added as typed, without trimming.
            foreach ( string serverName in manual.Split( splitChars, StringSplitOptions.RemoveEmptyEntries ) )
            {
                    role.Servers.Add( serverName );
            }


            // IsRedirect makes UserEdit restore its saved state, and Modified=true makes it show
            // its warning label.
            Response.Redirect( "UserEdit.aspx?IsRedirect=true&Modified=true" );
        }

        protected void ButtonCancel_Click( object sender, EventArgs e )
        {
            // Only the edit slot is cleared, so the role list and the object being edited stay as
            // they were.
            EditFromSession = null;
            Response.Redirect( "UserEdit.aspx?IsRedirect=true" );
        }
    }
}
