/*
 * Creates a new role or edits an existing one, depending on whether the query string carries a
 * Role value. On the first request in edit mode, the role's name, description, default flag and
 * permissions fill the form. Nine permission group controls each receive the same permission
 * array. On save, their selections are merged into one array. Save first creates or updates the
 * role record, then writes its permissions under the name in the text box, and returns to the role
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.UserControls;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web
{
  public class RoleEdit : CommonPage
  {
    protected Label LabelName;
    protected TextBox TextBoxName;
    protected RequiredFieldValidator RequiredFieldValidatorName;
    protected Label LabelNameHint;
    protected Label LabelDescription;
    protected TextBox TextBoxDescription;
    protected Label LabelDefault;
    protected CheckBox CheckBoxDefault;
    protected Label LabelDefaultHint;
    protected Label LabelPermissions;
    protected ucPermissionGroup UcPermissionGroupControlProjects;
    protected ucPermissionGroup UcPermissionGroupProjects;
    protected ucPermissionGroup UcPermissionGroupVariables;
    protected ucPermissionGroup UcPermissionGroupNotifications;
    protected ucPermissionGroup UcPermissionGroupTriggers;
    protected ucPermissionGroup UcPermissionGroupUsers;
    protected ucPermissionGroup UcPermissionGroupRoles;
    protected ucPermissionGroup UcPermissionGroupLicenses;
    protected ucPermissionGroup UcPermissionGroupConfigure;
    protected Label LabelError;
    protected Button ButtonSave;
    protected Button ButtonCancel;

    protected void Page_Load(object sender, EventArgs e)
    {
      // Fields are filled only on the first request, so values the user typed are not overwritten
      // on postback.
      if (!IsPostBack)
      {
        if (IsEditing)
          BindRole();

        TextBoxName.Focus();
      }

      // Set on every request so pressing Enter in the form triggers Save.
      Form.DefaultButton = ButtonSave.UniqueID;
    }

    protected override SolviRia.FinalBuilderServer.Management.Roles.Permission[] RequiredPermissions
    {
      get
      {
        // Editing needs ModifyRoles and creating needs CreateRoles; the choice follows IsEditing,
        // so "?Role=Admin" requires ModifyRoles.
        if (IsEditing)
          return new Permission[] { Permission.ModifyRoles };
        else
          return new Permission[] { Permission.CreateRoles };
      }
    }

    private void BindRole()
    {
      // RoleName is the role's current name from the query string, not the possibly renamed value
      // in the text box.
      Role role = Authorization.GetRole(RoleName);
      TextBoxName.Text = role.Name;
      TextBoxDescription.Text = role.Description;
      CheckBoxDefault.Checked = role.Default;
      // The full permission list goes to every group control.
      Permission[] permissions = role.Permissions.ToArray();
      UcPermissionGroupConfigure.SelectedPermissions = permissions;
      UcPermissionGroupControlProjects.SelectedPermissions = permissions;
      UcPermissionGroupLicenses.SelectedPermissions = permissions;
      UcPermissionGroupNotifications.SelectedPermissions = permissions;
      UcPermissionGroupProjects.SelectedPermissions = permissions;
      UcPermissionGroupRoles.SelectedPermissions = permissions;
      UcPermissionGroupTriggers.SelectedPermissions = permissions;
      UcPermissionGroupUsers.SelectedPermissions = permissions;
      UcPermissionGroupVariables.SelectedPermissions = permissions;
    }

    private Permission[] GetSelectedPermissions()
    {
      // Selections are concatenated in a fixed group order into one array, with no merging of
      // equal values.
      List<Permission> permissions = new List<Permission>();
      permissions.AddRange(UcPermissionGroupConfigure.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupControlProjects.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupLicenses.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupNotifications.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupProjects.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupRoles.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupTriggers.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupUsers.SelectedPermissions);
      permissions.AddRange(UcPermissionGroupVariables.SelectedPermissions);
      return permissions.ToArray();
    }

    public bool IsEditing
    {
      get
      {
        // A Role parameter that is present but empty counts as creating a new role.
        return !string.IsNullOrEmpty(Request.QueryString["Role"]);
      }
    }

    public string RoleName
    {
      get
      {
        return Request.QueryString["Role"];
      }
    }

    protected void ButtonSave_Click(object sender, EventArgs e)
    {
      try
      {
        SolviRia.FinalBuilderServer.Management.Authentication.ClientAuthentication authenticationToken = GetAuthentication();
        if (IsEditing)
        {
          // The old name from the query string identifies the role, and the text box supplies its
          // new name.
          Authorization.UpdateRole(authenticationToken, RoleName, TextBoxName.Text, TextBoxDescription.Text, CheckBoxDefault.Checked);
        }
        else
        {
          Authorization.AddRole(authenticationToken, TextBoxName.Text, TextBoxDescription.Text, CheckBoxDefault.Checked);
        }

        // Permissions are written under the text box name, so after a rename they target the new
        // name; this call must come after the role is added or updated.
        Authorization.UpdatePermissions(authenticationToken, TextBoxName.Text, GetSelectedPermissions());
        Response.Redirect("~/Roles.aspx");
      }
      catch (System.ServiceModel.FaultException fe)
      {
        // Only WCF faults are caught; the message is shown and the user stays on the form. The
        // redirect above runs only when both calls succeed.
        LabelError.Visible = true;
        LabelError.Text = fe.Message;
      }
    }

    protected void ButtonCancel_Click(object sender, EventArgs e)
    {
      Response.Redirect("~/Roles.aspx");
    }
  }
}
