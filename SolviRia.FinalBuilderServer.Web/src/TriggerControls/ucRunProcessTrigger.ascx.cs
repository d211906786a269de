/*
 * Edits a RunProcessTrigger: the process to run, its arguments and working folder, and verbose
 * logging. It also holds three ways of deciding to fire (output match, exit code range, file
 * system change) and how process output is captured. Page_Load wires a server validator requiring
 * at least one of those methods, plus client-side show/hide for each method's details row. When
 * there is any last process output, LoadValues makes it available behind view and hide buttons.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public partial class ucRunProcessTrigger : System.Web.UI.UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The handler is attached on every request during Load, which comes before validation
            // on a postback, so the validator always has it.
            minimumOneMethodValidator.ServerValidate += new ServerValidateEventHandler(ValidateCheckMethods);
            // Each checkbox passes its details row's ClientID to the showHide script, since the
            // rendered element id differs from the server id.
            chkStdOut.Attributes.Add("onClick", string.Format("javascript:showHide(this,\"{0}\");", ProcessDetails.ClientID) );
            chkExitCode.Attributes.Add("onClick", string.Format("javascript:showHide(this,\"{0}\");", ExitCodeDetails.ClientID));
            chkFileSystem.Attributes.Add("onClick", string.Format("javascript:showHide(this,\"{0}\");", trFileSystemDetails.ClientID));

        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            
        }

        #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            RunProcessTrigger trigger = data as RunProcessTrigger;
            txtProcessName.Text = trigger.Executable;
            txtWorkingDir.Text = trigger.WorkingDirectory;
            txtArguments.Text = trigger.Arguments;
            chkStdOut.Checked = trigger.CheckOutput ;
            chkRegExp.Checked = trigger.MatchRegularExpression;
            rbMatchIfNotFound.Checked = trigger.TriggerOnNotFound;
            txtStdOut.Text = trigger.OutputMatchString;
            chkExitCode.Checked = trigger.CheckExitCode;
            txtEditCode.Text = trigger.ExitCodeRange;
            chkFileSystem.Checked = trigger.CheckFileSystem;
            txtFileSpec.Text = trigger.MonitorFilePath;
            chkRecurse.Checked = trigger.RecursiveMonitor;
            chkVerboseLogging.Checked = trigger.VerboseLogging;

            // Drops the inline style on the details row of each enabled method so saved settings
            // show without a click; unchecked rows keep their markup style.
            if(chkExitCode.Checked)
                ExitCodeDetails.Attributes.Remove("style");
            if (chkStdOut.Checked)
                ProcessDetails.Attributes.Remove("style");
            if (chkFileSystem.Checked)
                trFileSystemDetails.Attributes.Remove("style");
            
            string lastProcessOutput = trigger.LastProcessOutput;
            // The output section starts collapsed: the header and button rows show, and the text
            // row stays hidden until btnViewOutput swaps them.
            if(!string.IsNullOrEmpty(lastProcessOutput))
            {
                trLastOutputHeader.Visible = true;
                trLastOutputButton.Visible = true;
                trLastOutput.Visible = false;
                txtLastOutput.Text = lastProcessOutput;
            }

            // Items are matched by the capture mode's integer value as text, so a mode with value
            // 2 selects the item whose value is "2"; the filter panel shows only in Filtered mode.
            RadioButtonListTriggerOutput.SelectedIndex = RadioButtonListTriggerOutput.Items.IndexOf(RadioButtonListTriggerOutput.Items.FindByValue(((int)trigger.CaptureMode).ToString()));
            PanelFilteredOutput.Visible = trigger.CaptureMode == RunProcessTrigger.OutputCaptureMode.Filtered;
            TextBoxFilter.Text = trigger.CaptureFilter;


        }

        public void SaveValues(TriggerDef data)
        {
            RunProcessTrigger trigger = data as RunProcessTrigger;
            trigger.Executable = txtProcessName.Text  ;
            trigger.WorkingDirectory = txtWorkingDir.Text;
            trigger.Arguments =  txtArguments.Text;
            trigger.CheckOutput = chkStdOut.Checked ;
            trigger.MatchRegularExpression = chkRegExp.Checked;
            trigger.TriggerOnNotFound = rbMatchIfNotFound.Checked;
            trigger.OutputMatchString = txtStdOut.Text;
            trigger.CheckExitCode = chkExitCode.Checked;
            trigger.ExitCodeRange = txtEditCode.Text;
            trigger.CheckFileSystem = chkFileSystem.Checked;
            trigger.MonitorFilePath = txtFileSpec.Text;
            trigger.RecursiveMonitor = chkRecurse.Checked;
            trigger.VerboseLogging = chkVerboseLogging.Checked;

            int captureMode;
            // A non-numeric or empty selection leaves CaptureMode unchanged.
            if (int.TryParse(RadioButtonListTriggerOutput.SelectedValue, out captureMode))
            {
                trigger.CaptureMode = (RunProcessTrigger.OutputCaptureMode)captureMode;
            }
            trigger.CaptureFilter = TextBoxFilter.Text;

        }
        #endregion

        private void ValidateCheckMethods(object source, ServerValidateEventArgs args)
        {
            // Valid when at least one of the exit code, file system or output checks is ticked.
            args.IsValid = chkExitCode.Checked || chkFileSystem.Checked || chkStdOut.Checked;
        }

        protected void btnViewOutput_Click(object sender, EventArgs e)
        {
            trLastOutputButton.Visible = false;
            trLastOutput.Visible = true;
        }

        protected void btnHideOutput_Click(object sender, EventArgs e)
        {
            trLastOutputButton.Visible = true;
            trLastOutput.Visible = false;

        }

        protected void RadioButtonListTriggerOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The filter panel is shown only while the third item is selected.
            PanelFilteredOutput.Visible = RadioButtonListTriggerOutput.SelectedIndex == 2;
        }
    }
}
