/*
 * Maps a VsTsTrigger's server, path, recursion, auto-get, workspace and credential settings to and
 * from this control's inputs. The hosting page calls LoadValues only on the first request and
 * SaveValues when saving.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [ViewStateModeById]
  public partial class ucVsTsTrigger : UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      // Passes when auto-get is unchecked, or when it is checked and a workspace is entered. For
      // example, auto-get checked with an empty workspace fails validation.
      validateWorkspace.ServerValidate += (s, args) => 
        args.IsValid = !chkAutoGet.Checked || (!String.IsNullOrEmpty(txtWorkspace.Text));
    }

    public void InitialiseControls()
    {
    }

    public void LoadValues(TriggerDef data)
    {
      VsTsTrigger lVsTsTrigger = data as VsTsTrigger;
      txtPath.Text = lVsTsTrigger.SourceControlPath;
      txtServer.Text = lVsTsTrigger.ServerName;
      chkRecurse.Checked = lVsTsTrigger.Recursive;
      chkAutoGet.Checked = lVsTsTrigger.GetLatest;
      txtWorkspace.Text = lVsTsTrigger.Workspace;

      txtUsername.Text = lVsTsTrigger.Username;
      // The set-password box starts checked only when no username is stored, so an existing
      // password is kept unless the user opts to replace it.
      chkSetPassword.Checked = String.IsNullOrEmpty(lVsTsTrigger.Username);
    }

    public void SaveValues(TriggerDef data)
    {
      VsTsTrigger lVsTsTrigger = data as VsTsTrigger;
      lVsTsTrigger.SourceControlPath = txtPath.Text;
      lVsTsTrigger.ServerName = txtServer.Text;
      lVsTsTrigger.Recursive = chkRecurse.Checked;
      lVsTsTrigger.GetLatest = chkAutoGet.Checked;
      lVsTsTrigger.Workspace = txtWorkspace.Text; 

      lVsTsTrigger.Username = txtUsername.Text;

      // When unchecked, the stored password is left untouched, so an empty password box never
      // clears it.
      if (chkSetPassword.Checked)
      {
        lVsTsTrigger.SetPassword(txtPassword.Text);
      }
    }
  }
}
