/*
 * Edits a PerforceTrigger: executable path, server, filespec, client, credentials, sync-on-trigger
 * and ticket authentication. Load and save copy each field directly, except the password. The
 * password is not loaded into the form and is only written when the set-password box is ticked.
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
    public partial class ucPerforceTrigger : UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            // The autodetected path is a default for a new trigger; LoadValues overwrites it.
            txtP4Exe.Text = PerforceTrigger.AutodetectP4Exe();

        }

     

        #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            PerforceTrigger t = data as PerforceTrigger;
            txtP4Exe.Text = t.P4ExePath;
            txtUsername.Text = t.Username;
            // The set-password box starts ticked when the trigger has no username stored.
            chkSetPassword.Checked = String.IsNullOrEmpty(t.Username);
            txtServer.Text = t.Server;
            txtPath.Text = t.Filespec;
            txtClient.Text = t.Client;
            chkGetLatest.Checked = t.SyncOnTrigger;
            CheckBoxUseTickedBasedAuthentication.Checked = t.UseTicketBasedAuthentication;
        }

        public void SaveValues(TriggerDef data)
        {
            PerforceTrigger t = data as PerforceTrigger;
            t.P4ExePath = txtP4Exe.Text;
            t.Username = txtUsername.Text;
            
            // With the box unticked the stored password is left as it is; when ticked, the text
            // box content, even if empty, is passed to SetPassword.
            if (chkSetPassword.Checked)
                t.SetPassword(txtPassword.Text);
            
            t.Server = txtServer.Text;
            t.Filespec = txtPath.Text;
            t.Client = txtClient.Text;
            t.SyncOnTrigger = chkGetLatest.Checked;
            t.UseTicketBasedAuthentication = CheckBoxUseTickedBasedAuthentication.Checked;
        }
        #endregion

    }
}
