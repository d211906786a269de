/*
 * Defines a label, a radio button and a placeholder that hide themselves during load unless the
 * current page authorizes a permission list set on them. The three classes share the same code.
 * The Permissions list is kept in view state, and OnLoad asks the hosting CommonPage whether the
 * user is authorized. On any other page the control is hidden.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace SolviRia.FinalBuilderServer.Web.SecureControls
{
    /// <summary>
    /// A SecureLabel is a Label that only displays its content if the authenticated 
    /// user has the specified permission or permissions.
    /// </summary>
    public class SecureLabel : Label
    {
        #region Properties

        /// <summary>
        /// The converter lets the list be written as a markup attribute. An unset list reads as an
        /// empty array, and whether an empty list passes is decided by IsAuthorized.
        /// </summary>
        [TypeConverter(typeof(Classes.PermissionArrayConverter))]
        public Management.Roles.Permission[] Permissions
        {
            get
            {
                // Kept in ViewState, so a value set in code survives postbacks.
                object o = ViewState["Permissions"];
                if (o == null)
                    return new Management.Roles.Permission[] { };
                else
                    return o as Management.Roles.Permission[];
            }
            set
            {
                ViewState["Permissions"] = value;
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer the check is skipped so the control still renders.
            if (DesignMode)
                return;

            // Controls already hidden stay hidden, so this check can only hide a control, never
            // reveal one.
            if (!Visible)
                return;

            Classes.CommonPage currentPage = this.Page as Classes.CommonPage;
            if (currentPage != null)
            {
                Visible = currentPage.IsAuthorized(Permissions);
            }
            else
                Visible = false;
        }
    }

    public class SecureRadioButton : RadioButton
    {
        #region Properties

        [TypeConverter(typeof(Classes.PermissionArrayConverter))]
        public Management.Roles.Permission[] Permissions
        {
            get
            {
                object o = ViewState["Permissions"];
                if (o == null)
                    return new Management.Roles.Permission[] { };
                else
                    return o as Management.Roles.Permission[];
            }
            set
            {
                ViewState["Permissions"] = value;
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode)
                return;

            if (!Visible)
                return;

            Classes.CommonPage currentPage = this.Page as Classes.CommonPage;
            if (currentPage != null)
            {
                // Same rule as SecureLabel: the hosting page's IsAuthorized decides visibility.
                Visible = currentPage.IsAuthorized(Permissions);
            }
            else
                Visible = false;
        }
    }

    public class SecureSection : PlaceHolder
    {
        #region Properties

        [TypeConverter(typeof(Classes.PermissionArrayConverter))]
        public Management.Roles.Permission[] Permissions
        {
            get
            {
                object o = ViewState["Permissions"];
                if (o == null)
                    return new Management.Roles.Permission[] { };
                else
                    return o as Management.Roles.Permission[];
            }
            set
            {
                ViewState["Permissions"] = value;
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode)
                return;

            if (!Visible)
                return;

            Classes.CommonPage currentPage = this.Page as Classes.CommonPage;
            if (currentPage != null)
            {
                // Hiding the placeholder also keeps all of its child controls from rendering.
                Visible = currentPage.IsAuthorized(Permissions);
            }
            else
                Visible = false;
        }
    }
}
