/*
 * Edits the menu layout and project filters stored on each ServerDescription in the settings.
 * Initialize fills the server drop-down with those description objects and selects the first one,
 * which loads it into the radio buttons and filter list. Whenever the selected server changes, the
 * controls are first written back into the server being left and then the new server is loaded, so
 * edits to several servers survive switching. Load and Save do the same load or write-back for
 * whichever server is selected at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Configuration;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Forms.Options
{
  [OptionFrame(typeof(FrameMenuLayout), "Menu Layout", 2, ImageName = "Layout")]
  internal partial class FrameMenuLayout : UserControl, IOptionFrame
  {
    private Settings _currentSettings;
    private ServerDescription _selectedDescription;

    public FrameMenuLayout()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The getter returns Normal unless Hierarchical or Filtered is checked. The setter checks
    /// Normal for any other value, and checking one button unchecks the others in the group.
    /// </summary>
    private MenuLayout SelectedLayout
    {
      get
      {
        if (radioButtonHierarchical.Checked)
          return MenuLayout.Hierarchical;

        if (radioButtonFiltered.Checked)
          return MenuLayout.Filtered;

        return MenuLayout.Normal;
      }
      set
      {
        switch (value)
        {
          case MenuLayout.Hierarchical:
            radioButtonHierarchical.Checked = true;
            break;

          case MenuLayout.Filtered:
            radioButtonFiltered.Checked = true;
            break;

          default:
            radioButtonNormal.Checked = true;
            break;
        }
      }
    }

    #region IOptionFrame Members

    public void Load(Settings settings)
    {
      if (comboBoxServer.SelectedItem != null)
      {
        ServerDescription description = comboBoxServer.SelectedItem as ServerDescription;
        LoadDescription(description);
      }
    }

    public void Save(Settings settings)
    {
      // Writes into the selected description object itself. The settings argument is not used
      // here.
      if (comboBoxServer.SelectedItem != null)
      {
        ServerDescription description = comboBoxServer.SelectedItem as ServerDescription;
        UpdateDescription(description);
      }
    }

    public void Initialize(Settings settings)
    {
      _currentSettings = settings;
      comboBoxServer.Items.Clear();

      // The items are the ServerDescription objects themselves, displayed by their WebSiteUrl
      // property.
      comboBoxServer.DisplayMember = "WebSiteUrl";

      if (settings != null && settings.Servers != null)
      {
        foreach (ServerDescription description in settings.Servers)
        {
          comboBoxServer.Items.Add(description);
        }
      }

      // Setting index 0 raises SelectedIndexChanged, which loads that server. With no servers, the
      // layout controls keep their current state.
      if (comboBoxServer.Items.Count > 0)
        comboBoxServer.SelectedIndex = 0;
    }

    #endregion

    /// <summary>
    /// Shared by all three radio buttons. The filter list and the Add button are usable only while
    /// Filtered is checked.
    /// </summary>
    private void RadioButton_CheckedChanged(object sender, EventArgs e)
    {
      bool filtered = radioButtonFiltered.Checked;
      listBoxFilters.Enabled = filtered;
      buttonAddFilter.Enabled = filtered;
    }

    private void listBoxFilters_SelectedIndexChanged(object sender, EventArgs e)
    {
      bool enabled = listBoxFilters.SelectedItems.Count > 0;
      buttonRemoveFilter.Enabled = enabled;
      buttonEditFilter.Enabled = enabled;
    }

    private void buttonAddFilter_Click(object sender, EventArgs e)
    {
      ServerDescription description = comboBoxServer.SelectedItem as ServerDescription;

      if (description != null)
      {
        using (FormAddFilter form = new FormAddFilter(description))
        {
          // The new filter is only added to the list box. It reaches the description when
          // UpdateDescription runs on Save or on a server change.
          if (form.ShowDialog() == DialogResult.OK)
            listBoxFilters.Items.Add(form.Filter);
        }
      }
    }

    private void buttonRemoveFilter_Click(object sender, EventArgs e)
    {
      if (listBoxFilters.SelectedItems.Count > 0)
        listBoxFilters.Items.Remove(listBoxFilters.SelectedItem);
    }

    private void buttonEditFilter_Click(object sender, EventArgs e)
    {
      if (listBoxFilters.SelectedItems.Count > 0)
      {
        ProjectFilter filter = listBoxFilters.SelectedItem as ProjectFilter;
        ServerDescription description = comboBoxServer.SelectedItem as ServerDescription;

        if (filter != null && description != null)
        {
          using (FormAddFilter form = new FormAddFilter(description))
          {
            // The dialog starts from the existing filter, and on OK its three fields are copied
            // into that same instance, which stays the object held by the list.
            form.Filter = filter;
            if (form.ShowDialog() == DialogResult.OK)
            {
              filter.Comparison = form.Filter.Comparison;
              filter.PropertyName = form.Filter.PropertyName;
              filter.Value = form.Filter.Value;
            }
          }
        }

        // Removing the item and reinserting it at its old index makes the list box redraw its
        // updated text without moving it.
        int index = listBoxFilters.Items.IndexOf(filter);
        listBoxFilters.Items.Remove(filter);
        listBoxFilters.Items.Insert(index, filter);
      }
    }


    private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Saves the edits of the server being left before _selectedDescription is replaced.
      if (_selectedDescription != null)
      {
        UpdateDescription(_selectedDescription);
      }

      _selectedDescription = comboBoxServer.SelectedItem as ServerDescription;

      if (_selectedDescription != null)
      {
        LoadDescription(_selectedDescription);
      }
    }

    private void UpdateDescription(ServerDescription description)
    {
      if (description != null)
      {
        description.MenuLayout = SelectedLayout;
        // Rebuilds the filter array in display order, replacing the previous array. Items that are
        // not ProjectFilter are skipped.
        List<ProjectFilter> filters = new List<ProjectFilter>();

        foreach (object item in listBoxFilters.Items)
        {
          ProjectFilter filter = item as ProjectFilter;
          if (filter != null)
            filters.Add(filter);
        }
        description.Filters = filters.ToArray();
      }
    }

    private void LoadDescription(ServerDescription description)
    {
      if (description != null)
      {
        // Clearing first keeps one server's filters from showing under another server. A null
        // Filters array leaves the list empty.
        listBoxFilters.Items.Clear();

        SelectedLayout = description.MenuLayout;

        if (description.Filters != null)
        {
          foreach (ProjectFilter filter in description.Filters)
          {
            listBoxFilters.Items.Add(filter);
          }
        }
      }
    }
  }
}
