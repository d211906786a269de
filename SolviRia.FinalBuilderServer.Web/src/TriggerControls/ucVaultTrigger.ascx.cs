/*
 * Edits a VaultTrigger through a web user control. InitialiseControls prefills the client
 * executable path from VaultTrigger.AutodetectVaultExe, LoadValues copies the trigger's settings
 * into text boxes and check boxes, and SaveValues writes them back. Both methods need the
 * TriggerDef to be a VaultTrigger, because for any other type the as-cast yields null and the
 * first property access throws NullReferenceException.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [NotesPath("~/TriggerControls/Notes/ucVaultNotes.ascx"), System.Web.UI.ViewStateModeById]
    public partial class ucVaultTrigger : System.Web.UI.UserControl, 
        ITriggerUserControl, 
        IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            txtExePath.Text = VaultTrigger.AutodetectVaultExe();
        }

        #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            VaultTrigger vault = data as VaultTrigger;

            txtRepositoryName.Text = vault.Repository;
            txtPath.Text = vault.RepositoryPath;
            txtExePath.Text = vault.VaultExePath;

            txtServer.Text = vault.Host;
            txtUsername.Text = vault.Username;
            // The box starts ticked only when no username is stored, so a trigger without
            // credentials opens ready for a password.
            chkSetPassword.Checked = String.IsNullOrEmpty(vault.Username);

            chkGetLatest.Checked = vault.GetLatest;
            chkRecursive.Checked = vault.Recursive;

            chkSSL.Checked = vault.UseSSL;
        }

        public void SaveValues(TriggerDef data)
        {
            VaultTrigger vault = data as VaultTrigger;

            vault.Repository = txtRepositoryName.Text;
            vault.RepositoryPath = txtPath.Text;
            vault.VaultExePath = txtExePath.Text;
            
            vault.Host = txtServer.Text;
            vault.Username = txtUsername.Text;
            // The stored password changes only while the box is ticked; otherwise SetPassword is
            // not called and the trigger keeps the password it held.
            if (chkSetPassword.Checked)
                vault.SetPassword(txtPassword.Text);

            vault.GetLatest = chkGetLatest.Checked;
            vault.Recursive = chkRecursive.Checked;

            vault.UseSSL = chkSSL.Checked;
        }

        #endregion
    }
}
