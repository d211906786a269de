using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FinalBuilderServer.Tests.Triggers;
using SolviRia.FinalBuilderServer.Build.Triggers;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers;
using SolviRia.FinalBuilderServer.Triggers.Output;
using Xunit;

namespace FinalBuilderServer.Tests.VersionControl
{
    /// <summary>
    /// Each version-control trigger on the running build service, against a repository made here: a
    /// file that only the exclude filter covers fires nothing, a change fires a build whose trigger
    /// output lists the changed file, and the trigger on a wrong repository path logs its error.
    /// </summary>
    [Collection("Services")]
    public class VersionControlTriggerTests : TriggerTestBase
    {
        private readonly string _name = "Repo" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public VersionControlTriggerTests()
        {
            _folder = Path.Combine(BuildServiceFixture.DataFolder, "vcs", _name);
            Directory.CreateDirectory(_folder);
        }

        private static string Tool(string name)
        {
            return Path.Combine(VersionControlTools.Folder("tools"), name);
        }

        private string Missing
        {
            get { return _folder + "-missing"; }
        }

        /// <summary>Writes a file of the folder, as a change dropped into a stand-in's repository.</summary>
        private static string Drop(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, file + " " + Guid.NewGuid());
            return path;
        }

        private bool Logged(string project, string text)
        {
            return Log(project).Any(message => message.Contains(text));
        }

        private BuildHistoryDef[] Builds(string project)
        {
            return Server.GetBuildHistory(project, false, 1, 50).Items.ToArray();
        }

        private static T Watch<T>(T trigger, string name) where T : BaseVersionControlTrigger
        {
            trigger.Name = name;
            trigger.PollingInterval = Polling;
            trigger.ExcludeFiles = "*.log";
            trigger.VerboseLogging = true;
            trigger.Active = true;
            return trigger;
        }

        /// <summary>
        /// Adds a project with the trigger, commits a file the filter excludes, then a change, and
        /// checks the build and its trigger output; then the trigger on the wrong path and its error.
        /// </summary>
        private void Check<T>(Func<string, T> trigger, string repository, string wrongPath, Action<string> commit, string error) where T : BaseVersionControlTrigger
        {
            string project = "Vcs" + typeof(T).Name, file = _folder + ".fbp7";
            File.WriteAllText(file, "action Compile\n");
            Server.AddProject(Token, project, "", "Triggers", file, false, true, 10, false, 0, "", "");
            try
            {
                T watch = Watch(trigger(repository), "Watch");
                Server.AddTrigger(Token, project, watch);
                commit("notes.log");
                Assert.True(WaitUntil(() => Logged(project, "which were all excluded")), "the excluded file was not seen");
                Assert.Empty(Builds(project));
                commit("src/Main.cs");
                Assert.True(WaitUntil(() => Builds(project).Length > 0 && !Server.GetProject(Token, project).IsRunning), "no build");
                FileModificationItem[] items = Server.GetTriggerOutputFromLog(project, Builds(project).Last().BuildID);
                Assert.Contains(items, item => item.Name.EndsWith("src/Main.cs"));
                Assert.DoesNotContain(items, item => item.Name.EndsWith(".log"));
                // One trigger at a time: Mono's file registry, where most of them find their client, is
                // not safe for use from two threads.
                Server.DeleteTrigger(Token, project, watch.TriggerID);
                Server.AddTrigger(Token, project, Watch(trigger(wrongPath), "Wrong"));
                Assert.True(WaitUntil(() => Logged(project, error)), "no error");
            }
            finally
            {
                Server.DeleteProject(Token, project);
            }
        }

        private void Command(string program, string arguments, string folder = null)
        {
            VersionControlTools.Run(program, arguments, folder ?? _folder, "BRZ_EMAIL", "Tester <tester@example.org>");
        }

        [Fact]
        public void Git()
        {
            Command("git", "init -q");
            // An empty repository has no log; the first commit is older than what the trigger asks for.
            Command("bash", "-c \"GIT_AUTHOR_DATE=2000-01-01T00:00:00 GIT_COMMITTER_DATE=2000-01-01T00:00:00 git -c user.name=Tester -c user.email=t@example.org commit -q --allow-empty -m start\"");
            Check(path => new GitTrigger { InstallDirectory = Tool("git"), LocalRepository = path }, _folder, Missing, file =>
            {
                Drop(_folder, file);
                Command("git", "add -A");
                Command("git", "-c user.name=Tester -c user.email=t@example.org commit -q -m \"Add " + file + "\"");
            }, "The repository location specified does not exist");
        }

        /// <summary>
        /// With update from the remote, the trigger pulls before it reads the log: a change that
        /// only its pull brings fires the build, though the repository's own newest commit holds
        /// only an excluded file.
        /// </summary>
        [Fact]
        public void GitPullsTheRemoteBeforeReadingTheLog()
        {
            string remote = _folder + "-remote", other = _folder + "-other";
            Command("git", "init -q --bare \"" + remote + "\"");
            Command("git", "clone -q \"" + remote + "\" .");
            Drop(_folder, "notes.log");
            Command("git", "add -A");
            Command("git", "-c user.name=Tester -c user.email=t@example.org commit -q -m notes");
            Command("git", "push -q -u origin HEAD");
            Command("git", "clone -q \"" + remote + "\" \"" + other + "\"");
            Drop(other, "src/Main.cs");
            Command("git", "add -A", other);
            Command("git", "-c user.name=Tester -c user.email=t@example.org commit -q -m main", other);
            Command("git", "push -q", other);
            AddProject("VcsGitPull");
            Server.AddTrigger(Token, "VcsGitPull", Watch(new GitTrigger { InstallDirectory = Tool("git"), LocalRepository = _folder, UpdateFromRemoteRepo = true, RemoteRepository = "origin" }, "Watch"));
            Assert.True(WaitUntil(() => Built("VcsGitPull") != null), "no build");
            Assert.Contains(Server.GetTriggerOutputFromLog("VcsGitPull", Built("VcsGitPull").BuildID), item => item.Name.EndsWith("src/Main.cs"));
        }

        [Fact]
        public void Subversion()
        {
            string repository = Path.Combine(_folder, "repository"), workingCopy = Path.Combine(_folder, "wc");
            Command("svnadmin", "create repository");
            Command("svn", "checkout -q file://" + repository + " wc");
            Check(path => new SubversionTrigger { SvnExecutable = "/usr/bin/svn", Method = SubversionTrigger.SvnMethod.FILE, SvnPath = path }, repository, Missing, file =>
            {
                Drop(workingCopy, file);
                Command("svn", "add -q --force .", workingCopy);
                Command("svn", "commit -q -m \"Add " + file + "\"", workingCopy);
            }, "svn.exe failed with exit code 1");
        }

        [Fact]
        public void Mercurial()
        {
            Command("hg", "init");
            Check(path => new MercurialTrigger { ExecutablePath = "/usr/bin/hg", Repository = path }, _folder, Missing, file =>
            {
                Drop(_folder, file);
                Command("hg", "commit -q -A -u Tester -m \"Add " + file + "\"");
            }, "Could not run process to query trigger state");
        }

        /// <summary>
        /// With update on trigger, a change pushed into the repository from a clone moves the
        /// repository's working copy to the new tip when the trigger fires.
        /// </summary>
        [Fact]
        public void MercurialUpdatesTheWorkingCopyWhenItFires()
        {
            string clone = _folder + "-clone";
            Command("hg", "init");
            Drop(_folder, "start.txt");
            Command("hg", "commit -q -A -u Tester -d \"2000-01-01 00:00:00\" -m start");
            Command("hg", "clone -q \"" + _folder + "\" \"" + clone + "\"");
            AddProject("VcsHgUpdate");
            Server.AddTrigger(Token, "VcsHgUpdate", Watch(new MercurialTrigger { ExecutablePath = "/usr/bin/hg", Repository = _folder, IsUpdateOnTrigger = true }, "Watch"));
            Drop(clone, "src/Main.cs");
            Command("hg", "commit -q -A -u Tester -m \"Add src/Main.cs\"", clone);
            Command("hg", "push -q \"" + _folder + "\"", clone);
            Assert.True(WaitUntil(() => File.Exists(Path.Combine(_folder, "src/Main.cs"))), "the working copy was not updated");
        }

        [Fact]
        public void Bazaar()
        {
            Command("brz", "init -q");
            // Outside this checkout: Breezy reads a path inside a Git working tree as part of it.
            Check(path => new BazaarTrigger { ExecutablePath = "/usr/bin/brz", Repository = path }, _folder, "/" + _name + "-missing", file =>
            {
                Drop(_folder, file);
                Command("brz", "add -q");
                Command("brz", "commit -q -m \"Add " + file + "\"");
            }, "The output from Bazaar was not in the format expected");
        }

        [Fact]
        public void Perforce()
        {
            string depot = Path.Combine(VersionControlTools.Folder("repos/perforce"), "depot", _name);
            Check(path => new PerforceTrigger { Server = "localhost:1666", Filespec = path }, "//depot/" + _name + "/...", "//depot/missing/...",
                file => Drop(depot, file), "p4.exe exited with error code 1");
        }

        /// <summary>
        /// Git, Subversion, Mercurial and Perforce triggers polling at once, each starting its client
        /// (the Git and Perforce triggers set variables of the service's own environment): the service
        /// keeps running and each trigger fires a build for its change.
        /// </summary>
        [Fact]
        public void SeveralTriggersPollingAtOnce()
        {
            string git = Path.Combine(_folder, "git"), svn = Path.Combine(_folder, "svn"), workingCopy = Path.Combine(_folder, "wc"), hg = Path.Combine(_folder, "hg");
            string depot = Path.Combine(VersionControlTools.Folder("repos/perforce"), "depot", _name);
            Directory.CreateDirectory(git);
            Directory.CreateDirectory(hg);
            Directory.CreateDirectory(depot);
            Command("git", "init -q", git);
            Command("bash", "-c \"GIT_AUTHOR_DATE=2000-01-01T00:00:00 GIT_COMMITTER_DATE=2000-01-01T00:00:00 git -c user.name=Tester -c user.email=t@example.org commit -q --allow-empty -m start\"", git);
            Command("svnadmin", "create svn");
            Command("svn", "checkout -q file://" + svn + " wc");
            Command("hg", "init", hg);
            var triggers = new Dictionary<string, BaseVersionControlTrigger>
            {
                { "TogetherGit", new GitTrigger { InstallDirectory = Tool("git"), LocalRepository = git } },
                { "TogetherSvn", new SubversionTrigger { SvnExecutable = "/usr/bin/svn", Method = SubversionTrigger.SvnMethod.FILE, SvnPath = svn } },
                { "TogetherHg", new MercurialTrigger { ExecutablePath = "/usr/bin/hg", Repository = hg } },
                { "TogetherP4", new PerforceTrigger { Server = "localhost:1666", Filespec = "//depot/" + _name + "/..." } },
            };
            foreach (var trigger in triggers)
            {
                AddProject(trigger.Key);
                Server.AddTrigger(Token, trigger.Key, Watch(trigger.Value, "Together"));
            }
            Thread.Sleep(2 * Polling);

            Drop(git, "git.cs");
            Command("git", "add -A", git);
            Command("git", "-c user.name=Tester -c user.email=t@example.org commit -q -m git", git);
            Drop(workingCopy, "svn.cs");
            Command("svn", "add -q --force .", workingCopy);
            Command("svn", "commit -q -m svn", workingCopy);
            Drop(hg, "hg.cs");
            Command("hg", "commit -q -A -u Tester -m hg", hg);
            Drop(depot, "p4.cs");

            foreach (string project in triggers.Keys)
            {
                Assert.True(WaitUntil(() => Builds(project).Length > 0 && !Server.GetProject(Token, project).IsRunning), "no build of " + project);
                Assert.Single(Server.GetTriggerOutputFromLog(project, Builds(project).Last().BuildID), item => item.Name.EndsWith(".cs"));
            }
        }

        [Fact]
        public void AccuRev()
        {
            // The trigger asks for the history from 2 s after its last check.
            Check(path => new AccurevTrigger { Depot = path, Stream = "main" }, _folder, Missing, file =>
            {
                Thread.Sleep(2000);
                Drop(_folder, file);
            }, "Accurev.exe returned exit code 1. Unknown depot");
        }

        [Fact]
        public void StarTeam()
        {
            // History dates are to the second, and the trigger takes those after its last check.
            Check(path => new StarTeamTrigger { Server = "localhost", Port = 49201, Username = "tester", ProjectPath = path }, _folder, Missing, file =>
            {
                Thread.Sleep(1000);
                Drop(_folder, file);
            }, "StarTeam Client failed with exit code 1");
        }

        [Fact]
        public void Surround()
        {
            Check(path => new SurroundTrigger { Repository = path, Recursive = true }, _folder, Missing,
                file => Drop(_folder, file), "Surround failed with exit code 1");
        }

        [Fact]
        public void Vault()
        {
            Check(path => new VaultTrigger { Host = "localhost", Repository = _folder, RepositoryPath = path, Recursive = true }, "$/", "$/missing",
                file => Drop(_folder, file), "Vault failed due to an error condition");
        }

        [Fact]
        public void Plastic()
        {
            Directory.CreateDirectory(Path.Combine(_folder, ".plastic"));
            Directory.CreateDirectory(Missing);
            Check(path => new PlasticSCMTrigger { ExecutablePath = Tool("cm.exe"), Workspace = path }, _folder, Missing,
                file => Drop(_folder, file), "is not in a workspace");
            Directory.Delete(Missing);
        }

        /// <summary>A changed path holding an ampersand is reported, not taken for broken output.</summary>
        [Fact]
        public void PlasticPathWithAnAmpersand()
        {
            Directory.CreateDirectory(Path.Combine(_folder, ".plastic"));
            AddProject("VcsPlasticAmpersand");
            Server.AddTrigger(Token, "VcsPlasticAmpersand", Watch(new PlasticSCMTrigger { ExecutablePath = Tool("cm.exe"), Workspace = _folder }, "Watch"));
            Drop(_folder, "R&D/Main.cs");
            Assert.True(WaitUntil(() => Builds("VcsPlasticAmpersand").Length > 0 && !Server.GetProject(Token, "VcsPlasticAmpersand").IsRunning), "no build");
            Assert.Contains(Server.GetTriggerOutputFromLog("VcsPlasticAmpersand", Builds("VcsPlasticAmpersand").Last().BuildID), item => item.Name.EndsWith("R&D/Main.cs"));
        }

        [Fact]
        public void SourceSafe()
        {
            string project = Path.Combine(VersionControlTools.Folder("repos/sourcesafe"), "data", _name);
            Directory.CreateDirectory(project);
            Check(path => new VssTrigger { Username = "admin", Recursive = true, Project = path }, "$/" + _name, "$/missing",
                file => Drop(project, file), "is not an existing filename or project");
            // ss.exe ran with its UI language switched in the user's hive of Mono's file registry.
            Assert.True(Directory.Exists(VersionControlTools.Folder("registry/Users/" + Environment.UserName.ToLowerInvariant() + "/software/microsoft/sourcesafe")));
        }

        [Fact]
        public void TeamSystem()
        {
            string project = Path.Combine(_folder, "Proj");
            Directory.CreateDirectory(project);
            Check(path => new VsTsTrigger { ServerName = _folder, SourceControlPath = path, Recursive = true }, "$/Proj", "$/Missing",
                file => Drop(project, file), "Failed to query history");
        }
    }
}
