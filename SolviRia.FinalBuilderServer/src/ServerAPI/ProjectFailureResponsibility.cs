using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// The user who took responsibility for a project's failed build, with their comment.
    /// </summary>
    [Serializable]
    public class ProjectFailureResponsibility
    {
        public ProjectFailureResponsibility()
        {
        }

        public ProjectFailureResponsibility(string username, string comment)
        {
            Username = username;
            Comment = comment;
        }

        public string Username { get; set; }

        public string Comment { get; set; }
    }
}
