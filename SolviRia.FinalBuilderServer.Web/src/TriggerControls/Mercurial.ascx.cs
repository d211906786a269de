/*
 * Binds Mercurial trigger settings to the form. LoadValues fills the remote location, password
 * option and branch only when updating from a remote is on, and blanks those boxes otherwise; it
 * never puts the stored password into its box. SaveValues checks the remote fields, then writes
 * each field, and stores a password only when one is typed, or clears it when the password option
 * is off.
 */
using System;
using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.Triggers;

namespace SolviRia.FinalBuilderServer.Web.TriggerControls
{
  [System.Web.UI.ViewStateModeById]
  public partial class ucMercurialTrigger : System.Web.UI.UserControl, ITriggerUserControl
  {
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    #region ITriggerUserControl

    public void InitialiseControls()
    { 
      // no implementation required. 
    }

    #endregion

    #region IUserControl<T>
    public void LoadValues(ServerAPI.TriggerDef data)
    {
      MercurialTrigger the_value = data as MercurialTrigger;

      if (the_value != null)
      {
        txtRepositoryLocation.Text = the_value.Repository;
        txtExecutablePath.Text = the_value.ExecutablePath;
        chkUpdateOnTrigger.Checked = the_value.IsUpdateOnTrigger;
        chkUpdateFromRemote.Checked = the_value.IsUpdateFromRemote;
        if (the_value.IsUpdateFromRemote)
        {
          txtRemoteLocation.Text = the_value.RemoteLocation;
          chkHttpsPassword.Checked = the_value.IsUseHttpsPassword;
          chkRemoteBranch.Checked = the_value.IsRemoteBranch;
          // The branch box shows the stored branch only while the remote-branch option is set.
          txtRemoteBranch.Text = the_value.IsRemoteBranch ? the_value.RemoteBranch : String.Empty;
        }
        else
        {
          txtRemoteLocation.Text = String.Empty;
          txtHttpsPassword.Text = String.Empty;
          txtRemoteBranch.Text = String.Empty;
        }
        chkForceUpdate.Checked = the_value.IsForceUpdate;
      }
    }

    public void SaveValues(ServerAPI.TriggerDef data)
    {
      MercurialTrigger the_value = data as MercurialTrigger;

      if (the_value != null)
      {
        // The checks sit inside the type check, so a trigger of another type is neither checked
        // nor changed.
        if ((chkUpdateFromRemote.Checked) && (String.IsNullOrEmpty(txtRemoteLocation.Text)))
          throw new TriggerException("A Remote Repository connection string is required.");
        if ((chkRemoteBranch.Checked) && (String.IsNullOrEmpty(txtRemoteBranch.Text)))
          throw new TriggerException("Remote Branch name is required when using the 'Remote Branch to Pull From' option.");
        
        the_value.Repository = txtRepositoryLocation.Text;
        the_value.ExecutablePath = txtExecutablePath.Text;
        the_value.IsUpdateOnTrigger = chkUpdateOnTrigger.Checked;
        the_value.IsUpdateFromRemote = chkUpdateFromRemote.Checked;
        the_value.RemoteLocation = chkUpdateFromRemote.Checked ? txtRemoteLocation.Text : String.Empty;
        the_value.IsUseHttpsPassword = chkHttpsPassword.Checked;
        // Four cases: option on with a typed password sets it; option on with an empty box keeps a
        // stored password, or throws if none is stored; option off clears the stored password. The
        // throw comes after the fields above were assigned, and they stay changed.
        if (chkHttpsPassword.Checked)
        {
          if (!String.IsNullOrEmpty(txtHttpsPassword.Text))
            the_value.SetHttpsPassword(txtHttpsPassword.Text);
          else if (String.IsNullOrEmpty(the_value.HttpsPassword))
            throw new TriggerException("You need to provide a password value when using the 'HTTPS password' option.");
        }
        else
          the_value.SetHttpsPassword(String.Empty);
       
        the_value.IsRemoteBranch = chkRemoteBranch.Checked;
        // The branch text is kept whenever updating from a remote is on, whatever the
        // remote-branch check box says.
        the_value.RemoteBranch = chkUpdateFromRemote.Checked ? txtRemoteBranch.Text : String.Empty;
        the_value.IsForceUpdate = chkForceUpdate.Checked;
      }
    }
    #endregion
  }
}
