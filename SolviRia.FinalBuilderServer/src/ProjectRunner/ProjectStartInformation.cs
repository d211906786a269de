using System;
using System.Linq;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Engine;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    /// <summary>
    /// A class that represents the necessary information to start a build.
    /// </summary>
    [Serializable]
    public abstract class ProjectStartInformation
    {
        private readonly Guid _buildId;
        private readonly ProjectDef _project;

        /// <summary>
        /// Gets a value indicating who or what started the build.
        /// </summary>
        /// <value>A value indicating who or what started the build.</value>
        /// <remarks>
        /// For a build started by a username this would be the user's
        /// username, while for a build a started by a trigger would be the
        /// trigger name.
        /// </remarks>
        public abstract string StartedBy { get; }

        /// <summary>
        /// Gets the kind of start this start information is representing.
        /// </summary>
        /// <value>The mode of the start this start information is representing.</value>
        public abstract ProjectStartMode StartMode { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectStartInformation" /> class.
        /// </summary>
        /// <param name="project">The project to start.</param>
        public ProjectStartInformation(ProjectDef project)
        {
            // Every start needs a project, because both engines read it when building arguments.
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            //initialize the members to their defaults, so that later
            //we can just set the ones we are interested in
            Variables = new VariableDef[0];
            // Zero is the default delay. The -1 mentioned in the property documentation is not
            // applied here.
            InitialQueueDelay = TimeSpan.Zero;

            // Each start information gets a fresh build ID that never changes, and both engines
            // pass it to the build.
            _buildId = Guid.NewGuid();
            _project = project;
        }

        /// <summary>
        /// Gets or sets the initial queue delay.
        /// </summary>
        /// <value>The initial queue delay in (DD:)HH:MM:SS format (-1 represents no delay).</value>
        public TimeSpan InitialQueueDelay { get; set; }

        /// <summary>
        /// Gets the build id.
        /// </summary>
        /// <value>The build id.</value>
        public Guid BuildId { get { return _buildId; } }

        /// <summary>
        /// Gets the project to start.
        /// </summary>
        /// <value>The project to start.</value>
        public ProjectDef Project { get { return _project; } }

        /// <summary>
        /// Gets or sets the variables to start the process with.
        /// </summary>
        /// <value>The variables to start the process with.</value>
        public VariableDef[] Variables { get; set; }

        /// <summary>
        /// Gets or sets the type of the started by.
        /// </summary>
        /// <value>The type of the started by.</value>
        public StartedByType StartedByType { get; set; }

        /// <summary>
        /// Factory method that creates an <see cref="ManualStartInformation"></see> with the given project and user.
        /// </summary>
        /// <param name="project">The project to start</param>
        /// <param name="user">
        ///     The user who is starting the build
        /// </param>
        /// <returns>The ProjectStartInformation instance</returns>
        public static ProjectStartInformation Create(ProjectDef project, User user)
        {
            // A manual start has no variables by default, so Variables is the empty array set by
            // the base constructor.
            return new ManualStartInformation(project, user);
        }

        /// <summary>
        /// Factory method that creates an <see cref="ManualStartInformation" /> instance from the given parameters.
        /// </summary>
        /// <param name="project">The project to start.</param>
        /// <param name="user">The user to start the project.</param>
        /// <param name="variables">The variables to use in the run.</param>
        /// <returns>The ProjectStartInformation instance</returns>
        public static ProjectStartInformation Create(ProjectDef project, User user, VariableDef[] variables)
        {
            var start = new ManualStartInformation(project, user);
            // A null array here replaces the empty default, and the engines would then fail when
            // they enumerate it.
            start.Variables = variables;
            return start;
        }

        /// <summary>
        /// Factory method that creates an <see cref="TriggerStartInformation" /> instance from the given paramaters.
        /// </summary>
        /// <param name="project">The project to start.</param>
        /// <param name="trigger">The trigger that will start the project.</param>
        /// <param name="variables">The variables to use in the run.</param>
        /// <param name="output">The <see cref="ITriggerOutput"/> from the trigger that caused the start.</param>
        /// <returns>The ProjectStartInformation instance</returns>
        public static ProjectStartInformation Create(ProjectDef project, TriggerDef trigger, VariableDef[] variables, ITriggerOutput output)
        {
            return new TriggerStartInformation(project, trigger, variables, output);
        }
    }
}
