using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Projects keyed by name, so names must be unique; events carry the project ID, not the name.
    /// </summary>
    [Serializable]
    public class ProjectCollection : KeyedCollection<string, ProjectDef>
    {
        #region Projects
        public event EventHandler<ProjectEventArgs> ProjectDeleted;
        public event EventHandler<ProjectEventArgs> ProjectAdded;
        public event EventHandler<ProjectEventArgs> ProjectChanged;


        // The sync object for project+trigger updates 
        private volatile object _SyncObject = new object();

        public ProjectCollection()
            : base()
        {
        }


        protected override string GetKeyForItem(ProjectDef item)
        {
            return item.Name;
        }


        protected void OnProjectDeleted(string projectId)
        {
            if (ProjectDeleted != null)
            {
                ProjectDeleted(this, new ProjectEventArgs(projectId));
            }
        }

        protected void OnProjectAdded(string projectId)
        {
            if (ProjectAdded != null)
            {
                ProjectAdded(this, new ProjectEventArgs(projectId));
            }
        }

        protected void OnProjectChanged(string projectId)
        {
            if (ProjectChanged != null)
            {
                ProjectChanged(this, new ProjectEventArgs(projectId));
            }
        }

        public object SyncObject
        {
            get { return _SyncObject; }
        }

        /// <summary>
        /// Adds a new project
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="description">The description</param>
        /// <param name="projectFilename">The project file</param>
        /// <param name="validate">True if the project should validate before starting</param>
        /// <param name="publicView">True if the project can be seen by anonymous users</param>
        /// <param name="MaxBuildLogs">The maximum number of build logs
        /// to be kept per project.</param>
        public ProjectDef AddNewProject(string name, string description, string group, 
            string projectFilename, bool validate, bool publicView, int MaxBuildLogs, bool uniqueLog, int timeout, 
            string ImpersonationUsername, string ImpersonationPassword
            )
        {
            // The name check runs outside the lock, so it does not exclude a concurrent add of the
            // same name.
            if (this.Contains(name))
            {
                throw new ApplicationException(String.Format("A Project with the name '{0}' already exists.", name));
            }
            else
            {
               
                ProjectDef def = new ProjectDef();
                def.Name = name;
                def.Description = description;
                def.Group = group;
                def.ProjectFile = projectFilename;
                def.PublicCanView = publicView;
                
                def.ValidateBeforeRun = validate;
                def.MaxBuildLogs = MaxBuildLogs;
                def.BuildTimeOut = timeout;
                def.UniqueLogFile = uniqueLog;
                def.ImpersonationUsername = ImpersonationUsername;
                def.SetImpersonationPassword(ImpersonationPassword);
                

                // The changed event fires after the lock is released, so handlers never run while
                // holding it.
                lock (_SyncObject)
                {
                    this.Add(def);
                }

                OnProjectAdded(def.ProjectID);

                return def;
               
            }

        }

        /// <summary>
        /// Updates a project.
        /// </summary>
        /// <param name="oldName">The old name of the project</param>
        /// <param name="newName">The new name</param>
        /// <param name="newDescription">The description</param>
        /// <param name="newProjectFilename">The project filename</param>
        /// <param name="validate">True if the project should validate before running</param>
        /// <param name="publicView">True if the project can be seen by anonymous users</param>
        /// <param name="MaxBuildLogs">The maximum number of build logs
        /// to be kept per project.</param>
        /// <returns>True if the project was updated, otherwise false</returns>
        public bool UpdateProject(string oldName, string newName, string newDescription, string group,
            string newProjectFilename, bool validate, bool publicView, int MaxBuildLogs, bool uniqueLog, int timeout, 
            string ImpersonationUsername, string ImpersonationPassword, int PollingInterval)
        {
            // Renaming onto an existing name is rejected before any field is touched.
            if (oldName != newName)
            {
                if (this.Contains(newName))
                {
                    throw new System.ApplicationException(String.Format("A Project with the name '{0}' already exists.", newName));
                }
            }

            if (this.Contains(oldName))
            {
                ProjectDef proj;
                lock (_SyncObject)
                {
                    // Only the lookup and the key change are locked; the other edits below run without the lock.
                    proj = this[oldName];
                }

                //if we are going to change a few things, but it's running, throw an exception
                //although the threads are thread-safe, unexpected results could occur.
                if (proj.IsRunning)
                {
                    throw new System.ApplicationException("Unable to modify project properties while project is running");
                }
                else
                {
                    // The key must change through ChangeItemKey before Name, or the collection's
                    // index would still hold the old key.
                    lock (_SyncObject)
                    {
                        ChangeItemKey(proj, newName);
                    }
                    proj.Name = newName;
                    proj.Description = newDescription;
                    proj.Group = group;
                    proj.ProjectFile = newProjectFilename;
                    proj.PublicCanView = publicView;
                    proj.ValidateBeforeRun = validate;
                    proj.MaxBuildLogs = MaxBuildLogs;
                    proj.UniqueLogFile = uniqueLog;
                    proj.BuildTimeOut = timeout;
                    proj.PollingInterval = PollingInterval;
                    proj.ImpersonationUsername = ImpersonationUsername;
                    
                    //only set the password if it really has changed.
                    if (!String.IsNullOrEmpty(ImpersonationPassword))
                    {
                        proj.SetImpersonationPassword(ImpersonationPassword);
                    }



                    OnProjectChanged(proj.ProjectID);
                    return true;
                }
            }

            // False only when oldName is absent.
            return false;
        }

        /// <summary>
        /// Deletes a project
        /// </summary>
        /// <param name="name">The project to delete</param>
        /// <returns>True if the project was deleted, otherwise false</returns>
        public bool DeleteProject(string name)
        {
            bool result = false;
            if (this.Contains(name))
            {
                // The project is read before removal so its ID is still available for the delete
                // event.
                ProjectDef projectdef = this[name];
                lock (_SyncObject)
                {
                    result = Remove(name);
                }

                this.OnProjectDeleted(projectdef.ProjectID);

                
            }
            return result;
        }

        /// <summary>
        /// Gets all the projects that refer to the passed in project filename
        /// </summary>
        /// <param name="projectFileName">The project filename</param>
        /// <returns>An array of projects names</returns>
        public string[] GetDependentProjects(string projectFileName)
        {
            var result = new List<string>();
            lock (_SyncObject)
            {
                foreach (ProjectDef project in this)
                {

                    // Uses current-culture case-insensitive comparison, unlike
                    // GetDependentProjectObjects, which is unlocked and uses an invariant-style
                    // ordinal-ignore-case compare.
                    if (String.Equals(project.ProjectFile, projectFileName, System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        result.Add(project.Name);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets all the projects that refer to the passed in project filename
        /// </summary>
        /// <param name="ProjectFilename">The project filename</param>
        /// <returns>An array of projects</returns>
        public ProjectDef[] GetDependentProjectObjects(string ProjectFilename)
        {
            var result = new List<ProjectDef>();
            foreach (ProjectDef project in this)
            {

                if (String.Compare(project.ProjectFile, ProjectFilename, true) == 0)
                {
                    result.Add(project);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Linear search by ID, case-sensitive; returns the first match.
        /// </summary>
        public bool TryGetProject(string projectId, out ProjectDef project)
        {
            foreach (ProjectDef proj in this)
            {
                if (String.Equals(proj.ProjectID, projectId, System.StringComparison.CurrentCulture))
                {
                    project = proj;
                    return true;
                }
            }

            project = null;
            return false;
        }

        /// <summary>
        /// Linear case-sensitive scan by name, unlike the keyed indexer.
        /// </summary>
        public bool TryGetProjectByName(string projectName, out ProjectDef project)
        {
            foreach (ProjectDef proj in this)
            {
                if (String.Equals(proj.Name, projectName, System.StringComparison.CurrentCulture))
                {
                    project = proj;
                    return true;
                }
            }
            project = null;
            return false;
        }


        /// <summary>
        /// Gets a list of all the groups (the list is sorted)
        /// </summary>
        public List<string> GetGroups(bool includePrivate)
        {
            var result = new List<string>();
            foreach (ProjectDef project in this)
            {
                if (project.PublicCanView || includePrivate)
                {
                    if (!String.IsNullOrEmpty(project.Group))
                    {
                        if (!result.Contains(project.Group))
                        {
                            result.Add(project.Group);
                        }
                    }
                }
            }
            result.Sort();
            return result;
        }

        /// <summary>
        /// Fails with ArgumentException when the source is missing or the new name is taken; the
        /// new project raises ProjectAdded.
        /// </summary>
        internal ProjectDef Clone(string name, string newProjectName, ProjectCloneOptions cloneOptions)
        {
            if (!this.Contains(name))
            {
                throw new ArgumentException(string.Format("The project with name '{0}' does not exist.", name));
            }
            if (this.Contains(newProjectName))
            {
                throw new ArgumentException("The project can not be cloned as the new project name already exists.");
            }
            var existingProject = this[name];
            ProjectDef clone = existingProject.Clone(newProjectName, cloneOptions);
           
            lock (_SyncObject)
            {
                this.Add(clone);
            }

            this.OnProjectAdded(clone.ProjectID);

            return clone;
        }
        

        #endregion

        /// <summary>
        /// A trigger change is reported as a change to its owning project; this throws if the
        /// trigger has no project.
        /// </summary>
        public void TriggerUpdated(TriggerDef trigger)
        {
            // Get the Triggers Project and Inform That the project info has changed..
            this.OnProjectChanged(trigger.GetProject().ProjectID);
        }

    }



}
