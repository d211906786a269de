/*
 * Holds the project filter a user picked so that event handlers can read it through the read-only
 * SelectedFilter property.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ProjectFilterChangedEventArgs : EventArgs
    {
        public ProjectFilterChangedEventArgs(IProjectFilter filter)
        {
            SelectedFilter = filter;
        }

        public IProjectFilter SelectedFilter { get; private set; }
    }
}
