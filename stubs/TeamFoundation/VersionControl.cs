// Stand-in for Microsoft.TeamFoundation.VersionControl.Client (Team Foundation version-control client,
// outside code that can't be had). Server paths "$/a/b" name folders under the repository folder;
// history is the files written after the given date, one changeset per second of write time
// (id = Unix seconds, committer = the connected user); a get copies the files into the workspace
// folder, which the workspace name names. Only the members the Team Foundation helper (001) calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    /// <summary>
    /// Server paths map to folders under the server's root folder, and both QueryHistory and
    /// Workspace.Get read files through ListFiles, so a path naming a file yields just that file,
    /// while a folder yields its files, going into subfolders only with RecursionType.Full.
    /// </summary>
    public enum RecursionType { None, Full }

    public enum ChangeType { Edit }

    public enum GetOptions { None }

    public class VersionSpec
    {
        public static readonly VersionSpec Latest = new VersionSpec();
    }

    public class DateVersionSpec : VersionSpec
    {
        public DateVersionSpec(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }

    public class Item
    {
        public string ServerItem { get; internal set; }
    }

    public class Change
    {
        public ChangeType ChangeType { get; internal set; }
        public Item Item { get; internal set; }
    }

    public class Changeset
    {
        public int ChangesetId { get; internal set; }
        public DateTime CreationDate { get; internal set; }
        public string Committer { get; internal set; }
        public string Comment { get; internal set; }
        public Change[] Changes { get; internal set; }
    }

    public class GetRequest
    {
        /// <summary>
        /// The version spec is dropped, so a get copies the files as they are now on disk, whereas
        /// the real GetRequest fetches the version it names.
        /// </summary>
        public GetRequest(string itemPath, RecursionType recursionType, VersionSpec versionSpec)
        {
            ItemPath = itemPath;
            RecursionType = recursionType;
        }

        internal string ItemPath { get; }
        internal RecursionType RecursionType { get; }
    }

    public class VersionControlServer
    {
        internal VersionControlServer(TeamFoundationServer server)
        {
            TeamFoundationServer = server;
        }

        public TeamFoundationServer TeamFoundationServer { get; }

        /// <summary>Newest first; only a DateVersionSpec lower bound is honoured.</summary>
        public System.Collections.IEnumerable QueryHistory(string path, VersionSpec version, int deletionId,
            RecursionType recursion, string user, VersionSpec versionFrom, VersionSpec versionTo, int maxCount,
            bool includeChanges, bool slotMode)
        {
            DateVersionSpec from = versionFrom as DateVersionSpec;
            bool utc = from != null && from.Date.Kind == DateTimeKind.Utc;
            string committer = TeamFoundationServer.AuthenticatedUserName;
            return ListFiles(path, recursion)
                .Select(f => new { File = f, Time = utc ? File.GetLastWriteTimeUtc(f) : File.GetLastWriteTime(f) })
                .Where(f => from == null || f.Time > from.Date)
                .GroupBy(f => new DateTimeOffset(f.Time).ToUnixTimeSeconds())
                .OrderByDescending(g => g.Key)
                .Take(maxCount > 0 ? maxCount : int.MaxValue)
                .Select(g => new Changeset
                {
                    ChangesetId = (int)g.Key,
                    CreationDate = g.Max(f => f.Time),
                    Committer = committer,
                    Comment = string.Empty,
                    Changes = includeChanges
                        ? g.Select(f => new Change { ChangeType = ChangeType.Edit, Item = new Item { ServerItem = ToServerPath(f.File) } }).ToArray()
                        : new Change[0]
                })
                .ToList();
        }

        /// <summary>
        /// The owner is ignored and the name is taken as a local folder, unlike the real call,
        /// which looks up a registered workspace by name and owner.
        /// </summary>
        public Workspace GetWorkspace(string name, string owner)
        {
            if (!Directory.Exists(name))
                throw new DirectoryNotFoundException("Workspace folder not found: " + name);
            return new Workspace(this, name);
        }

        internal string ToLocalPath(string serverPath)
        {
            string relative = serverPath.TrimStart('$').Trim('/', '\\');
            return Path.Combine(TeamFoundationServer.RootFolder, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        internal string ToServerPath(string localPath)
        {
            string root = Path.GetFullPath(TeamFoundationServer.RootFolder).TrimEnd(Path.DirectorySeparatorChar);
            return "$" + Path.GetFullPath(localPath).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        internal IEnumerable<string> ListFiles(string serverPath, RecursionType recursion)
        {
            string local = ToLocalPath(serverPath);
            if (File.Exists(local))
                return new[] { local };
            if (!Directory.Exists(local))
                throw new DirectoryNotFoundException("No such item: " + serverPath);
            return Directory.GetFiles(local, "*",
                recursion == RecursionType.Full ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }
    }

    public class Workspace
    {
        private readonly VersionControlServer _server;
        private readonly string _folder;

        internal Workspace(VersionControlServer server, string folder)
        {
            _server = server;
            _folder = folder;
        }

        /// <summary>Copies the requested files into the workspace folder, keeping their server paths.</summary>
        public void Get(GetRequest request, GetOptions options)
        {
            foreach (string file in _server.ListFiles(request.ItemPath, request.RecursionType))
            {
                string target = Path.Combine(_folder, _server.ToServerPath(file).TrimStart('$', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
