/*
 * Edits a VssTrigger in a web user control. InitialiseControls prefills the ss executable path
 * from VssTrigger.AutodetectSSExePath. LoadValues fills the project, working folder, get options,
 * credentials, paths and culture controls from the trigger, and SaveValues copies them back in the
 * same groups. Both methods need the TriggerDef to be a VssTrigger, since the as-cast gives null
 * otherwise and the first property access throws.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [NotesPath("~/TriggerControls/Notes/ucVSSNotes.ascx"), System.Web.UI.ViewStateModeById]
    public partial class ucVssTrigger : System.Web.UI.UserControl, 
        ITriggerUserControl, 
        IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            txtSSExe.Text = VssTrigger.AutodetectSSExePath();
        }

        #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            VssTrigger vss = data as VssTrigger;

            txtProject.Text = vss.Project;
            rbWorkFolder.Checked = vss.SelectByWorkingFolder;
            txtWorkFolder.Text = vss.WorkingFolder;

            chkGetLatest.Checked = vss.GetLatestOnTrigger;
            CheckBoxOverwriteWritableOnGet.Checked = vss.ReplaceWriteOnlyFilesOnGet;
            chkRecurse.Checked = vss.Recursive;

            txtUsername.Text = vss.Username;
            // The box is ticked only when no username is stored. SaveValues calls
            // SetSourceSafePassword only while it is ticked, so an unticked box leaves the saved
            // password as it was.
            chkSetPassword.Checked = String.IsNullOrEmpty(vss.Username);

            txtSSExe.Text = vss.SSExePath;
            txtSSDir.Text = vss.OverrideSSDir;

            // An empty culture keeps the list's current selection. A culture with no matching item
            // makes IndexOf return -1, which clears the selection.
            if (!String.IsNullOrEmpty(vss.Culture))
                DropDownListLocales.SelectedIndex = DropDownListLocales.Items.IndexOf(
                    DropDownListLocales.Items.FindByValue(vss.Culture));
        }

        public void SaveValues(TriggerDef data)
        {
            VssTrigger vss = data as VssTrigger;
            
            vss.Project = txtProject.Text;
            vss.SelectByWorkingFolder = rbWorkFolder.Checked;
            vss.WorkingFolder = txtWorkFolder.Text;

            vss.GetLatestOnTrigger = chkGetLatest.Checked;
            vss.ReplaceWriteOnlyFilesOnGet = CheckBoxOverwriteWritableOnGet.Checked;
            vss.Recursive = chkRecurse.Checked;

            vss.Username = txtUsername.Text;
            if (chkSetPassword.Checked)
                vss.SetSourceSafePassword(txtPassword.Text);

            vss.SSExePath = txtSSExe.Text;
            vss.OverrideSSDir = txtSSDir.Text;

            // Written on every save, unlike the load, which skips an empty culture.
            vss.Culture = DropDownListLocales.SelectedValue;
        }
        #endregion
    }
}
