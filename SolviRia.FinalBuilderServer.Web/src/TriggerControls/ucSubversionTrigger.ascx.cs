/*
 * Web form editor for a Subversion trigger: InitialiseControls fills the access-method dropdown,
 * LoadValues copies a SubversionTrigger's settings into the controls, and SaveValues writes the
 * controls back into the trigger. Page_Load attaches server-side checks that require either a
 * repository path or a working folder, depending on which option is selected. The dropdown index
 * and the trigger's Method are cast directly into each other, so InitialiseControls must add the
 * items before LoadValues sets SelectedIndex.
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
    public partial class ucSubversionTrigger : System.Web.UI.UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            validateSvnPath.ServerValidate += delegate(Object s, ServerValidateEventArgs args)
            {
                // The check passes in working-folder mode. Otherwise the path must be non-empty,
                // so URL mode with a blank path fails.
                args.IsValid = rbByWorkingFolder.Checked || !String.IsNullOrEmpty(txtSvnPath.Text);
            };

            validateWorkFold.ServerValidate += delegate(Object s, ServerValidateEventArgs args)
            {
                // The folder may be blank only in URL mode with get-latest off. URL mode with
                // get-latest ticked still needs a folder.
                args.IsValid = (rbByURL.Checked && !chkGetLatest.Checked) || !String.IsNullOrEmpty(txtWorkFold.Text);
            };
        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {
            // Items are added in Enum.GetNames order, and the SelectedIndex casts in LoadValues
            // and SaveValues rely on that position-to-value mapping.
            foreach (string proto in Enum.GetNames(typeof(SubversionTrigger.SvnMethod)))
            {
                if (string.Equals(proto, "SSH", StringComparison.InvariantCultureIgnoreCase))
                    cmbSvnMethod.Items.Add("svn+ssh://");
                else
                    cmbSvnMethod.Items.Add(proto.ToLower() + "://");
            }
        }

        public void LoadValues(TriggerDef data)
        {
            // data must be a SubversionTrigger. Any other type leaves trigger null, and the next
            // line throws.
            SubversionTrigger trigger = data as SubversionTrigger;
            cmbSvnMethod.SelectedIndex = (int)trigger.Method;
            txtSvnPath.Text = trigger.SvnPath;
            txtWorkFold.Text = trigger.WorkingFolder;
            rbByWorkingFolder.Checked = trigger.UseWorkingFolder;
            chkGetLatest.Checked = trigger.GetLatestAutomatically;
            txtSvnExe.Text = trigger.SvnExecutable;
            txtUsername.Text = trigger.Username;
            // The password box starts ticked only when no username is stored. With a stored
            // username, SaveValues skips SetSubversionPassword unless the user ticks the box.
            chkSetPassword.Checked = string.IsNullOrEmpty(trigger.Username);
        }

        public void SaveValues(TriggerDef data)
        {
            SubversionTrigger trigger = data as SubversionTrigger;
            trigger.Method = (SubversionTrigger.SvnMethod)cmbSvnMethod.SelectedIndex;
            trigger.SvnPath = txtSvnPath.Text;
            trigger.WorkingFolder = txtWorkFold.Text;
            trigger.UseWorkingFolder = rbByWorkingFolder.Checked;
            trigger.GetLatestAutomatically = chkGetLatest.Checked;
            trigger.SvnExecutable = txtSvnExe.Text;
            trigger.Username = txtUsername.Text;
            if (chkSetPassword.Checked)
                trigger.SetSubversionPassword(txtPassword.Text);
        }

        #endregion
    }
}
