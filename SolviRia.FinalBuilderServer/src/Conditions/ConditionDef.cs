/*
 * Abstract base for build conditions. Each subclass supplies Test, which decides from the
 * triggered project, the project collection and the queue whether the condition holds, and
 * GenerateDescription, which renders it as text. The base holds the shared settings (action,
 * scope, queue delay, trigger ids) and gives every instance a fresh Guid. It also caches the
 * display name from the type's attribute and orders conditions through CompareByAction.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Engine;

namespace SolviRia.FinalBuilderServer.Conditions
{
    [Serializable]
    public abstract class ConditionDef : BaseUpdateable, ICloneable
    {
        private Guid _Id;
        private string _DisplayName;

        protected ConditionDef()
        {
            this._Id = Guid.NewGuid();
            this.Triggers = new List<string>();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }

        public System.Guid Id
        {
            get { return _Id; }
        }

        public ConditionAction Action { get; set; }
        public ConditionScope Scope { get; set; }
        public double QueueDelay { get; set; }

        public List<string> Triggers { get; set; }

        public virtual string DisplayName
        {
            get
            {
                // The name is cached after the first lookup; if the type's attribute yields null
                // or empty, the lookup repeats on every read.
                if (String.IsNullOrEmpty(_DisplayName))
                    _DisplayName = DisplayNameAttribute.GetDisplayName(this.GetType());
                return _DisplayName;
            } 
        }

        public abstract bool Test(ProjectDef triggeredProject, ProjectCollection projects, BuildQueueItem currentItem, BuildQueueItem[] queuedProjects);

        /// <summary>
        /// Returns a string describing the condition.
        /// </summary>
        /// <param name="currentProject">The Project that this condition is defined against.</param>
        public abstract string GenerateDescription(ProjectDef currentProject, ProjectCollection projects);

        /// <summary>
        /// Comparison for sorting: null sorts before any condition, Discard actions sort after all
        /// other actions, and the rest sort by ascending QueueDelay. For example, delays 5 and 2
        /// with no Discard return 1, so the condition with delay 2 comes first.
        /// </summary>
        public static int CompareByAction(ConditionDef a, ConditionDef b)
        {
            if (a == null)
            {
                if (b == null)
                    return 0;
                else
                    return -1;
            }
            else if (b == null)
                return 1;
            if (a.Action == ConditionAction.Discard)
            {
                if (b.Action == ConditionAction.Discard)
                    return 0;
                else
                    return 1;
            }
            else if (b.Action == ConditionAction.Discard)
                return -1;
            return a.QueueDelay.CompareTo(b.QueueDelay);
        }

        public virtual object Clone()
        {
            ConditionDef clone = (ConditionDef)this.MemberwiseClone();
            // MemberwiseClone copied the original's Id and its Triggers reference, so the clone
            // gets a new Id and its own copy of the trigger list.
            clone._Id = System.Guid.NewGuid();
            clone.Triggers = new List<string>();
            foreach (string project in this.Triggers)
            {
                clone.Triggers.Add(project);
            }
            return clone;
        }
    }
}
