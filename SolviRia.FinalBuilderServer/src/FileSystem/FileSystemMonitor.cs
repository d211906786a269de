using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using SolviRia.FinalBuilderServer.Triggers.Output;

namespace SolviRia.FinalBuilderServer.FileSystem
{
    /// <summary>
    /// Watches one folder or file pattern and records changes until Reset; only the path,
    /// recursion, changed flag, change types and last change time survive serialization.
    /// </summary>
    [Serializable]
    class FileSystemMonitor : ISerializable, IDisposable
    {
        private readonly bool _recursive;
        /// <summary>
        /// Last write time per path, used to drop repeated Changed events that report the same
        /// timestamp.
        /// </summary>
        private Dictionary<string, DateTime> _changeCache;

        public List<FileModificationItem> Modifications { get; private set; }
        private FileSystemWatcher watcher;
        private readonly string completeFilePath;

        //timestamp at which the file was last changed
        private DateTime lastChange;

        //has this file changed since the last call to IsChanged
        private bool changed;

        private WatcherChangeTypes _changes;
        private bool needScanFilesystem;

        /// <summary>
        /// Creates a new file system monitor which works out if the filesystem has changed.
        /// </summary>
        /// <param name="filePath">Path to monitor. can be a directory or a a fully qualified path - including wildcards.</param>
        /// <param name="recurse">True - also monitor for changes in all sub folders</param>
        public FileSystemMonitor(string filePath, bool recurse)
        {
            _recursive = recurse;
            completeFilePath = filePath;
            CreateWatcher();
        }

        /// <summary>
        /// Unhooks every handler before disposing so a recreated watcher never leaves the old one
        /// raising events into this instance.
        /// </summary>
        private void CleanupWatcher()
        {
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Changed -= new FileSystemEventHandler(OnChanged);
                watcher.Created -= new FileSystemEventHandler(OnChanged);
                watcher.Deleted -= new FileSystemEventHandler(OnChanged);
                watcher.Renamed -= new RenamedEventHandler(watcher_Renamed);
                watcher.Error -= new ErrorEventHandler(watcher_Error);
                watcher.Dispose();
                watcher = null;
            }
        }

        private void CreateWatcher()
        {
            string path;
            string filter;


            CleanupWatcher();

            // An existing directory is watched with "*"; anything else is split into folder and
            // file pattern, so "C:\src\*.cs" watches "C:\src" with filter "*.cs".
            if (Directory.Exists(completeFilePath))
            {
                path = completeFilePath;
                filter = "*";
            }
            else
            {
                path = Path.GetDirectoryName(completeFilePath);
                filter = Path.GetFileName(completeFilePath);
            }

            watcher = new FileSystemWatcher(path, filter);
            // A new watcher starts with an empty cache, so the first Changed event after
            // recreation is never treated as a duplicate.
            _changeCache = new Dictionary<string, DateTime>();

            watcher.IncludeSubdirectories = _recursive;
            watcher.Changed += new FileSystemEventHandler(OnChanged);
            watcher.Created += new FileSystemEventHandler(OnChanged);
            watcher.Deleted += new FileSystemEventHandler(OnChanged);
            watcher.Renamed += new RenamedEventHandler(watcher_Renamed);
            watcher.Error += new ErrorEventHandler(watcher_Error);
            watcher.NotifyFilter = NotifyFilters.FileName |
                                   NotifyFilters.DirectoryName |
                                   NotifyFilters.Attributes |
                                   NotifyFilters.LastWrite |
                                   NotifyFilters.CreationTime |
                                   NotifyFilters.Security;
            watcher.EnableRaisingEvents = true;
            // Clears pending state so changes seen before this watcher existed are not reported.
            Reset();
        }

        private void watcher_Renamed(object sender, RenamedEventArgs e)
        {
            // The old name is dropped from the cache and the new name is then handled like any
            // other change.
            RemoveCacheEntry(e.OldFullPath);
            OnChanged(sender, e);
        }

        private void SetCacheEntry(string path)
        {
            if (_changeCache == null)
            {
                return;
            }
            var modifiedDate = GetModifiedDate(path);
            if (!modifiedDate.HasValue)
            {
                return;
            }
            if (_changeCache.ContainsKey(path))
            {
                _changeCache[path] = modifiedDate.Value;
                return;
            }
            _changeCache.Add(path, modifiedDate.Value);
        }

        private void RemoveCacheEntry(string path)
        {
            if (_changeCache == null)
            {
                return;
            }
            _changeCache.Remove(path);
        }

        /// <summary>
        /// Returns null when the path no longer exists or cannot be read; a path ending in a
        /// separator is treated as a directory.
        /// </summary>
        private static DateTime? GetModifiedDate(string path)
        {
            DateTime? modifiedDate = null; //safety

            try
            {
                if (string.IsNullOrEmpty(Path.GetFileName(path)))
                {
                    //directory
                    if (Directory.Exists(path))
                    {
                        modifiedDate = Directory.GetLastWriteTime(path);
                    }
                }
                else
                {
                    //file
                    if (File.Exists(path))
                    {
                        modifiedDate = File.GetLastWriteTime(path);
                    }
                }
            }
            catch
            {
                return null;
            }
            return modifiedDate;
        }

        /// <summary>
        /// Deals with the fact that on 32-bit x86 machines, .NET sends multiple events for the same change made to a file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsDuplicateEntry(string path)
        {
            var modifiedDate = GetModifiedDate(path);
            if ((modifiedDate.HasValue) && (_changeCache != null) && (_changeCache.ContainsKey(path)))
            {
                var cachedDate = _changeCache[path];
                return (modifiedDate.Value == cachedDate);
            }
            return false;
        }

        private void watcher_Error(object sender, ErrorEventArgs e)
        {
            //something went wrong
            changed = true;
            // An error is reported as a change so a build is not silently missed.
            lastChange = DateTime.Now;
            var exception = e.GetException() as Win32Exception;
            if (exception != null)
            {
                // Error code 56 leaves the watcher in place; any other Win32 error drops it and
                // IsChanged rebuilds it on the next call.
                if (exception.NativeErrorCode != 56)
                {
                    watcher.Dispose();
                    watcher = null;
                }
            }
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            //removed entries from the cache
            if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                RemoveCacheEntry(e.FullPath);
            }

            //if we're dealing with a duplicate then drop everything
            if ((e.ChangeType == WatcherChangeTypes.Changed) && (IsDuplicateEntry(e.FullPath)))
            {
                return;
            }
            //otherwise add the file to the list of changed files
            changed = true;
            // Change types accumulate as flags until Reset, e.g. a Created then a Deleted yields
            // Created | Deleted.
            _changes |= e.ChangeType;
            lastChange = DateTime.Now;
            SetCacheEntry(e.FullPath);  //add entry to change cache
            
            //save changed files, to be used later 

            var item = new FileModificationItem(e.FullPath); //Track the file that changed
            item.SetAttributeValue(FileModificationItemAttribute.Action, string.Format("{0}",e.ChangeType)); // Track which event occurred and the fact that it has happened
            // Skips items that List.Contains considers equal to one already recorded.
            if (!Modifications.Contains(item)) //Only add it if it hasn't already been logged
                Modifications.Add(item);

        }

        public string FilePath
        {
            get { return completeFilePath; }
        }

        public bool Recursive
        {
            // Throws while the watcher has been dropped after an error and not yet recreated.
            get { return watcher.IncludeSubdirectories; }
        }

        /// <summary>
        /// Reports and returns whether anything changed since the last Reset; the state is kept, so
        /// repeated calls return the same result until Reset.
        /// </summary>
        public bool IsChanged(out WatcherChangeTypes changes)
        {
            changes = 0;

            //if something weird happens you can end up with a deleted watcher
            if (watcher == null)
            {
                // After a dropped watcher it is rebuilt, keeping any change already recorded.
                var wasChanged = changed;
                var pendingChanges = _changes;
                var pendingModifications = Modifications;
                CreateWatcher();
                changed = wasChanged;
                _changes = pendingChanges;
                Modifications = pendingModifications;
            }

            //If it doesn't have a CHANGE then
            if ((!changed) && (needScanFilesystem))
            {
                var lastModified = GetLastModified();

                if (lastModified > lastChange)
                {
                    lastChange = lastModified;
                    changed = true;
                }
            }
            // The scan runs at most once per deserialization.
            needScanFilesystem = false;

            if (changed)
            {
                changes = _changes;

            }

            return changed;
        }

        public void Reset()
        {
            changed = false;
            _changes = 0;
            needScanFilesystem = false;
            Modifications = new List<FileModificationItem>();
        }

        /// <summary>
        /// Determines the date time that the entrire watched directory was last modified (Doesn't take into account directory changes i.e. file rename)
        /// </summary>
        /// <returns></returns>
        private DateTime GetLastModified()
        {

            string filter;
            if (!string.IsNullOrEmpty(watcher.Filter))
                filter = watcher.Filter;
            else
                filter = "*.*";

            // Throws if the watched folder has been removed.
            string[] files = Directory.GetFiles(watcher.Path, filter, watcher.IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

            DateTime lastWrite = DateTime.MinValue;

            foreach (string filename in files)
            {
                DateTime myWrite = File.GetLastWriteTime(filename);
                if (myWrite > lastWrite)
                    lastWrite = myWrite;
            }

            return lastWrite;

        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilePath", completeFilePath);
            info.AddValue("Recursive", watcher.IncludeSubdirectories);
            info.AddValue("Changed", changed);
            info.AddValue("Changes", _changes);
            info.AddValue("LastChange", lastChange);
        }

        /// <summary>
        /// Rebuilding through the main constructor creates a fresh watcher; Reset inside it clears
        /// state, so the saved values are applied afterwards.
        /// </summary>
        protected FileSystemMonitor(SerializationInfo information, StreamingContext context)
            : this(information.GetString("FilePath"), information.GetBoolean("Recursive"))
        {
            changed = information.GetBoolean("Changed");
            _changes = (WatcherChangeTypes)information.GetValue("Changes", typeof(WatcherChangeTypes));
            lastChange = information.GetDateTime("LastChange");
            needScanFilesystem = !changed;
        }

        #region IDisposable Members

        public void Dispose()
        {
            CleanupWatcher();
        }

        #endregion
    }
}
