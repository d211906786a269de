/*
 * Edits a StarTeam trigger definition in a web form. InitialiseControls fills in the command-line
 * tool path for a new trigger. LoadValues copies a StarTeamTrigger's settings into the controls,
 * and SaveValues copies them back. The three working-directory radio buttons decide whether the
 * working-directory text box can be used. That state is set on the server when loading, and in the
 * browser through onclick handlers that Page_Load attaches on every request. LoadValues and
 * SaveValues both expect the passed TriggerDef to be a StarTeamTrigger; any other type leaves the
 * as-cast null and fails on the first property access.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public class ucStarTeamTrigger : UserControl, ITriggerUserControl, ServerAPI.UpdatableObject.IUpdatableUserEditControl<TriggerDef>
    {
        protected TextBox txtServerName;
        protected TextBox txtServerPort;
        protected RegularExpressionValidator validatePort;
        protected TextBox txtProjectPath;
        protected TextBox txtFileSpec;
        protected CheckBox chkRecurse;
        protected CheckBox chkGet;
        protected TextBox txtUsername;
        protected HtmlInputCheckBox CheckBoxChangePassword;
        protected TextBox txtPassword;
        protected RadioButton radioNoOverride;
        protected RadioButton radioOverrideView;
        protected RadioButton radioOverrideFolder;
        protected TextBox txtWorkingDir;
        protected CheckBox chkOnlyNotCurrent;
        protected TextBox txtSTCMDPath;
        protected RequiredFieldValidator installValidator;
        protected DropDownList DropDownListLocales;

        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterClientScripts();
        }

        /// <summary>
        /// Adds client-side script to update the correct working directory control.
        /// </summary>
        private void RegisterClientScripts()
        {
            // The format takes the text box's client id and the literal to write to its disabled
            // property. C# bool ToString gives "True", so ToLower turns it into the JavaScript
            // literal true or false.
            string script = "document.getElementById('{0}').disabled = {1}";
            string enabled = true.ToString().ToLower();
            string disabled = false.ToString().ToLower();
            
            // enabled holds "true" and is written to disabled. So choosing no override disables
            // the working-directory box, and either override choice enables it, which matches the
            // state LoadValues sets.
            radioNoOverride.Attributes["onclick"] = String.Format(script, txtWorkingDir.ClientID, enabled);
            radioOverrideFolder.Attributes["onclick"] = String.Format(script, txtWorkingDir.ClientID, disabled);
            radioOverrideView.Attributes["onclick"] = String.Format(script, txtWorkingDir.ClientID, disabled);
        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            // Only the tool path gets a default here; every other control keeps its markup value
            // until LoadValues runs.
            txtSTCMDPath.Text = StarTeamTrigger.AutodetectSTCMD();
        }

        public void LoadValues(TriggerDef data)
        {
            StarTeamTrigger trigger = data as StarTeamTrigger;

            txtServerName.Text = trigger.Server;
            txtServerPort.Text = trigger.Port.ToString();
            txtProjectPath.Text = trigger.ProjectPath;
            txtFileSpec.Text = trigger.FileSpec;
            chkRecurse.Checked = trigger.Recurse;
            txtUsername.Text = trigger.Username;
            txtWorkingDir.Text = trigger.WorkingDir;
            chkOnlyNotCurrent.Checked = trigger.OnlyNotCurrent;
            txtSTCMDPath.Text = trigger.STCMDPath;

            radioNoOverride.Checked = trigger.OverrideWorkingDir == StarTeamTrigger.OverrideMode.None;
            radioOverrideFolder.Checked = trigger.OverrideWorkingDir == StarTeamTrigger.OverrideMode.FolderWorkingDir;
            radioOverrideView.Checked = trigger.OverrideWorkingDir == StarTeamTrigger.OverrideMode.ViewWorkingDir;
            // The text box can only be used when an override mode is chosen. This mirrors the
            // onclick scripts, so the starting state agrees with the client-side toggling.
            txtWorkingDir.Enabled = !radioNoOverride.Checked;
            chkGet.Checked = trigger.GetLatestOnTrigger;
            
            // With no stored culture the drop-down keeps its current selection; otherwise the item
            // whose value equals the culture is selected by its index.
            if (!String.IsNullOrEmpty(trigger.Culture))
            {
                DropDownListLocales.SelectedIndex = DropDownListLocales.Items.IndexOf(DropDownListLocales.Items.FindByValue(trigger.Culture));
            }
        }

        public void SaveValues(TriggerDef data)
        {
            StarTeamTrigger trigger = data as StarTeamTrigger;

            trigger.Server = txtServerName.Text;
            // int.TryParse sets port to 0 when it fails, so the default is assigned again. For
            // example, "abc" or an empty box saves port 1024 rather than 0.
            int port = 1024;
            if (!int.TryParse(txtServerPort.Text, out port))
            {
                port = 1024;
            }
            trigger.Port = port;
            trigger.ProjectPath = txtProjectPath.Text;
            trigger.FileSpec = txtFileSpec.Text;
            trigger.Recurse = chkRecurse.Checked;
            trigger.Username = txtUsername.Text;
            
            // The password is replaced only when the change-password box is ticked, so saving with
            // an empty password field keeps the stored password.
            if (CheckBoxChangePassword.Checked)
            {
                trigger.SetPassword(txtPassword.Text);
            }
            
            trigger.WorkingDir = txtWorkingDir.Text;
            trigger.STCMDPath = txtSTCMDPath.Text;
            trigger.OnlyNotCurrent = chkOnlyNotCurrent.Checked;
            trigger.GetLatestOnTrigger = chkGet.Checked;

            // If no radio button is checked, OverrideWorkingDir keeps whatever value the trigger
            // already had.
            if (radioNoOverride.Checked)
            {
                trigger.OverrideWorkingDir = StarTeamTrigger.OverrideMode.None;
            }
            else if (radioOverrideFolder.Checked)
            {
                trigger.OverrideWorkingDir = StarTeamTrigger.OverrideMode.FolderWorkingDir;
            }
            else if (radioOverrideView.Checked)
            {
                trigger.OverrideWorkingDir = StarTeamTrigger.OverrideMode.ViewWorkingDir;
            }

            trigger.Culture = DropDownListLocales.SelectedValue;
        }

        #endregion
    }
}
