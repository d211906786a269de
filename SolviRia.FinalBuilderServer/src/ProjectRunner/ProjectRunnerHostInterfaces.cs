/*
 * Holds data passed around when projects are run. A per-run object pairs the start parameters with
 * a fresh identifier, and two event-argument types report a project starting and stopping. All
 * three are read-only once constructed.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;



namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    #region Thread Object
    internal class ProjectRunnerThreadObject
    {
        private Guid _RunId;
        private ProjectStartInformation _startParameters;

        /// <summary>
        /// Each instance built from start parameters gets a new GUID as its run identifier.
        /// </summary>
        internal ProjectRunnerThreadObject(ProjectStartInformation startParameters)
        {
            _RunId = System.Guid.NewGuid();
            _startParameters = startParameters;
        }

        /// <summary>
        /// Leaves RunId as Guid.Empty and StartParameters as null.
        /// </summary>
        internal ProjectRunnerThreadObject()
        { }

        public System.Guid RunId
        {
            get { return _RunId;}
        }

        public ProjectStartInformation StartParameters
        {
            get { return _startParameters; }
        }
    }
    #endregion


    #region Event args

    internal class ProjectStartedEventArgs : EventArgs
    {
        private ProjectStartInformation _startInformation;

        public ProjectStartedEventArgs(ProjectStartInformation startInformation)
        {
            _startInformation = startInformation;
        }

        public ProjectStartInformation StartInformation
        {
            get { return _startInformation; }
        }

        /// <summary>
        /// Reads through the stored start information, so it throws NullReferenceException if the
        /// arguments were built with null.
        /// </summary>
        public ProjectDef Project
        {
            get { return _startInformation.Project; }
        }
    }


    /// <summary>
    /// Carries a project's outcome: how it stopped, whether it succeeded, a message and the build
    /// identifier, all fixed by the constructor.
    /// </summary>
    internal class ProjectStoppedEventArgs : EventArgs
    {
        private StopType _Type;
        private bool _Result;
        private string _Message;
        private ProjectDef _Project;
        private string _BuildId;

        public ProjectStoppedEventArgs(ProjectDef project, string buildId, StopType type, bool result, string message)
        {
            _Project = project;
            _BuildId = buildId;
            _Type = type;
            _Result = result;
            _Message = message;
        }

        public StopType Type
        {
            get { return _Type; }
        }

        public bool Result
        {
            get { return _Result; }
        }

        public string Message
        {
            get { return _Message; }
        }

        public ProjectDef Project
        {
            get { return _Project; }
        }

        public string BuildId
        {
            get { return _BuildId; }
        }
    }
    #endregion
}
