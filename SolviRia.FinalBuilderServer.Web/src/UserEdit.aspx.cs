/*
 * Adds or edits a user account through a web form, using either standard or Active Directory
 * authentication. The edited username comes from the session value "EditUser", and the "Add" query
 * value decides between add and edit mode. The user's role list is kept in session under that
 * username plus "_Roles", so UserRoleEdit can change it across redirects and this page rebinds it
 * on each load. Saving first checks validators, then creates or updates the account, then sets its
 * active state, its roles and finally its password or domain. A domain search fills a list box
 * and, when adding, pre-fills the contact fields from directory data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Collections;

namespace SolviRia.FinalBuilderServer.Web
{
	public class UserEdit : Web.Classes.PersistentPage
	{
		#region Controls

		protected Label LabelTitle;
		protected DropDownList DropDownListAuthentication;
		protected Label LabelAuthentication;
		protected HtmlTableRow RowDomain;
		protected DropDownList DropDownListDomains;
		protected Label LabelDomain;
		protected Panel PanelStandardUsername;
		protected TextBox TextBoxUsername;
		protected RequiredFieldValidator RequiredFieldValidatorUsername;
		protected Panel PanelDomainUsername;
		protected TextBox TextBoxDomainUser;
		protected Button ButtonSearch;
		protected ListBox ListBoxDomainUsers;
		protected Label LabelDomainError;
		protected TextBox TextBoxName;
		protected RequiredFieldValidator RequiredFieldValidatorName;
		protected Label LabelName;
		protected TextBox TextBoxEmail;
		protected RequiredFieldValidator RequiredFieldValidatorEmail;
		protected RegularExpressionValidator RegularExpressionValidatorEmail;
		protected Label LabelEmailHint;
		protected TextBox TextBoxDescription;
		protected Label LabelDescriptionHint;
		protected TextBox TextBoxPhoneNumber;
		protected CheckBox CheckBoxActive;
		protected Label LabelActiveHint;
		protected HtmlTableRow RowPassword;
		protected CheckBox chkResetPassword;
		protected Panel PanelUpdatePassword;
		protected TextBox txtNewPassword;
		protected RequiredFieldValidator RequiredFieldValidator3;
		protected Label lblPasswordHelp;
		protected TextBox txtRepeatPassword;
		protected RequiredFieldValidator RequiredFieldValidator5;
		protected CompareValidator CompareValidatorPassword;
		protected Label lblPasswordConfirm;
		protected HtmlTableRow RowRoles;
		protected GridView gvRoles;
		protected SecureControls.SecureImageButton simbAddRole;
		protected SecureControls.SecureLinkButton slbAddRole;
		protected CustomValidator validateAdministrator;
		protected Label lblError;
		protected Label lblWarning;
		protected Button ButtonSave;
		protected Button ButtonCancel;

		#endregion

		#region Page Events

		protected void Page_Load( object sender, EventArgs e )
		{
			// Form fields are filled from stored data only on the first request; after a postback
			// the controls keep their posted values.
			if ( !this.IsPostBack )
			{
				ApplySecurity();
				BindDomains();
				// IsAddingUser is true only when the "Add" query value parses as true, so a
				// missing or malformed value means edit mode.
				if ( IsAddingUser )
				{
					BindDefaultRoles();

					this.Title = "FinalBuilder Server - Add User";
					this.LabelTitle.Text = "Add User";

					// A new user always needs an initial password
					this.chkResetPassword.Visible = false;
					this.lblPasswordHelp.Visible = false;
					this.PanelUpdatePassword.Visible = true;

					// When Users.CanCreateActiveUser returns false, the new user is created
					// inactive: the checkbox is unchecked and locked, and LabelActiveHint explains
					// why.
					bool canCreateActiveUser = this.Users.CanCreateActiveUser();
					this.CheckBoxActive.Checked = canCreateActiveUser;
					this.CheckBoxActive.Enabled = canCreateActiveUser;
					this.LabelActiveHint.Visible = !canCreateActiveUser;
				}
				else
				{
					// Edit mode needs a username in session that still exists; otherwise the page
					// leaves for the default page instead of showing an empty form.
					if ( String.IsNullOrEmpty( EditingUsername ) || !this.Users.Exists( EditingUsername ) )
					{
						Response.Redirect( "~/Default.aspx" );
						return;
					}

					User user = Users.GetUser( EditingUsername );
					// The role list goes into session under EditingUsername + "_Roles", which is
					// the same key that UserRoleEdit rebuilds from its "User" query value.
					SessionRoles = user.Roles;
					BindRoles();

					// Selects the dropdown item whose value equals the enum name of the user's
					// method; if no item matches, IndexOf returns -1.
					DropDownListAuthentication.SelectedIndex = DropDownListAuthentication.Items.IndexOf( DropDownListAuthentication.Items.FindByValue( Enum.GetName( typeof( AuthenticationMethod ), user.Method ) ) );
					this.RowDomain.Visible = user.Method == AuthenticationMethod.ActiveDirectory;
					this.RowPassword.Visible = user.Method == AuthenticationMethod.Standard;
					this.TextBoxUsername.Text = user.Username;
					this.TextBoxName.Text = user.FullName;
					this.TextBoxEmail.Text = user.Email;
					this.TextBoxDescription.Text = user.Description;
					this.TextBoxPhoneNumber.Text = user.PhoneNumber;
					this.CheckBoxActive.Checked = user.IsActive;


					// An inactive user can be reactivated only if another active user is allowed,
					// so the checkbox stays disabled otherwise.
					if ( !user.IsActive )
					{
						bool canActivateAnotherUser = this.Users.CanCreateActiveUser();
						CheckBoxActive.Checked = false;
						CheckBoxActive.Enabled = canActivateAnotherUser;
						LabelActiveHint.Visible = !canActivateAnotherUser;					 
					}

					// When the edited account equals Username, the name and authentication fields
					// are locked, so the login identity and method cannot change from this form.
					if ( String.Equals( Username, user.Username ) )
					{
						this.TextBoxUsername.Enabled = false;
						this.DropDownListAuthentication.Enabled = false;
						this.DropDownListDomains.Enabled = false;
						this.TextBoxDomainUser.Enabled = false;
						this.ButtonSearch.Enabled = false;
						this.ListBoxDomainUsers.Enabled = false;
					}

					if ( user.Method == AuthenticationMethod.ActiveDirectory )
					{
						// The cast holds because the method is ActiveDirectory; seeding the list
						// box with only the current name makes SelectedValue return it on save
						// without a new search.
						this.DropDownListDomains.SelectedIndex = this.DropDownListDomains.Items.IndexOf( this.DropDownListDomains.Items.FindByValue( ( ( ActiveDirectoryUser ) user ).Domain ) );
						this.ListBoxDomainUsers.Items.Clear();
						this.ListBoxDomainUsers.Items.Add( new ListItem( user.Username, user.Username ) );
						this.ListBoxDomainUsers.SelectedIndex = 0;
					}
					this.PanelStandardUsername.Visible = user.Method == AuthenticationMethod.Standard;
					this.PanelDomainUsername.Visible = user.Method == AuthenticationMethod.ActiveDirectory;
				}
			}
			// Runs on every request, including postbacks and returns from UserRoleEdit, so the
			// grid always shows the current session list; it does nothing when no list is stored.
			BindRoles();

			// Convert.ToBoolean returns false for a missing value and throws FormatException for
			// text that is not a boolean; UserRoleEdit passes Modified=true after it saves a role.
			lblWarning.Visible = Convert.ToBoolean(Request.QueryString[ "Modified" ]);
		}

		private void ApplySecurity()
		{
			// Only users with AssignRoles permission see the roles section.
			RowRoles.Visible = IsAuthorized( Permission.AssignRoles );
		}

		protected void ButtonSave_Click( object sender, EventArgs e )
		{
			// Page.IsValid includes validateAdministrator, so an edit that would leave no
			// administrator stops here.
			if ( !Page.IsValid )
			{
				return;
			}
			try
			{
				// An empty EditingUsername also routes to AddUser, because UpdateUser would have
				// no original name to update.
				if ( IsAddingUser || String.IsNullOrEmpty( EditingUsername ) )
				{
					try
					{
						AddUser();
					}
					catch ( Exception ex )
					{
						// Failures from adding or updating are shown on the page and the form
						// stays filled, so the user can correct the input.
						lblError.Text = ex.Message;
						return;
					}
				}
				else
				{
					try
					{
						UpdateUser();
						Session.Remove( "EditUser" );
						// Passing false lets the request finish without aborting the thread, so
						// execution continues to the later redirect.
						Response.Redirect( "Users.aspx", false );
					}
					catch ( Exception ex )
					{
						lblError.Text = ex.Message;
						return;
					}
				}
				Response.Redirect( "~/Users.aspx", false );
			}
			catch ( Exception ex )
			{
				// Wraps errors raised outside the inner handlers, such as from the redirects.
				throw new ApplicationException( "Failed to save user: " + ex.Message, ex );
			}
		}

		protected void ButtonCancel_Click( object sender, EventArgs e )
		{
			Session.Remove( "EditUser" );
			SessionRoles = null;
			Response.Redirect( "~/Users.aspx", true );
		}

		protected void slbAddRole_Click( object sender, EventArgs e )
		{
			// Bind the role session roles to the next page...
			string user = EditingUsername;
			// Clearing the "_EditRole" slot makes UserRoleEdit open in add mode rather than
			// editing a previous role.
			Session[ user + "_EditRole" ] = null;
			SaveStateAndRedirect( "UserRoleEdit.aspx?User=" + Server.UrlEncode(user) );
		}

		protected void chkResetPassword_CheckedChanged( object sender, EventArgs e )
		{
			PanelUpdatePassword.Visible = chkResetPassword.Checked;			 
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Standard users take their name from the text box and directory users from the selected
		/// search result; a directory user must exist in the chosen domain before anything is
		/// created.
		/// </summary>
		private void AddUser()
		{
			ClientAuthentication authentication = GetAuthentication();
			AuthenticationMethod authenticationMethod = ( AuthenticationMethod ) Enum.Parse( typeof( AuthenticationMethod ), DropDownListAuthentication.SelectedValue );
			string username = authenticationMethod == AuthenticationMethod.Standard
						? TextBoxUsername.Text
						: ListBoxDomainUsers.SelectedValue;

			if ( authenticationMethod == AuthenticationMethod.ActiveDirectory && !DomainUserExists( DropDownListDomains.SelectedValue, username ) )
			{
				throw new Exception( String.Format( "The user '{0}' does not exist on the domain '{1}'.", HttpUtility.HtmlEncode( username ), HttpUtility.HtmlEncode( DropDownListDomains.SelectedValue ) ) );
			}

			// SetState, SetRoles and the password or domain call all run after CreateUser, because
			// they address the account by username.
			Users.CreateUser( authentication, username, authenticationMethod, TextBoxName.Text, TextBoxEmail.Text, TextBoxPhoneNumber.Text, TextBoxDescription.Text );
			Users.SetState( authentication, username, CheckBoxActive.Checked );
			SetRoles( username );

			switch ( authenticationMethod )
			{
				case AuthenticationMethod.Standard:
					Users.SetPassword( authentication, username, txtNewPassword.Text );
					break;
				case AuthenticationMethod.ActiveDirectory:
					Users.SetDomain( authentication, username, DropDownListDomains.SelectedValue );
					break;
			}
		}

		/// <summary>
		/// EditingUsername is the original name and username is the value now in the form, so a
		/// rename passes both to UpdateUser. Every later call uses the new name.
		/// </summary>
		private void UpdateUser()
		{
			ClientAuthentication authentication = GetAuthentication();
			AuthenticationMethod authenticationMethod = ( AuthenticationMethod ) Enum.Parse( typeof( AuthenticationMethod ), DropDownListAuthentication.SelectedValue );
			string username = authenticationMethod == AuthenticationMethod.Standard
						? TextBoxUsername.Text
						: ListBoxDomainUsers.SelectedValue;

			if ( authenticationMethod == AuthenticationMethod.ActiveDirectory && !DomainUserExists( DropDownListDomains.SelectedValue, username ) )
			{
				throw new Exception( String.Format( "The user '{0}' does not exist on the domain '{1}'.", HttpUtility.HtmlEncode( username ), HttpUtility.HtmlEncode( DropDownListDomains.SelectedValue ) ) );
			}

			Users.UpdateUser( authentication, EditingUsername, username, authenticationMethod, TextBoxName.Text, TextBoxEmail.Text, TextBoxPhoneNumber.Text, TextBoxDescription.Text );

			Users.SetState( authentication, username, CheckBoxActive.Checked );

			SetRoles( username );

			switch ( authenticationMethod )
			{
				case AuthenticationMethod.Standard:
					// For standard users the password changes only when the reset box is checked.
					// DropDownListAuthentication_SelectedIndexChanged checks it when switching an
					// existing user to Standard.
					if ( chkResetPassword.Checked )
					{ 
						Users.SetPassword( authentication, username, txtNewPassword.Text );
					}
					break;
				case AuthenticationMethod.ActiveDirectory:
					Users.SetDomain( authentication, username, DropDownListDomains.SelectedValue );
					break;
			}
		}

		private void BindDefaultRoles()
		{
			// In add mode EditingUsername is normally empty, so the defaults are stored under the
			// key "_Roles", which UserRoleEdit reaches through an empty "User" value.
			SessionRoles = new List<RoleForServers>( Authorization.GetDefaultRoles() );

			BindRoles();
		}

		private void BindRoles()
		{
			IEnumerable<RoleForServers> roles = SessionRoles;

			if ( roles == null )
			{
				return;
			}

			gvRoles.DataSource = roles;
			gvRoles.DataBind();
		}

		/// <summary>
		/// Reads and writes the session slot shared with UserRoleEdit; as the key depends on
		/// EditingUsername, removing "EditUser" from session changes which slot this reads.
		/// </summary>
		private IList<RoleForServers> SessionRoles
		{
			get
			{
				return Session[ EditingUsername + "_Roles" ] as IList<RoleForServers>;
			}
			set
			{
				Session[ EditingUsername + "_Roles" ] = value;
			}
		}

		private void BindDomains()
		{
			DropDownListDomains.DataSource = Authentication.GetAvailableDomains();
			DropDownListDomains.DataBind();
		}

		private void SetRoles( string username )
		{
			Users.SetRoles( GetAuthentication(), username, SessionRoles );
		}

		private bool IsAddingUser
		{
			get
			{
				bool isAdd;
				// For example, "?Add=True" gives true, while "?Add=yes" or no Add value gives
				// false.
				return bool.TryParse( Request.QueryString[ "Add" ], out isAdd ) ? isAdd : false;
			}
		}

		private string EditingUsername
		{
			get
			{
				// A missing entry gives an empty string; an entry that is not a string gives null
				// through the as cast.
				return Page.Session[ "EditUser" ] != null ? Page.Session[ "EditUser" ] as string : String.Empty;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Adding requires CreateUsers and editing requires ModifyUsers, based on the same "Add"
		/// query value.
		/// </summary>
		protected override Permission[] RequiredPermissions
		{
			get 
			{
				if ( IsAddingUser )
					return new Permission[] { Permission.CreateUsers };
				return new Permission[] { Permission.ModifyUsers };
			}
		}

		#endregion

		protected void DropDownListAuthentication_SelectedIndexChanged( object sender, EventArgs e )
		{
			AuthenticationMethod selectedMethod = ( AuthenticationMethod ) Enum.Parse( typeof( AuthenticationMethod ), DropDownListAuthentication.SelectedValue );

			this.RowPassword.Visible = selectedMethod == AuthenticationMethod.Standard;
			this.RowDomain.Visible = selectedMethod == AuthenticationMethod.ActiveDirectory;

			this.PanelStandardUsername.Visible = selectedMethod == AuthenticationMethod.Standard;
			this.PanelDomainUsername.Visible = selectedMethod == AuthenticationMethod.ActiveDirectory;

			// When an existing user is switched to Standard, password entry is forced: the reset
			// box is checked and hidden, so UpdateUser always sets a password.
			if ( !IsAddingUser )
			{
				if ( selectedMethod == AuthenticationMethod.Standard )
				{
					PanelUpdatePassword.Visible = true;
					chkResetPassword.Checked = true;
					chkResetPassword.Visible = false;
				}
			}
		}

		protected void gvRoles_RowEditing( object sender, GridViewEditEventArgs e )
		{
			// Bind the role session roles to the next page...
			string user = EditingUsername;
			// Stores the list's own RoleForServers object, so UserRoleEdit's save changes the
			// entry inside the session list directly. NewUser lets UserRoleEdit open even when no
			// role list exists.
			Session[ user + "_EditRole" ] = SessionRoles[ e.NewEditIndex ];
			SaveStateAndRedirect( "UserRoleEdit.aspx?User=" + Server.UrlEncode( user ) + ( IsAddingUser ? "&NewUser=true" : String.Empty ) );
		}

		protected void gvRoles_RowDataBound( object sender, GridViewRowEventArgs e )
		{
			// The first two grid columns are shown only with AssignRoles permission; this runs
			// once for each bound row.
			this.gvRoles.Columns[ 0 ].Visible = IsAuthorized( Permission.AssignRoles );
			this.gvRoles.Columns[ 1 ].Visible = IsAuthorized( Permission.AssignRoles );

			PopulateServerList( e.Row );
		}

		private void PopulateServerList( GridViewRow forRow )
		{
			// Header and footer rows have no RoleForServers data item and are skipped.
			RoleForServers roleForServers = forRow.DataItem as RoleForServers;
			if ( roleForServers == null )
			{
				return;
			}
			bool allServers = roleForServers.ForAllServers;
			( ( Label ) forRow.FindControl( "lblAllServers" ) ).Visible = allServers;

			Label lblServerNames = forRow.FindControl( "lblServerNames" ) as Label;

			lblServerNames.Visible = !allServers;
			if ( !allServers )
			{
				// Joins server names with commas, so Servers ["a", "b"] displays as "a, b".
				StringBuilder sb = new StringBuilder();
				foreach ( string server in roleForServers.Servers )
				{
					if ( sb.Length > 0 )
					{
						sb.Append( ", " );
					}
					sb.Append( server );
				}
				lblServerNames.Text = sb.ToString();
			}
		}

		protected void gvRoles_RowDeleting( object sender, GridViewDeleteEventArgs e )
		{
			// Removes by grid row index, which matches the list position because the grid is bound
			// directly to the session list.
			SessionRoles.RemoveAt( e.RowIndex );
			BindRoles();
		}

		protected override bool IsRestoreStateLoad
		{
			get
			{
				// Only the presence of IsRedirect counts; UserRoleEdit adds it when returning
				// here.
				return Request.QueryString[ "IsRedirect" ] != null;
			}
		}

		/// <summary>
		/// Fails only when the signed-in user can assign roles, SafeToRemoveAdminRights is false
		/// for the edited user, a role list exists, and either the Active box is cleared or no role
		/// is "Administrator" for all servers.
		/// </summary>
		protected void validateAdministrator_ServerValidate( object source, ServerValidateEventArgs args )
		{
			ClientAuthentication authentication = GetAuthentication();
			args.IsValid = true;
			// do nothing if the administrator rights for this page are not in play
			if ( !Authorization.HasPermission( authentication, Permission.AssignRoles ) )
			{
				return;
			}
			// do nothing if there are more admins
			if ( Users.SafeToRemoveAdminRights( authentication, EditingUsername ) )
			{
				return;
			}
			// there are no admins any more (other than the currently editing one) so ensure the user is going to have some
			// do nothing if we don't know if there are roles yet... this means its the first round that the page has been called
			if ( SessionRoles == null )
			{
				return;
			}
			// if the user is still active then ensure there is at least one admin user in the list
			if ( CheckBoxActive.Checked )
			{
				foreach ( RoleForServers role in SessionRoles )
				{
					if ( role.ForAllServers && role.RoleName == "Administrator" )
					{
						return;
					}
				}
			}
			// if we got here, there are no admins left, but we still need one (this one)
			args.IsValid = false;
		}

		private void SetDomainUserError( string message )
		{
			LabelDomainError.ForeColor = System.Drawing.Color.Red;
			// The message is HTML-encoded because the label writes its text into the page as-is.
			LabelDomainError.Text = String.Format( HttpUtility.HtmlEncode( message ) );
			LabelDomainError.Visible = true;
		}

		private bool DomainUserExists( string domain, string user )
		{
			return Authentication.UserExists( domain, user );
		}

		protected void ButtonSearch_Click( object sender, EventArgs e )
		{
			// Results are sorted and the first one is selected; the selection handler is then
			// called directly, because setting SelectedIndex in code raises no event.
			ListBoxDomainUsers.Items.Clear();
			string domain = DropDownListDomains.SelectedValue;
			string search = TextBoxDomainUser.Text;
			string[] usernames = Authentication.GetUsers( domain, search );
			if ( usernames != null )
			{
				Array.Sort( usernames );
				foreach ( string username in usernames )
				{
					ListBoxDomainUsers.Items.Add( new ListItem( username, username ) );
				}
			}
			if ( ListBoxDomainUsers.Items.Count > 0 )
			{
				ListBoxDomainUsers.SelectedIndex = 0;
				ListBoxDomainUsers_SelectedIndexChanged( this, EventArgs.Empty );
			}
		}

		protected void ListBoxDomainUsers_SelectedIndexChanged( object sender, EventArgs e )
		{
			LabelDomainError.Visible = false;
			// Directory data pre-fills the fields only when adding; missing keys leave the
			// matching field blank. A disabled account shows a warning but does not block saving.
			if ( !String.IsNullOrEmpty( ListBoxDomainUsers.SelectedValue ) )
			{
				AuthenticationMethod authMethod = ( AuthenticationMethod ) Enum.Parse( typeof( AuthenticationMethod ), DropDownListAuthentication.SelectedValue );

				if ( authMethod == AuthenticationMethod.ActiveDirectory )
				{
					string domain = DropDownListDomains.SelectedValue;
					if ( !String.IsNullOrEmpty( domain ) && DomainUserExists( domain, ListBoxDomainUsers.SelectedValue ) )
					{
						if ( IsAddingUser )
						{
							Hashtable value = Authentication.GetUserInformation( DropDownListDomains.SelectedValue, ListBoxDomainUsers.SelectedValue );
							if ( value != null && value.Count > 0 )
							{
								TextBoxName.Text = value.Contains( "Name" ) ? value[ "Name" ] as string : String.Empty;
								TextBoxEmail.Text = value.Contains( "Email" ) ? value[ "Email" ] as string : String.Empty;
								TextBoxPhoneNumber.Text = value.Contains( "Phone" ) ? value[ "Phone" ] as string : String.Empty;
								TextBoxDescription.Text = value.Contains( "Description" ) ? value[ "Description" ] as string : String.Empty;
								if ( value.Contains( "AccountDisabled" ) )
								{
									if ( (bool) value[ "AccountDisabled" ] == true )
									{
										SetDomainUserError( "The specified account is currently disabled in active directory and you will not be able to login until the account is enabled." );
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
