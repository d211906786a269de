/*
 * Runs the Team Foundation helper executable as a separate process against a temporary folder tree
 * and checks its exit code and standard output. Each test instance gets its own root holding a
 * repo/Proj folder and a ws workspace folder, and Dispose deletes the whole root. The tests write
 * files into repo/Proj with chosen last-write times, and those times decide what the helper
 * reports as changes since the given date. Run builds a quoted command line and starts the
 * executable directly, or through mono when the tests run on Mono.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FinalBuilderServer.Tests.TeamFoundation
{
    /// <summary>The Team Foundation helper exe as the Team System trigger runs it, against a local repository folder.</summary>
    public class TeamFoundationHelperTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "tfs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The since-date argument is one hour ago, taken through DateTime.ToBinary and written as
        /// a decimal string. Files last written two hours ago fall before it.
        /// </summary>
        private readonly string _since = DateTime.UtcNow.AddHours(-1).ToBinary().ToString();

        public TeamFoundationHelperTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "repo", "Proj"));
            Directory.CreateDirectory(Path.Combine(_root, "ws"));
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private int Run(out string output, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FinalBuilderServer.TeamFoundation.exe");
            // Each argument is wrapped in double quotes so that paths with spaces stay whole, e.g.
            // a and b become "a" "b".
            string line = "\"" + string.Join("\" \"", args) + "\"";
            // The Mono.Runtime type exists only when running on Mono, and there the executable has
            // to be passed to mono as its first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + line : line)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot stall the child while the test waits for it to exit.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private string Write(string name, DateTime time)
        {
            string file = Path.Combine(_root, "repo", "Proj", name);
            File.WriteAllText(file, name);
            File.SetLastWriteTimeUtc(file, time);
            return file;
        }

        [Fact]
        public void ReportsChangedFileAndGetsLatest()
        {
            Write("old.txt", DateTime.UtcNow.AddHours(-2));
            Write("new.txt", DateTime.UtcNow);
            string output;
            // Exit code 1 means changes were found. Only the new file is listed, with the given
            // user, and because a workspace folder is passed, the file is also fetched into
            // ws/Proj.
            int exit = Run(out output, Path.Combine(_root, "repo"), "$/Proj", _since, "True", "True", Path.Combine(_root, "ws"), "alice", "pwd");
            Assert.Equal(1, exit);
            Assert.Contains("<change version=", output);
            Assert.Contains("user=\"alice\"><files><file action=\"Edit\">$/Proj/new.txt</file></files>", output);
            Assert.DoesNotContain("old.txt", output);
            Assert.True(File.Exists(Path.Combine(_root, "ws", "Proj", "new.txt")));
        }

        [Fact]
        public void ReportsEveryChangesetSinceTheDate()
        {
            Write("first.txt", DateTime.UtcNow.AddMinutes(-20));
            Write("second.txt", DateTime.UtcNow.AddMinutes(-10));
            string output;
            // Both files fall after the since date, and both appear in the output.
            Assert.Equal(1, Run(out output, Path.Combine(_root, "repo"), "$/Proj", _since, "True", "False"));
            Assert.Contains("$/Proj/first.txt", output);
            Assert.Contains("$/Proj/second.txt", output);
        }

        [Fact]
        public void NoChangeSinceDateExitsZero()
        {
            Write("old.txt", DateTime.UtcNow.AddHours(-2));
            string output;
            // The repository is given as a file URI this time; the only file is older than the
            // since date, so the exit code is 0.
            Assert.Equal(0, Run(out output, new Uri(Path.Combine(_root, "repo")).AbsoluteUri, "$/Proj", _since, "True", "False"));
            Assert.Contains("No changes.", output);
        }

        [Fact]
        public void BadArgumentsOrPathExitTwo()
        {
            string output;
            // Too few arguments and an unknown server path both give exit code 2, each with its
            // own message.
            Assert.Equal(2, Run(out output, Path.Combine(_root, "repo"), "$/Proj"));
            Assert.Contains("Invalid Arguments", output);
            Assert.Equal(2, Run(out output, Path.Combine(_root, "repo"), "$/Missing", _since, "True", "False"));
            Assert.Contains("Failed to query history", output);
        }
    }
}
