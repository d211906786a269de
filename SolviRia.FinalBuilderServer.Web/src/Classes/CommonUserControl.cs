/*
 * Base class for user controls that hide themselves when the current user lacks certain
 * permissions. On load, a visible control asks its CommonPage's Authorization to check the page's
 * authentication against the permissions that a subclass reports.
 */
using System;
using System.Web.UI;
using SolviRia.FinalBuilderServer.Management.Authentication;
using SolviRia.FinalBuilderServer.Management.Authorization;
using SolviRia.FinalBuilderServer.Management.Roles;
using System.Web.UI.WebControls;
using System.ServiceModel;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public class CommonUserControl : UserControl
    {
        // Properties
        public CommonPage CommonPage
        {
            // Throws rather than returning null, so any control that reaches the permission check
            // must sit on a CommonPage.
            get
            {
                CommonPage originalType = this.Page as CommonPage;
                if (originalType == null)
                {
                    throw new ApplicationException("This control requires that the parent page is of type 'CommonPage'");
                }
                return originalType;
            }
        }

        // Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A control that is already hidden skips the check and stays hidden.
            if (this.Visible)
            {
                this.Visible = (RequiredPermissions == null) || (this.CommonPage.Authorization.HasPermissions(this.CommonPage.GetAuthentication(), RequiredPermissions));
            }
        }

        //Virtual Methods
        protected virtual Permission[] RequiredPermissions
        {
            get
            {
                // Null means no restriction; subclasses override this to return the permissions
                // they need.
                return null;
            }
        }
    }
}
