/*
 * Web form editor for a Surround trigger: InitialiseControls prefills the install path by
 * autodetection, LoadValues copies a SurroundTrigger into the controls, and SaveValues writes them
 * back. Page_Load adds server-side checks that need either a repository or a working directory,
 * registers a client script, and wires the change-password checkbox to show or hide the password
 * box in the browser. LoadValues sets the password box's visibility on the server, and the script
 * then toggles it on the client from the same checkbox state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public partial class ucSurroundTrigger : System.Web.UI.UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            validateRepository.ServerValidate += delegate(Object s, ServerValidateEventArgs args)
            {
                // The repository may be blank only when working-directory mode is selected.
                args.IsValid = rbWorkingDir.Checked || !String.IsNullOrEmpty(txtRepository.Text);
            };

            validateWorkingDirectory.ServerValidate += delegate(Object s, ServerValidateEventArgs args)
            {
                // The working directory may be blank only in repository-path mode with get-latest
                // off. For example, repository-path mode with get-latest ticked and an empty
                // directory fails.
                args.IsValid = (rbRepoPath.Checked && !chkGet.Checked) || !String.IsNullOrEmpty(txtWorkingDir.Text);
            };

            // The block is keyed by this type and name, so the script is emitted once per page
            // even if this control appears more than once.
            Page.ClientScript.RegisterClientScriptBlock(typeof(ucSurroundTrigger),
                "ToggleElement",
                @"
                <script type='text/javascript'>
                    function ToggleElement(elementId, checkBoxId)
                    {
                        var element = document.getElementById(elementId);
                        var checkBox = document.getElementById(checkBoxId);
                        
                        if (element != null && checkBox != null)
                        {
                            if (checkBox.checked)
                            { 
                                element.style.display = 'inline';
                            }
                            else
                            {   
                                element.style.display = 'none';   
                            }
                        }     
                    }
                </script>");

            // ClientID is used because the rendered element ids differ from the server ids. Each
            // click shows the password box when the checkbox is checked and hides it otherwise.
            CheckBoxChangePassword.Attributes.Add("onclick", string.Format("ToggleElement('{0}', '{1}');", txtPassword.ClientID, CheckBoxChangePassword.ClientID));
        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            // LoadValues replaces this with the stored SurroundDirectory, so the autodetected path
            // remains only if no trigger is loaded afterwards.
            txtSurroundInstall.Text = SurroundTrigger.AutodetectSurroundInstall();
        }

        public void LoadValues(TriggerDef data)
        {
            // data must be a SurroundTrigger. Any other type leaves trigger null, and the next
            // line throws.
            SurroundTrigger trigger = data as SurroundTrigger;
            txtWorkingDir.Text = trigger.WorkingFolder;
            txtSurroundInstall.Text = trigger.SurroundDirectory;
            chkGet.Checked = trigger.GetLatestAutomatically;
            chkRecurse.Checked = trigger.Recursive;
            txtServer.Text = trigger.SurroundServer;
            txtPort.Text = trigger.SurroundPort.ToString();
            txtUsername.Text = trigger.Username;

            // With no stored username, the checkbox starts ticked and the password box visible so
            // a password can be entered. Otherwise both start off. The display style is set here
            // to match what ToggleElement would show for that checkbox state.
            if (string.IsNullOrEmpty(trigger.Username))
            {
                CheckBoxChangePassword.Checked = true;
                txtPassword.Style["display"] = "inline";
            }
            else
            {
                CheckBoxChangePassword.Checked = false;
                txtPassword.Style["display"] = "none";
            }
            rbWorkingDir.Checked = trigger.SelectByWorkingFolder;
            txtRepository.Text = trigger.Repository;
            txtBranch.Text = trigger.Branch;
        }

        public void SaveValues(TriggerDef data)
        {
            SurroundTrigger trigger = data as SurroundTrigger;
            trigger.WorkingFolder = txtWorkingDir.Text;
            trigger.SurroundDirectory = txtSurroundInstall.Text;
            trigger.GetLatestAutomatically = chkGet.Checked;
            trigger.Recursive = chkRecurse.Checked;
            trigger.SurroundServer = txtServer.Text;
            int port;
            // Any text that does not parse as an int, such as an empty string or "49a", falls back
            // to port 4900.
            if (int.TryParse(txtPort.Text, out port))
                trigger.SurroundPort = port;
            else
                trigger.SurroundPort = 4900;
            trigger.Username = txtUsername.Text;
            // The password is passed on only while the box is ticked, so text typed into a hidden,
            // unticked field is ignored.
            if (CheckBoxChangePassword.Checked)
                trigger.SetSurroundPassword(txtPassword.Text);
            trigger.SelectByWorkingFolder = rbWorkingDir.Checked;
            trigger.Repository = txtRepository.Text;
            trigger.Branch = txtBranch.Text;
        }

        #endregion
    }
}
