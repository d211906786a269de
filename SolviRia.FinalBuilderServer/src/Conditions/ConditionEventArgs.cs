/*
 * Event data for a condition on a project: the project, the condition, how the project is to be
 * started, and the local time the arguments were built.
 */
using System;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Conditions
{
    internal class ConditionEventArgs : EventArgs
    {
        private readonly ProjectDef _Project;      
        private readonly DateTime _Date;
        private readonly ProjectRunner.ProjectStartInformation _startInformation;

        public ConditionEventArgs(ProjectDef project,ProjectRunner.ProjectStartInformation startInformation, ConditionDef condition)
        {
            _Project = project;
            Condition = condition;
            // Date is stamped with local time when the arguments are built, not when a handler
            // reads them.
            _Date = DateTime.Now;
            _startInformation = startInformation;
        }

        public ProjectDef Project
        {
            get { return _Project; }
        }

        /// <summary>
        /// Condition has a public setter, unlike the other members, so a handler may replace it
        /// after construction.
        /// </summary>
        public ConditionDef Condition { get; set; }
        public DateTime Date
        {
            get { return _Date; }
        }

        public ProjectRunner.ProjectStartInformation StartInformation
        {
            get { return _startInformation; }
        }
    }
}
