/*
 * Immutable event data for a build start, pairing the project with its start information and the
 * local time at which the args were created.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ProjectRunner;

namespace SolviRia.FinalBuilderServer.Engine
{
    class BeginBuildEventArgs : EventArgs
    {
        readonly ProjectDef _project;
        readonly DateTime _date;
        readonly ProjectStartInformation _startInformation;

        public BeginBuildEventArgs(ProjectDef project, ProjectStartInformation startInformation)
        {
            _project = project;
            _startInformation = startInformation;
            // DateTime.Now is read here, so Date records when these args were built, in local
            // time.
            _date = DateTime.Now;
        }

        public ProjectStartInformation StartInformation
        {
            get { return _startInformation; }
        }

        public DateTime Date
        {
            get { return _date; }
        }

        public ProjectDef Project
        {
            get { return _project; }
        }
    }
}
