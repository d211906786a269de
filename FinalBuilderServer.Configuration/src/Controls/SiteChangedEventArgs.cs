/*
 * Carries the site that a SiteListComboBox selection change made current, fixed when the arguments
 * are created.
 */
using System;

namespace FinalBuilderServer.Configuration.Controls
{
    public class SiteChangedEventArgs : EventArgs
    {
        private Site _selectedSite;

        public SiteChangedEventArgs(Site selectedSite)
        {
            _selectedSite = selectedSite;
        }

        public Site SelectedSite
        {
            get { return _selectedSite; }
        }
    }
}
