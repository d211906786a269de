/*
 * A link button that checks its Permissions against the hosting CommonPage on load and hides
 * itself when the check fails or the page is of another type. It skips the check in design mode
 * and when it is already hidden.
 */
using System;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Web.UI.WebControls;
using System.ComponentModel;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.SecureControls
{
  public class SecureLinkButton : LinkButton
  {
    [TypeConverter(typeof(PermissionArrayConverter))]
    public Permission[] Permissions
    {
      get
      {
        // Reads from view state and falls back to an empty array when the property was never
        // assigned.
        object permissionsObject = ViewState["Permissions"];
        if (permissionsObject != null)
          return permissionsObject as Permission[];
        return new Permission[0];
      }
      set
      {
        ViewState["Permissions"] = value;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      
      if (!this.DesignMode)
      {
        if (!this.Visible)
          return;

        CommonPage commonPage = this.Page as CommonPage;
        if (commonPage != null)
          this.Visible = commonPage.IsAuthorized(this.Permissions);
        else
          this.Visible = false;
      }
    }
  }
}
