/*
 * Edits the server list and the polling and logging options. Load adds one list view row per
 * ServerDescription and keeps the description in the row's Tag. The add, edit and remove actions
 * work on those rows and their Tags, and Save rebuilds settings.Servers from the Tags in row
 * order. The poll interval is stored in milliseconds but shown in whole seconds.
 */
using System;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Configuration;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Forms.Options
{
  [OptionFrame(typeof(FrameServices), "Servers", 0, ImageName = "Server")]
  internal partial class FrameServices : UserControl, IOptionFrame
  {
    private Settings _currentSettings;

    public FrameServices()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The row text is the URL and the one added subitem is the username, giving two subitems in
    /// total, which UpdateListItem relies on.
    /// </summary>
    private ListViewItem CreateListItem(ServerDescription service)
    {
      ListViewItem item = new ListViewItem();
      item.ToolTipText = service.WebSiteUrl;
      item.Tag = service;
      item.Text = service.WebSiteUrl;
      item.SubItems.Add(new ListViewItem.ListViewSubItem(item, service.Username));
      return item;
    }

    private void UpdateListItem(ListViewItem item, string url, string username, string password, string name, bool useWindowsAuthentication)
    {
      item.ToolTipText = url;
      // The five dialog values are copied into the existing ServerDescription, so its menu layout
      // and filters are kept.
      ServerDescription description = (ServerDescription)item.Tag;
      description.WebSiteUrl = url;
      description.Username = username;
      description.SetPassword(password);
      description.Name = name;
      description.UseWindowsAuthentication = useWindowsAuthentication;
      item.Text = url;

      // SubItems counts the row text as index 0, so index 1 is the username column added by
      // CreateListItem.
      if (item.SubItems.Count == 2)
        item.SubItems[1].Text = username;
    }

    private void EditServer()
    {
      if (listViewServices.SelectedItems.Count > 0)
      {
        ListViewItem item = listViewServices.SelectedItems[0];
        ServerDescription description = item.Tag as ServerDescription;
        if (description != null)
        {
          // The dialog is pre-filled with the current values, and only OK writes them back into
          // the same description and row.
          using (FormAddServer form = new FormAddServer())
          {
            form.ServerUrl = description.WebSiteUrl;
            form.Username = description.Username;
            form.Password = description.GetPassword();
            form.FriendlyName = description.Name;
            form.UseWindowsAuthentication = description.UseWindowsAuthentication;
            if (form.ShowDialog(this) == DialogResult.OK)
            {
              UpdateListItem(item, form.ServerUrl, form.Username, form.Password, form.FriendlyName, form.UseWindowsAuthentication);
            }
          }
        }
      }
    }


    #region IOptionFrame Members

    public void Load(Settings settings)
    {
      if (settings.Servers != null)
      {
        foreach (ServerDescription description in settings.Servers)
        {
          listViewServices.Items.Add(CreateListItem(description));
        }
      }

      // Integer division drops the remainder, so 10000 ms shows as 10 and 1500 ms as 1. The result
      // must lie within the control's range of 1 to 3600, or the assignment throws.
      numericUpDownPollingInterval.Value = settings.ServicePollInterval / 1000;
      checkBoxEnableLogging.Checked = settings.EnableLogging;

      linkLabelShowLog.Visible = settings.EnableLogging;
    }

    public void Save(Settings settings)
    {
      // The array follows the list view order, so removed rows drop out of the settings and added
      // rows are included.
      ServerDescription[] descriptions = new ServerDescription[listViewServices.Items.Count];
      for (int i = 0; i < listViewServices.Items.Count; i++)
      {
        descriptions[i] = listViewServices.Items[i].Tag as ServerDescription;
      }

      settings.Servers = descriptions;
      // The cast applies before the multiply, so 10 seconds is stored as 10000.
      settings.ServicePollInterval = (int)numericUpDownPollingInterval.Value * 1000;
      settings.EnableLogging = checkBoxEnableLogging.Checked;
    }

    public void Initialize(Settings settings)
    {
      _currentSettings = settings;
    }

    #endregion

    private void buttonAdd_Click(object sender, EventArgs e)
    {
      using (FormAddServer form = new FormAddServer())
      {
        if (form.ShowDialog(this) == DialogResult.OK)
        {
          foreach (ListViewItem item in listViewServices.Items)
          {
            // If the URL is already in the list, compared without regard to case, that row is
            // updated instead of a duplicate being added.
            if (string.Equals(item.Text, form.ServerUrl, StringComparison.InvariantCultureIgnoreCase))
            {
              UpdateListItem(item, form.ServerUrl, form.Username, form.Password, form.FriendlyName, form.UseWindowsAuthentication);
              return;
            }
          }

          listViewServices.Items.Add(CreateListItem(new ServerDescription(form.ServerUrl, form.Username, form.Password, form.FriendlyName, form.UseWindowsAuthentication)));
        }
      }
    }

    private void buttonRemove_Click(object sender, EventArgs e)
    {
      if (listViewServices.SelectedItems.Count > 0)
      {
        // MultiSelect is off, so at most one row is removed here.
        foreach (ListViewItem item in listViewServices.SelectedItems)
        {
          listViewServices.Items.Remove(item);
        }
      }
    }

    private void buttonEdit_Click(object sender, EventArgs e)
    {
      EditServer();
    }

    private void listViewServices_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      // Remove and Edit act on the selected row, so they are enabled only while one exists.
      bool enabled = listViewServices.SelectedItems.Count > 0;
      buttonRemove.Enabled = enabled;
      buttonEdit.Enabled = enabled;
    }

    private void listViewServices_DoubleClick(object sender, EventArgs e)
    {
      EditServer();
    }

    private void linkLabelShowLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Each click opens a separate, non-modal log window.
      FormViewLog form = new FormViewLog();
      form.Show();
    }

    private void checkBoxEnableLogging_CheckedChanged(object sender, EventArgs e)
    {
      // The link is shown only while logging is checked, matching how Load sets it.
      linkLabelShowLog.Visible = checkBoxEnableLogging.Checked;
    }
  }
}
