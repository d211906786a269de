/*
 * Shows a named group of permissions as rows of allow and disallow radio buttons and reads the
 * user's choices back. The host sets Permissions, which supplies the rows, and
 * SelectedPermissions, which supplies the initial choices. Page_Load binds the repeater only on
 * the first request, and ItemDataBound checks Allow for each row whose permission is in the
 * selected list. Reading SelectedPermissions later rebuilds the array from the checked Allow
 * buttons and the hidden permission fields, not from what was assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Management.Roles;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucPermissionGroup : CommonUserControl
    {
        private string _groupName;
        private Management.Roles.Permission[] _permissions;
        private Management.Roles.Permission[] _selectedPermissions;
        protected System.Web.UI.WebControls.Panel PanelPermissionGroup;
        protected System.Web.UI.WebControls.Repeater RepeaterPermissions;

        /// <summary>
        /// Binding only when not a postback keeps a rebind from overwriting the radio choices
        /// posted by the user.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {             
                BindPermissions();
            }
        }

        /// <summary>
        /// Binds the permissions.
        /// </summary>
        private void BindPermissions()
        {
            RepeaterPermissions.DataSource = _permissions;
            RepeaterPermissions.DataBind();         
        }

        #region Properties

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// The TypeConverter attribute lets the page parser turn a markup attribute value into the
        /// array through PermissionArrayConverter.
        /// </summary>
        [TypeConverter(typeof(PermissionArrayConverter))]
        public Management.Roles.Permission[] Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        public Management.Roles.Permission[] SelectedPermissions
        {
            // The getter has a side effect: it replaces _selectedPermissions with what the radio
            // buttons show, so a value assigned through the setter is lost after the first read.
            // Before the repeater has items it returns an empty array.
            get
            {
                _selectedPermissions = GetSelectedPermissions();
                return _selectedPermissions;
            }
            set
            {
                _selectedPermissions = value;
            }
        }

        #endregion

        protected void RepeaterPermissions_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // With no selection assigned, the radio buttons keep their markup defaults.
            if (_selectedPermissions != null)
            {
                if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
                {
                    //fetch the permission data item and the radio button controls
                    var currentPermission = (Permission)e.Item.DataItem;
                    var radioButtonAllow = e.Item.FindControl("RadioButtonAllow") as RadioButton;
                    var radioButtonDisallow = e.Item.FindControl("RadioButtonDisallow") as RadioButton;

                    // This is a linear scan that compares the enum values directly; Allow and
                    // Disallow are always set as opposites.
                    bool permissionSelected = Array.Exists(_selectedPermissions, delegate(Permission selectedPermission)
                    {
                        return currentPermission == selectedPermission;
                    }
                       );
                    radioButtonAllow.Checked = permissionSelected;
                    radioButtonDisallow.Checked = !permissionSelected;
                }
            }
        }
        
        /// <summary>
        /// A row contributes only when it has a hidden field and a checked Allow button. The
        /// field's text is parsed as a Permission name, ignoring case, and Enum.Parse throws on
        /// text that matches no name. The result keeps row order: rows A, B, C with Allow on A and
        /// C give [A, C].
        /// </summary>
        private Permission[] GetSelectedPermissions()
        {
            var permissions = new List<Permission>();

            foreach (RepeaterItem item in RepeaterPermissions.Items)
            {
             
                if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
                {
                    var radioButtonAllow = item.FindControl("RadioButtonAllow") as RadioButton;
                    var hiddenFieldPermission = item.FindControl("HiddenFieldPermission") as HiddenField;
                    if (hiddenFieldPermission != null)
                    {
                        if (radioButtonAllow != null && radioButtonAllow.Checked)
                        {
                            var permission = (Permission)Enum.Parse(typeof(Permission),
                                hiddenFieldPermission.Value, true);

                            permissions.Add(permission);
                        }
                    }
                }
            }           

            return permissions.ToArray();            
        }
    }
}
