/*
 * Edits one trigger type by copying repository, executable path, the update-on-trigger flag, the
 * local repository and the password option between the form and a trigger of that type. A
 * TriggerDef of any other type is ignored by both LoadValues and SaveValues. InitialiseControls
 * does nothing, so a new trigger starts from the markup's defaults, and the password box is never
 * filled from the trigger.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
	public class ucBazaarTrigger : UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
	{
		protected Panel PanelSpecifyRepository;
		protected TextBox txtRepositoryLocation;
		protected RequiredFieldValidator validateRepository;
		protected Panel Panel1;
		protected CheckBox chkPassword;
		protected TextBox txtPassword;
		protected Panel PanelSpecifyExecutable;
		protected TextBox txtExecutablePath;
		protected RequiredFieldValidator validateExecutable;
		protected Panel PanelUpdateOnTrigger;
		protected CheckBox chkUpdateOnTrigger;
		protected Panel PanelUpdateOptions;
		protected TextBox txtLocalRepository;

		protected void Page_Load(object sender, EventArgs e)
		{

		}

		#region ITriggerUserControl Impl

		public void InitialiseControls()
		{
		}

        public void LoadValues(TriggerDef data)
        {
            BazaarTrigger trigger = data as BazaarTrigger;
            if (trigger != null)
            {
                txtRepositoryLocation.Text = trigger.Repository;
                txtExecutablePath.Text = trigger.ExecutablePath;
                chkUpdateOnTrigger.Checked = trigger.IsUpdateOnTrigger;
                txtLocalRepository.Text = trigger.LocalRepository;
                chkPassword.Checked = trigger.IsUsePassword;
            }
        }

        public void SaveValues(TriggerDef data)
        {
            BazaarTrigger trigger = data as BazaarTrigger;
            if (trigger != null)
            {
                trigger.Repository = txtRepositoryLocation.Text;
                trigger.ExecutablePath = txtExecutablePath.Text;
                trigger.IsUpdateOnTrigger = chkUpdateOnTrigger.Checked;
                trigger.LocalRepository = txtLocalRepository.Text;
                trigger.IsUsePassword = chkPassword.Checked;
                // A typed password always replaces the stored one, and a blank box keeps it. If
                // the password option is ticked with no password stored, save throws
                // TriggerException, after the other fields have already been copied onto the
                // trigger.
                if (!String.IsNullOrEmpty(txtPassword.Text))
                    trigger.SetPassword(txtPassword.Text);
                else if (chkPassword.Checked && String.IsNullOrEmpty(trigger.Password))
                    throw new TriggerException("You need to provide a password value when using the 'Password' option.");
            }
        }

		#endregion

    }
}
