/*
 * Shows a user name as a link with a floating panel of details. When Username names an existing
 * user, the link becomes a mailto link to the user's e-mail and the panel shows name, e-mail,
 * phone and description. An unknown name is shown as plain link text and the panel is hidden.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public partial class ucUserPopup : CommonUserControl
    {
        #region Private Fields

        private string _username;
        private User _user;

        #endregion

        #region Page Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // Username has to be set before Load, since both this check and the lookup read it
            // here.
            if (CommonPage.Users.Exists(this._username))
            {
                this._user = CommonPage.Users.GetUser(this._username);
                // If Exists is true but GetUser returns null, no text is filled in and the panel
                // is not hidden.
                if (this._user != null)
                {
                    this.HyperLinkUser.Text = this._user.FullName;
                    this.HyperLinkUser.NavigateUrl = string.Format("mailto:{0}", this._user.Email);
                    this.LabelName.Text = this._user.FullName;
                    this.LabelEmail.Text = this._user.Email;
                    SetLabel(this.LabelPhone, this._user.PhoneNumber);
                    SetLabel(this.LabelDescription, this._user.Description);
                }
            }
            else
            {
                this.HyperLinkUser.Text = this._username;
                this.PanelUserInformation.Visible = false;
            }
        }

        private void SetLabel(Label label, string value)
        {
            // Null and empty values both show a light grey placeholder instead of a blank label.
            if (string.IsNullOrEmpty(value))
            {
                label.Text = "Not specified";
                label.ForeColor = System.Drawing.Color.LightGray;
            }
            else
            {
                label.Text = value;
            }
        }

        #endregion Page Event Handlers

        #region Public Properties

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username gets/sets the name of the user the popup
        /// is associated with.
        /// </value>
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        #endregion Public Properties
    }
}
