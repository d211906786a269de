/*
 * Fills a fixed drop-down list with the sites returned by the handler, each shown by its SiteName
 * property. It raises SelectedSiteChanged whenever the selection lands on a site.
 */
using System;
using System.Windows.Forms;
using FinalBuilderServer.Configuration.Web;

namespace FinalBuilderServer.Configuration.Controls
{
    /// <summary>
    /// Lists the web sites of a handler by name; setting the handler refills the list and selects
    /// the first site.
    /// </summary>
    public class SiteListComboBox : ComboBox
    {
        private IWebConfigurationHandler _handler;

        public event EventHandler<SiteChangedEventArgs> SelectedSiteChanged;

        public SiteListComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DisplayMember = "SiteName";
        }

        public IWebConfigurationHandler Handler
        {
            get { return _handler; }
            set
            {
                // Items.Clear drops the selection to -1, so the later SelectedIndex = 0 is always
                // a change and raises SelectedSiteChanged for the first site. A null handler just
                // leaves the list empty.
                _handler = value;
                Items.Clear();
                if (_handler == null)
                    return;
                Items.AddRange(_handler.GetSites());
                if (Items.Count > 0)
                    SelectedIndex = 0;
            }
        }

        public Site SelectedSite
        {
            // Null when nothing is selected or when the selected item is not a Site.
            get { return SelectedItem as Site; }
        }

        /// <summary>-1 when no site is selected.</summary>
        public int SelectedSiteIndex
        {
            get { return SelectedIndex; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // A move to index -1 is not reported, so subscribers always receive a non-null site.
            if (SelectedSite != null && SelectedSiteChanged != null)
                SelectedSiteChanged(this, new SiteChangedEventArgs(SelectedSite));
        }
    }
}
