/*
 * Edits the exclude list and verbose logging flag of version control triggers, showing the
 * semicolon-separated list one entry per line.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
    [ViewStateModeById]
    public partial class ucExcludeFilesControl : System.Web.UI.UserControl, ITriggerUserControl, IUpdatableUserEditControl<TriggerDef>
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region ITriggerUserControl Members

        public void InitialiseControls()
        {

        }

      #endregion

        #region IUpdatableUserEditControl<TriggerDef> Members

        public void LoadValues(TriggerDef data)
        {
            // Casting to the base trigger type lets the same control work with triggers derived
            // from it.
            SolviRia.FinalBuilderServer.Triggers.BaseVersionControlTrigger trigger = data as SolviRia.FinalBuilderServer.Triggers.BaseVersionControlTrigger;
            // Each semicolon becomes a line break for editing, so a;b shows as two lines.
            txtExcludeFiles.Text = trigger.ExcludeFiles.Replace(";", Environment.NewLine);
            chkVerbose.Checked = trigger.VerboseLogging;
        }

        public void SaveValues(TriggerDef data)
        {
            SolviRia.FinalBuilderServer.Triggers.BaseVersionControlTrigger trigger = data as SolviRia.FinalBuilderServer.Triggers.BaseVersionControlTrigger;
            // Only Environment.NewLine sequences become separators again, so a blank line yields
            // an empty entry between two semicolons.
            trigger.ExcludeFiles = txtExcludeFiles.Text.Replace(Environment.NewLine, ";");
            trigger.VerboseLogging = chkVerbose.Checked;        
        }
        #endregion
    }
}
