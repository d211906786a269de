using System;
using SolviRia.FinalBuilderServer.Management.Users;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.ProjectRunner
{
    /// <summary>
    /// A class that represents the necessary information to start a build manually.
    /// </summary>
    [Serializable]
    public class ManualStartInformation : ProjectStartInformation
    {
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualStartInformation" /> class.
        /// </summary>
        /// <param name="project">The project to start.</param>
        /// <param name="user">The user to start the project.</param>
        public ManualStartInformation(ProjectDef project, User user)
            : base(project)
        {
            // The user must not be null. A trigger start is prefixed with "[Trigger] ", but a
            // manual start is just the bare username.
            _name = user.Username;
            FullName = user.FullName;
        }

        /// <summary>
        /// Gets a value indicating who or what started the build.
        /// </summary>
        /// <value>A value indicating who or what started the build.</value>
        public override string StartedBy { get { return _name; } }

        /// <summary>
        /// Gets or sets full name of the user.
        /// </summary>
        /// <value>The full name of the user.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets the kind of start this start information is representing.
        /// </summary>
        /// <value>The mode of the start this start information is representing.</value>
        public override ProjectStartMode StartMode { get { return ProjectStartMode.Manual; } }
    }
}
