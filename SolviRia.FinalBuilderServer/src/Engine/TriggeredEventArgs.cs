using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.Engine
{
    /// <summary>
    /// These event arguments get passed to ProcessTriggeredEvent, which is called
    /// when triggers are triggered in Final Builder Server.
    /// </summary>
    internal class TriggeredEventArgs : EventArgs
    {
        #region Ctor

        /// <summary>
        /// Event argument constructor for trigger triggered events.
        /// </summary>
        /// <param name="project">
        /// Project definition object for the Project that was triggered.
        /// </param>
        /// <param name="trigger">
        /// Trigger definition object for the Trigger that was triggered.
        /// </param>
        public TriggeredEventArgs(ProjectDef project, TriggerDef trigger, ITriggerOutput output)
            : this(project, trigger, output, false)
        {}

        /// <summary>
        /// Event argument constructor for trigger triggered events.
        /// </summary>
        /// <param name="project">
        /// Project definition object for the Project that was triggered.
        /// </param>
        /// <param name="trigger">
        /// Trigger definition object for the Trigger that was triggered.
        /// </param>
        public TriggeredEventArgs(ProjectDef project, TriggerDef trigger, ITriggerOutput output, bool ReEnque)
        {
            // Date is the time these arguments were created, not the time the trigger recorded as
            // fired.
            _Project = project;
            Trigger = trigger;
            _Date = DateTime.Now;
            Output = output;
            // The shorter constructor always passes false here.
            this.ReEnque = ReEnque;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This readonly property represents the Project object associated
        /// with this event.
        /// </summary>
        public ProjectDef Project { get { return _Project; } }

        /// <summary>
        /// This property represents the Trigger object associated
        /// with this event.
        /// </summary>
        public TriggerDef Trigger { get; set; }

        /// <summary>
        /// This readonly property represents the Date object associated
        /// with this event.
        /// </summary>
        public DateTime Date { get { return _Date; } }

        /// <summary>
        /// This readonly property represents the trigger output details.
        /// </summary>
        public ITriggerOutput Output { get; private set; }

        /// <summary>
        /// This readonly property represents whether a Project triggered action
        /// can be re-enqueued if there is a case where it could not be accomodated
        /// by the control sent due to fine grained critical sections.
        /// </summary>
        public bool ReEnque { get; private set; }

        #endregion

        #region Private Data

        private readonly ProjectDef _Project;
        private readonly DateTime _Date;

        #endregion Private Data        
    }
}
