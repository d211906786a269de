/*
 * Lets the signed-in user edit their own name, email, phone, password, number format and theme. On
 * the first load the theme and culture lists are filled before BindDetails selects the stored
 * values, so those values can be found among the items. On save the user record is updated first,
 * then the password if requested, then each profile value is set or removed. The steps run in
 * sequence, so a later failure leaves the earlier changes in place.
 */
namespace SolviRia.FinalBuilderServer.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using SolviRia.FinalBuilderServer.Web.Classes;
    using Profiles = SolviRia.FinalBuilderServer.Management.Profiles;
    using SolviRia.FinalBuilderServer.Management.Authentication;

    public partial class UserPreferences : CommonPage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps postbacks from overwriting what the user has
            // typed or selected.
            if (!Page.IsPostBack)
            {
                this.TextBoxName.Focus();
                this.DropDownListThemes.DataSource = FileManager.Themes;
                this.DropDownListThemes.DataBind();
                // The cultures must be bound before BindDetails, or the stored format could not be
                // found in the list.
                this.BindAvailableCultures();
                this.BindDetails();
            }
        }

        /// <summary>
        /// Orders cultures by display name, using the current culture's string comparison.
        /// </summary>
        private sealed class CultureComparer : Comparer<System.Globalization.CultureInfo>
        {
            #region Methods

            public override int Compare(System.Globalization.CultureInfo x, System.Globalization.CultureInfo y)
            {
                return string.Compare(x.DisplayName, y.DisplayName);
            }

            #endregion
        }

        private void BindDetails()
        {
            this.TextBoxName.Text = this.CurrentUser.FullName;
            this.TextBoxEmail.Text = this.CurrentUser.Email;
            this.TextBoxPhoneNumber.Text = this.CurrentUser.PhoneNumber;
            // Only users with the Standard authentication method get the option to set a password.
            this.RowSetPassword.Visible = this.CurrentUser.Method == AuthenticationMethod.Standard;
            string cultureName = this.Profile.GetValue(this.GetAuthentication(), this.Username, Profiles.ProfileProperty.Format);
            if (!string.IsNullOrEmpty(cultureName))
            {
                // If the stored culture is not in the list, FindByValue returns null, IndexOf
                // gives -1, and the selection is cleared.
                this.DropDownListFormat.SelectedIndex = this.DropDownListFormat.Items.IndexOf(this.DropDownListFormat.Items.FindByValue(cultureName));
            }
            else
            {
                this.DropDownListFormat.SelectedIndex = this.DropDownListFormat.Items.IndexOf(this.DropDownListFormat.Items.FindByValue("none"));
            }

            string theme = this.Profile.GetValue(this.GetAuthentication(), this.Username, Profiles.ProfileProperty.Theme);
            if (!string.IsNullOrEmpty(theme))
            {
                this.DropDownListThemes.SelectedIndex = this.DropDownListThemes.Items.IndexOf(this.DropDownListThemes.Items.FindByValue(theme));
            }
            else
            {
                // With no stored theme, "Modern" is selected; if it is not in FileManager.Themes,
                // the index is -1 and no item is selected.
                this.DropDownListThemes.SelectedIndex = this.DropDownListThemes.Items.IndexOf(this.DropDownListThemes.Items.FindByValue("Modern"));
            }
        }

        private void BindAvailableCultures()
        {
            System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures);
            Array.Sort(cultures, new CultureComparer());
            this.DropDownListFormat.DataSource = cultures;
            this.DropDownListFormat.DataBind();
            // Inserting "Default" after DataBind puts it first; its value "none" marks that no
            // format is stored.
            this.DropDownListFormat.Items.Insert(0, new ListItem("Default", "none"));
        }

        protected void CheckBoxResetPassword_CheckedChanged(object sender, EventArgs e)
        {
            this.PanelChangePassword.Visible = this.CheckBoxResetPassword.Checked;
        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Response.Redirect("Default.aspx", true);
        }

        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            try
            {
                ClientAuthentication authentication = this.GetAuthentication();
                // The username is passed as both the old and new name, and the method and
                // description are kept unchanged.
                this.Users.UpdateUser(authentication, this.Username, this.Username, this.CurrentUser.Method, this.TextBoxName.Text, this.TextBoxEmail.Text, this.TextBoxPhoneNumber.Text, this.CurrentUser.Description);
                // Checking Visible as well as the checkbox means a password is never set for users
                // outside the Standard method.
                if (this.RowSetPassword.Visible && this.CheckBoxResetPassword.Checked)
                {
                    this.Users.SetPassword(authentication, this.Username, this.TextBoxNewPassword.Text);
                }

                // Choosing "none" removes the stored format, so the next BindDetails selects the
                // Default item again.
                if (!string.Equals(this.DropDownListFormat.SelectedValue, "none", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.Profile.SetValue(authentication, this.Username, Profiles.ProfileProperty.Format, this.DropDownListFormat.SelectedValue);
                }
                else
                {
                    this.Profile.RemoveValue(authentication, this.Username, Profiles.ProfileProperty.Format);
                }

                if (!string.Equals(this.DropDownListThemes.SelectedValue, "Default", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.Profile.SetValue(authentication, this.Username, Profiles.ProfileProperty.Theme, this.DropDownListThemes.SelectedValue);
                }
                else
                {
                    this.Profile.RemoveValue(authentication, this.Username, Profiles.ProfileProperty.Theme);
                }

                // Passing false avoids the ThreadAbortException that ending the response would
                // raise inside this try block.
                this.Response.Redirect("Default.aspx", false);
            }
            catch (Exception x)
            {
                // Any failure is shown on the page, and the user stays here to correct it.
                this.lblError.Text = x.Message;
            }      
        }
    }
}
