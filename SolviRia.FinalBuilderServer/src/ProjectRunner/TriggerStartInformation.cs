using System;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Engine;

namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    /// <summary>
    /// A class that represents the necessary information to start a build using a trigger.
    /// </summary>
    [Serializable]
    public class TriggerStartInformation : ProjectStartInformation
    {
        private readonly string _name;
        private readonly string _triggerId;

        /// <summary>
        /// Gets or sets the trigger output that is used to start the build.
        /// </summary>
        /// <value>The trigger output that is used to start the build.</value>
        public ITriggerOutput Output { get; set; } 


        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerStartInformation" /> class.
        /// </summary>
        /// <param name="project">The project to start.</param>
        /// <param name="trigger">The trigger used to start the process.</param>
        /// <param name="variables">The variables to start the process with.</param>
        /// <param name="output">The trigger output used to start the process.</param>
        public TriggerStartInformation(ProjectDef project, TriggerDef trigger, VariableDef[] variables, ITriggerOutput output)
            : base(project)
        {
            // The trigger must not be null. Only its name and ID are copied, not the trigger
            // object itself.
            _name = trigger.Name;
            _triggerId = trigger.TriggerID;
            QueueingBehaviour = trigger.QueueingBehaviour;
            // This overwrites the empty default from the base constructor, so a null variables
            // array is stored as given.
            Variables = variables;
            Output = output;
            // Manual starts do not set StartedByType, so they keep the enum's default value.
            this.StartedByType = ProjectRunner.StartedByType.Trigger;
        }

        /// <summary>
        /// Gets the identifier of the trigger that started this build.
        /// </summary>
        /// <value>The trigger identifier.</value>
        public string TriggerId { get { return _triggerId; } }

        /// <summary>
        /// Gets a value indicating who or what started the build.
        /// </summary>
        /// <value>A value indicating who or what started the build.</value>
        public override string StartedBy { get { return string.Format("[Trigger] {0}", _name); } }

        /// <summary>
        /// Gets the kind of start this start information is representing.
        /// </summary>
        /// <value>The mode of the start this start information is representing.</value>
        public override ProjectStartMode StartMode { get { return ProjectStartMode.Trigger; } }

        /// <summary>
        /// Gets or sets the queueing behaviour of the trigger that started this build.
        /// </summary>
        /// <value>The queueing behaviour of the trigger the that started this build.</value>
        public QueueBehaviour QueueingBehaviour { get; set; }
    }
}
