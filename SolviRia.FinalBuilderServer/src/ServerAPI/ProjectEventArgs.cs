/*
 * Carries the ID of the project an event concerns, fixed at construction.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(string projectId)
        {
            ProjectId = projectId;
        }

        public string ProjectId { get; private set; }
    }
}
