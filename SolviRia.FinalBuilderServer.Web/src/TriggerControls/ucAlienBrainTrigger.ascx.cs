/*
 * Edits one trigger type by copying its settings between text boxes and the trigger object.
 * InitialiseControls fills the executable path with a detected location or the fallback "ab.exe".
 * LoadValues replaces that path only when the trigger stores one, and it and SaveValues ignore a
 * TriggerDef of any other type. The password is never loaded into the form.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public class ucAlienBrainTrigger : UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected TextBox TextBoxPath;
        protected TextBox TextBoxServer;
        protected TextBox TextBoxDatabase;
        protected TextBox TextBoxUsername;
        protected TextBox TextBoxPassword;
        protected TextBox TextBoxBranch;
        protected TextBox TextBoxSubtreePath;
        protected TextBox TextBoxFileSpec;

        protected void Page_Load(object sender, EventArgs e)
        {

		}

		#region ITriggerUserControl Impl

        public void InitialiseControls()
        {
            String abPath;
            // The detection helper's out value is used only when it reports success.
            TextBoxPath.Text = (AlienBrainTrigger.TryGetAlienBrainPath(out abPath) ? abPath : "ab.exe");
        }

        public void LoadValues(TriggerDef data)
        {
            AlienBrainTrigger trigger = data as AlienBrainTrigger;
            if (trigger != null)
            {
                if (!String.IsNullOrEmpty(trigger.ExecutablePath))
                    TextBoxPath.Text = trigger.ExecutablePath;
                    
                TextBoxServer.Text = trigger.Server;
                // The Database box maps to the trigger's Project, and the subtree box maps to its
                // Path.
                TextBoxDatabase.Text = trigger.Project;
                TextBoxUsername.Text = trigger.Username;
                TextBoxBranch.Text = trigger.Branch;
                TextBoxFileSpec.Text = trigger.FileSpec;
                TextBoxSubtreePath.Text = trigger.Path;
            }
		}

		public void SaveValues(TriggerDef data)
		{
            AlienBrainTrigger trigger = data as AlienBrainTrigger;
            if (trigger != null)
            {
                trigger.ExecutablePath = TextBoxPath.Text;
                trigger.Server = TextBoxServer.Text;
                trigger.Project = TextBoxDatabase.Text;
                trigger.Username = TextBoxUsername.Text;
                trigger.Branch = TextBoxBranch.Text;
                trigger.FileSpec = TextBoxFileSpec.Text;
                trigger.Path = TextBoxSubtreePath.Text;

                // A blank password box keeps the stored password; only a typed value replaces it.
                if (!String.IsNullOrEmpty(TextBoxPassword.Text))
                    trigger.SetPassword(TextBoxPassword.Text);
            }
		}

		#endregion
    }
}
