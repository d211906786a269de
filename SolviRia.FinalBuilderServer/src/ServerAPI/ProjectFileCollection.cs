/*
 * Registers project files with the server and manages where they are stored. ProjectFileManager
 * keeps a ProjectFileCollection keyed by file name and loads and saves it as XML under the
 * application data path. It resolves relative names into a default project directory, rejects
 * names that lead outside it, and writes uploaded and updated contents there. ProjectFileDef reads
 * variables, author and notes from a project's XML on Load and remembers the file's write time, so
 * IsLoaded tells whether the file has changed since. ProjectFilterManager builds, once per
 * process, a named set of IProjectFilter objects that each decide whether a ProjectDef is
 * included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SolviRia.FinalBuilderServer.Management;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class ProjectFileCollection : System.Collections.ObjectModel.KeyedCollection<string, ProjectFileDef>
    {
        /// <summary>
        /// Returns the argument used to identify the item
        /// </summary>
        protected override string GetKeyForItem(ProjectFileDef item)
        {
            // Keys use the default string comparer, so lookups are case-sensitive and adding a
            // second item with the same FileName throws ArgumentException. GetRealProjectFileName
            // scans case-insensitively to recover the stored spelling.
            return item.FileName;
        }

        /// <summary>
        /// Intialises a new instance of a ProjectFileCollection object.
        /// </summary>
        public ProjectFileCollection()
            : base()
        {
        }
    }
    
    [Serializable]
    public class ProjectFileDef
    {
        /// <summary>
        /// Windows file time of the project file at the last completed Load; 0 means not loaded.
        /// Because the field is private, XmlSerializer does not save it, so a deserialized entry
        /// starts unloaded.
        /// </summary>
        private long _lastWriteDate;

        public ProjectFileDef()
        {
        }

        public ProjectFileDef(string filename)
        {
            FileName = filename;
        }

        public string FileName
        {
            get;
            set;
        }

        [XmlIgnore]
        public string Author
        {
            get;
            set;
        }
        [XmlIgnore]
        public string Notes
        {
            get;
            set;
        }
        [XmlIgnore]
        public DateTime LastWriteDate
        {
            get
            {
                // Before Load this converts 0, the start of the file-time scale, into local time.
                return DateTime.FromFileTime(_lastWriteDate);
            }
        }
        [XmlIgnore]
        public List<VariableInformation> Variables
        {
            get;
            set;
        }

        [XmlIgnore]
        public string[] DependentProjects
        {
            get;
            set;
        }

        /// <summary>
        /// True only after Load, and only while the file's current write time matches the recorded
        /// one; any later write to the file makes it false. For a missing file, GetLastWriteTime
        /// returns a placeholder time instead of throwing, and that time does not match.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                if (_lastWriteDate == 0) return false;
                DateTime lastWriteData = File.GetLastWriteTime(Path);
                return lastWriteData.ToFileTime() == _lastWriteDate;
            }
        }

        /// <summary>
        /// Each call rebuilds Variables from scratch, while Author and Notes keep their earlier
        /// values when the file lacks them.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(Path))
            {
                throw new FileNotFoundException(string.Format("The project file cannot be found '{0}'.", Path));
            }

            ProjectFileReader fileReader = new ProjectFileReader(Path);

            Variables = new List<VariableInformation>();

            foreach (System.Xml.XmlNode node in fileReader.ReadNodes("/VSXML/Object[@Class='TFBProject']/Object[@Class='TFBVariablesCollection']/Object[@Class='TFBVariable']"))
            {
                // A variable with no Name property, or with a flag whose text Convert.ToBoolean
                // cannot parse, throws inside this block and is left out; the other variables
                // still load.
                try
                {
                    VariableInformation variable = new VariableInformation();
                    variable.Name = node.SelectSingleNode("Property[@name='Name']").InnerText;
                    variable.Comment = GetNodeText(node.SelectSingleNode("Property[@name='Comment']"), string.Empty);
                    variable.DefaultValue = GetNodeText(node.SelectSingleNode("Property[@name='DefaultValue']"), string.Empty);
                    // A missing flag defaults to "false". Convert.ToBoolean accepts "true" or
                    // "false" in any letter case.
                    variable.IsMacro = Convert.ToBoolean(GetNodeText(node.SelectSingleNode("Property[@name='IsMacro']"),"false"));
                    variable.IsPersistent = Convert.ToBoolean(GetNodeText(node.SelectSingleNode("Property[@name='IsPersistent']"),"false"));
                    variable.MakeEnvironment = Convert.ToBoolean(GetNodeText(node.SelectSingleNode("Property[@name='MakeEnv']"),"false"));
                    Variables.Add(variable);
                }
                catch
                {
                    
                }
            }

            string author;
            if (fileReader.TryGetNodeValue("/VSXML/Object[@Class='TFBProject']/Property[@name='ProjectAuthor']", out author))
            {
                this.Author = author;
            }  
           
            string notes;
            if (fileReader.TryGetNodeValue("/VSXML/Object[@Class='TFBProject']/Property[@name='ProjectNotes']", out notes))
            {
                this.Notes = notes;
            }

            // Recorded last, so an exception earlier in Load leaves IsLoaded as it was.
            this._lastWriteDate = File.GetLastWriteTime(Path).ToFileTime();
        }

        private static string GetNodeText(System.Xml.XmlNode node, string alternative)
        {
            if (node != null)
                return node.InnerText;
            return alternative;
        }

        /// <summary>
        /// Resolved on every use through GetProjectFilePath, so a relative FileName points into the
        /// default project directory, and one that escapes it throws ArgumentException.
        /// </summary>
        private string Path
        {
            get
            {
                return ProjectFileManager.GetProjectFilePath(FileName);
            }
        }

        public override string ToString()
        {
            return FileName;
        }
    }

    internal class ProjectFileManager
    {
        private ProjectFileCollection _ProjectFiles;
        /// <summary>
        /// Both locations are fixed under the application data path when the type is first used.
        /// </summary>
        private static readonly string _DataFileLocation = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "FBProjectFiles.xml");
        private static readonly string _DefaultProjectDirectory = Path.Combine(ApplicationConfiguration.ApplicationDataPath, "ProjectFiles");
        
                     
        internal ProjectFileManager()
        {
            _ProjectFiles = new ProjectFileCollection();
        }

        internal ProjectFileCollection ProjectFiles
        {
            get { return _ProjectFiles; }
        }

        /// <summary>
        /// Without a data file, the empty collection from the constructor stays. A file that fails
        /// to deserialize is reported as an InvalidOperationException carrying the file path and
        /// the original exception.
        /// </summary>
        internal void LoadProjectFiles()
        {
            //If project file manager data file exists then deserialize it
            if (File.Exists(_DataFileLocation))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ProjectFileCollection));
                using (FileStream fs = new FileStream(_DataFileLocation, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    try
                    {
                        _ProjectFiles = xmlSerializer.Deserialize(fs) as ProjectFileCollection;
                    }
                    catch (Exception loadEx)
                    {
                        throw new InvalidOperationException("Failed to create ProjectFileCollection object from " + _DataFileLocation, loadEx);
                    }
                }
            }
        }

        internal void SaveProjectFiles()
        {
            //Save the project files data to file (created if it doesn't exist)
            SerializationHelper.SerializeAsXml<ProjectFileCollection>(_DataFileLocation, _ProjectFiles, true, new Type[0]);
        }

        /// <summary>
        /// Removes the entry first. The file itself is deleted only for a relative name, which
        /// lives in the default project directory; rooted paths are left on disk. An unregistered
        /// name removes nothing, and File.Delete does not throw when the file is absent.
        /// </summary>
        internal void DeleteProjectFile(String projectFilePath)
        {
            ProjectFiles.Remove(projectFilePath);
            if (!Path.IsPathRooted(projectFilePath))
            {
                File.Delete(GetProjectFilePath(projectFilePath));
            }
        }

        /// <summary>
        /// The name must resolve to an existing file and must not already be registered with the
        /// same spelling, since Contains is case-sensitive.
        /// </summary>
        internal void AddFileName(String path)
        {
            //Files added through this method have a path that points to a 
            //valid local file that the FB Server uses for path references
            if (String.IsNullOrEmpty(path) || !File.Exists(ProjectFileManager.GetProjectFilePath(path)))
                throw new FileNotFoundException("The specified project file does not exist.", path);

            else if (ProjectFiles.Contains(path))
                throw new ApplicationException("The specified project file has already been added to the server");
            ProjectFileDef def = new ProjectFileDef(path);
            ProjectFiles.Add(def);
        }

        /// <summary>
        /// Writes the uploaded bytes to the resolved location, creating the default directory
        /// first; File.Create overwrites any file of the same name. The entry is added only after
        /// the write.
        /// </summary>
        internal void AddUploadedFile(string path, byte[] data)
        {
            if (!Directory.Exists(_DefaultProjectDirectory))
            {
                Directory.CreateDirectory(_DefaultProjectDirectory);    
            }
            using (FileStream fs = File.Create(ProjectFileManager.GetProjectFilePath(path)))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }

            //Add the project file name to our project files
            ProjectFileDef def = new ProjectFileDef(path);
            ProjectFiles.Add(def);
        }

        internal static byte[] GetProjectFile(String projectFilePath)
        {
            return File.ReadAllBytes(GetProjectFilePath(projectFilePath));
        }

        /// <summary>
        /// The new contents first go to a side file named after the original with ".new" appended.
        /// Only after that write completes is the original deleted and the side file moved into its
        /// place.
        /// </summary>
        internal static void UpdateProjectFile(String projectFilePath, byte[] data)
        {
            String originalFile = GetProjectFilePath(projectFilePath);
            String newFile = String.Format("{0}.new", GetProjectFilePath(projectFilePath));

            using (FileStream fs = File.OpenWrite(newFile))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }

            File.Delete(originalFile);
            File.Move(newFile, originalFile);
        }

        /// <summary>
        /// Rooted paths come back unchanged. A relative one is combined with the default directory
        /// and normalized, then must begin with that directory plus a separator, compared
        /// case-insensitively. For example, "Nightly.fbp" resolves inside it, while
        /// "..\FBProjectFiles.xml" normalizes to the application data folder and throws
        /// ArgumentException. The separator is appended so that a sibling folder such as
        /// ProjectFilesOld does not pass the prefix test.
        /// </summary>
        internal static string GetProjectFilePath(string projectFilePath)
        {
            if (Path.IsPathRooted(projectFilePath))
                return projectFilePath;

            string combinedPath = Path.Combine(_DefaultProjectDirectory, projectFilePath);
            string baseFullPath = Path.GetFullPath(_DefaultProjectDirectory);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                baseFullPath += Path.DirectorySeparatorChar;
            string combinedFullPath = Path.GetFullPath(combinedPath);
            if (!combinedFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("The project file path '{0}' is not inside the project files directory.", projectFilePath), "projectFilePath");
            return combinedFullPath;
        }
        /// <summary>
        /// Returns DateTime.MinValue for a file that does not exist.
        /// </summary>
        internal static DateTime GetLastModified(string path)
        {
            if (File.Exists(path))
            {
                FileInfo fileInfo = new FileInfo(path);
                return fileInfo.LastWriteTime;
            }
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Matches registered names case-insensitively and returns the registered spelling; an
        /// unmatched name comes back as given.
        /// </summary>
        internal String GetRealProjectFileName(string projectFileName)
        {
            if (ProjectFiles != null)
            {
                foreach(ProjectFileDef def in ProjectFiles)
                {
                    if (String.Equals(def.FileName, projectFileName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return def.FileName;
                    }
                }
            }
            return projectFileName;
        }
    }

    public class ProjectFilterCollection : System.Collections.ObjectModel.KeyedCollection<string, IProjectFilter>
    {
        protected override string GetKeyForItem(IProjectFilter item)
        {
            return item.Name;
        }
    }

    public static class ProjectFilterManager
    {
        private static readonly ProjectFilterCollection _Filters;

        /// <summary>
        /// Filter names become the keys, so each filter can be reached as Filters["Running"] and so
        /// on. A repeated name would throw here and fail type initialization.
        /// </summary>
        static ProjectFilterManager()
        {
            _Filters = new ProjectFilterCollection();
            _Filters.Add(new AllProjectsFilter());
            _Filters.Add(new PublicProjectFilter());
            _Filters.Add(new RunningProjectsFilter());
            _Filters.Add(new QueuedProjectsFilter());
            _Filters.Add(new IdleProjectsFilter());
            _Filters.Add(new LastBuildFailedFilter());
            _Filters.Add(new LastBuildSecceededFilter());
            _Filters.Add(new SpecificProjectFileFilter());
            _Filters.Add(new ProjectStartedByFilter());
            _Filters.Add(new ProjectGroupFilter());
        }

        public static ProjectFilterCollection Filters
        {
            get
            {
                return _Filters;
            }
        }
    }

    [Serializable]
    public class AllProjectsFilter : IProjectFilter
    {
        public AllProjectsFilter()
        {}

        /// <summary>
        /// Includes all projects
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // Accepts every project.
            return true;
        }

        /// <summary>
        /// Returns a short string description of the filter i.e. "All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "All";
            }
        }
    }

    [Serializable]
    public class RunningProjectsFilter : IProjectFilter
    {
        public RunningProjectsFilter()
        {
        }

        /// <summary>
        /// Returns a short string description of the filter i.e. All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "Running";
            }
        }

        #region IProjectFilter Members

        /// <summary>
        /// Determin whether the given project be included
        /// given the criteria
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // Based only on the runtime IsRunning flag.
            return Project.IsRunning == true;
        }
        #endregion
    }


    [Serializable]
    public class QueuedProjectsFilter : IProjectFilter
    {
        public QueuedProjectsFilter()
        {}

        /// <summary>
        /// Returns a short string description of the filter i.e. All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "Queued";
            }
        }

        #region IProjectFilter Members

        /// <summary>
        /// Determin whether the given project be included
        /// given the criteria
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // Asks the engine's build queue for a pending item with the project's name. Engine
            // must exist here, since it is used without a null check.
            return (ServerMain.Instance.Engine.Queue.FindNextBuildQueueItem(Project.Name) != null);
        }
        #endregion
    }


    [Serializable]
    public class IdleProjectsFilter : IProjectFilter
    {
        public IdleProjectsFilter()
        {}

        /// <summary>
        /// Returns a short string description of the filter i.e. All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "Idle";
            }
        }

        #region IProjectFilter Members

        /// <summary>
        /// Determin whether the given project be included
        /// given the criteria
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // The inverse of the running filter, so a queued project that is not running also
            // counts as idle.
            return Project.IsRunning == false;
        }
        #endregion
    }

    [Serializable]
    public class LastBuildFailedFilter : IProjectFilter
    {
        public LastBuildFailedFilter()
        {}

        /// <summary>
        /// Returns a short string description of the filter i.e. All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "Last Build Failed";
            }
        }

        #region IProjectFilter Members

        /// <summary>
        /// Determin whether the given project be included
        /// given the criteria
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // Only projects with a recorded last result can match; never-run projects and stats
            // without a result are excluded. Reading Stats may fetch statistics for each project
            // checked.
            if (Project.Stats != null)
            {
              if (Project.Stats.LastRunResult != null)
              {
                return (bool)!Project.Stats.LastRunResult;
              }
            }
        
            return false;
        }
        #endregion
    }

    [Serializable]
    public class LastBuildSecceededFilter : IProjectFilter
    {
        public LastBuildSecceededFilter()
        {}

        /// <summary>
        /// Returns a short string description of the filter i.e. All, Running Projects 28/09, etc.
        /// </summary>
        public String Name
        {
            get
            {
                return "Last Build Succeeded";
            }
        }

        #region IProjectFilter Members

        /// <summary>
        /// Determin whether the given project be included
        /// given the criteria
        /// </summary>
        public bool IncludeProject(ProjectDef Project)
        {
            // Mirrors the failed filter: true only when a recorded last result is true.
            if (Project.Stats != null)
            {
              if (Project.Stats.LastRunResult != null)
              {
                return (bool)Project.Stats.LastRunResult;
              }
            }
            return false;
        }
        #endregion
    }
}
