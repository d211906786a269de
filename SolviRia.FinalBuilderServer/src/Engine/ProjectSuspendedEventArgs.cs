/*
 * Event data carrying the project a suspension refers to; unlike BeginBuildEventArgs, its Project
 * can be replaced after construction.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Engine
{
    class ProjectSuspendedEventArgs : EventArgs
    {
        private ProjectDef _project;

        public ProjectSuspendedEventArgs(ProjectDef project)
        {
            _project = project;
        }

        public ProjectDef Project
        {
            get { return _project; }
            set { _project = value; }
        }

    }
}
