/*
 * Edits a CVSTrigger by copying its branch, executable path, root, module and working folder
 * settings to and from the form fields one to one. InitialiseControls prefills the executable path
 * by autodetection for a new trigger, and LoadValues replaces it with the stored path.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public partial class ucCVSTrigger : UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            // The autodetected path is only a default; SaveValues stores whatever the box holds.
            txtCVSExe.Text = CVSTrigger.AutodetectCvsExe();
        }

       #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            CVSTrigger trigger = data as CVSTrigger;
            txtBranch.Text = trigger.Branch;
            txtCVSExe.Text = trigger.CvsExePath;
            txtCVSRoot.Text = trigger.CvsRoot;
            txtModule.Text = trigger.Module;
            txtWorkFolder.Text = trigger.WorkingDir;
            // The working-folder radio button carries the UseWorkingDir flag both when loading and
            // when saving.
            rbWorkFolder.Checked = trigger.UseWorkingDir;
        }

        public void SaveValues(TriggerDef data)
        {
            CVSTrigger trigger = data as CVSTrigger;
            trigger.Branch = txtBranch.Text;
            trigger.CvsExePath = txtCVSExe.Text;
            trigger.CvsRoot = txtCVSRoot.Text;
            trigger.Module = txtModule.Text;
            trigger.WorkingDir = txtWorkFolder.Text;
            trigger.UseWorkingDir = rbWorkFolder.Checked;
        }
        #endregion
    }
}
