/*
 * Shows all defined roles in a grid guarded by the three role-management permissions. After
 * binding, the edit and delete columns are shown or hidden according to the user's ModifyRoles and
 * CreateRoles rights. Read-only roles get a disabled edit link and a disabled delete image in
 * place of the button. Deleting is refused when only one role remains.
 */
namespace SolviRia.FinalBuilderServer.Web {
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using SolviRia.FinalBuilderServer.Mail.Notifications;
	using SolviRia.FinalBuilderServer.Management.Roles;
	using SolviRia.FinalBuilderServer.Web.Classes;


	public class Roles : CommonPage {
		protected System.Web.UI.WebControls.GridView GridViewRoles;
		protected SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink HyperLinkNewRoleImage;
		protected SolviRia.FinalBuilderServer.Web.SecureControls.SecureHyperLink HyperLinkNewRole;
		protected System.Web.UI.WebControls.Label LabelError;
		protected System.Web.UI.WebControls.Button ButtonReturn;

		protected void Page_Load(object sender, System.EventArgs e) {
			if (!IsPostBack) {
				BindRoles();
			}
		}

		protected override Permission[] RequiredPermissions {
			get {
				return new Permission[] { Permission.AssignRoles, 
											Permission.CreateRoles, 
											Permission.ModifyRoles};
			}
		}

		private void BindRoles() {
			GridViewRoles.DataSource = Authorization.GetRoles();
			GridViewRoles.DataBind();
		}

		protected void GridViewRoles_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e) {
			string name = GridViewRoles.DataKeys[e.RowIndex].Value as string;

			// The role count is read fresh at delete time; with a single role left the removal is
			// skipped and the error label explains why.
			if (Authorization.GetRoles().Length > 1) {
				Authorization.RemoveRole(this.GetAuthentication(), name);
			} else {
				LabelError.Text = String.Format("The '{0}' role cannot be deleted as it is required that at least one role is defined.", name);
				LabelError.Visible = true;
			}
			// Rebinding in both branches keeps the grid in step with the stored roles.
			BindRoles();
		}

		protected void GridViewRoles_DataBound(object sender, EventArgs e) {
			// The columns are chosen by index: column 0 follows ModifyRoles and column 1 follows
			// CreateRoles. Reordering the grid's columns changes which permission hides which.
			GridViewRoles.Columns[0].Visible = IsAuthorized(Permission.ModifyRoles);
			GridViewRoles.Columns[1].Visible = IsAuthorized(Permission.CreateRoles);
		}

		protected void GridViewRoles_RowDataBound(object sender, GridViewRowEventArgs e) {
			if (e.Row != null) {
				// Header and footer rows carry no Role data item, so the as-cast yields null and
				// they are skipped.
				Role role = e.Row.DataItem as Role;
				if (role != null && role.IsReadOnly) {
					HyperLink link = e.Row.FindControl("HyperLinkEditRole") as HyperLink;
					link.Enabled = false;
					link.ImageUrl = "~/images/Edit_disabled.gif";

					ImageButton button = e.Row.FindControl("ImageButtonDelete") as ImageButton;
					button.Visible = false;

					// For read-only roles the live delete button is hidden and a disabled image
					// takes its place.
					e.Row.FindControl("imageDeleteDisabled").Visible = true;
				}
			}
		}

		protected void ButtonReturn_Click(object sender, EventArgs e) {
			// Passing true ends the current response once the redirect is issued.
			Response.Redirect("~/AdministrationDefault.aspx", true);
		}

	}
}
