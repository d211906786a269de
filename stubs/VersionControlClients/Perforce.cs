// Stand-in for the Perforce command-line client p4.exe (outside program that can't be had). The
// depot is the folder named by P4ROOT (the Perforce server's root): "//depot/a/..." is the folder
// depot/a under it and all below, "//depot/a/*" its files only. Answers what the Perforce trigger
// runs: "-u user login", "changes -s submitted spec@from,@to ...", "describe -s N" and "sync".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VersionControlClients
{
    internal static class Perforce
    {
        private const string DateFormat = "yyyy/MM/dd:HH:mm:ss";

        public static int Run(string[] args)
        {
            string root = Environment.GetEnvironmentVariable("P4ROOT");
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                throw new ClientException("Perforce client error:\n\tConnect to server failed; check $P4PORT.\n\tNo server root (P4ROOT) at '" + root + "'.");
            int command = args.Length > 1 && args[0] == "-u" ? 2 : 0;
            string user = command == 2 ? args[1] : Environment.GetEnvironmentVariable("P4USER") ?? Repository.User;
            switch (args.Length > command ? args[command] : string.Empty)
            {
                case "login":
                    Console.In.ReadToEnd();
                    Console.WriteLine("User {0} logged in.", user);
                    return 0;
                case "changes":
                    foreach (string spec in args.Skip(command + 1).Where(a => a.Contains("@")))
                        Changes(root, spec, user);
                    return 0;
                case "describe":
                    Describe(root, long.Parse(args.Last()), user);
                    return 0;
                case "sync":
                    Console.WriteLine("File(s) up-to-date.");
                    return 0;
            }
            throw new ClientException("Unknown command.  Try 'p4 help' for info.");
        }

        private static void Changes(string root, string spec, string user)
        {
            // spec is "path@from,@to", where path may be empty (the whole depot).
            int at = spec.IndexOf('@');
            string path = spec.Substring(0, at);
            string[] range = spec.Substring(at + 1).Split(new[] { ",@" }, StringSplitOptions.None);
            IEnumerable<string> files = Files(root, path);
            if (files == null)
                throw new ClientException(spec + " - no such file(s).");
            DateTime until = Repository.ParseDate(range[1], DateFormat).AddSeconds(1);
            foreach (Change change in Repository.Changes(files, Repository.ParseDate(range[0], DateFormat), until))
                Console.WriteLine("Change {0} on {1:yyyy/MM/dd} by {2}@{3} ''", change.Id, change.Time, user, Client);
        }

        private static void Describe(string root, long id, string user)
        {
            DateTime time = DateTimeOffset.FromUnixTimeSeconds(id).LocalDateTime;
            List<Change> changes = Repository.Changes(Files(root, string.Empty), time, time.AddSeconds(1));
            if (changes.Count == 0)
                throw new ClientException(string.Format("{0} - no such changelist.", id));
            Console.WriteLine("Change {0} by {1}@{2} on {3:yyyy/MM/dd HH:mm:ss}\n\n\t\n\nAffected files ...\n", id, user, Client, time);
            foreach (string file in changes[0].Files)
                Console.WriteLine("... //{0}#1 edit", Repository.Relative(root, file));
            Console.WriteLine();
        }

        private static string Client
        {
            get { return Environment.GetEnvironmentVariable("P4CLIENT") ?? Environment.MachineName; }
        }

        /// <summary>The files a depot path names; null when it names nothing.</summary>
        private static IEnumerable<string> Files(string root, string path)
        {
            bool recursive = path.Length == 0 || path.EndsWith("/...");
            string local = Path.Combine(root, path.TrimStart('/'));
            if (path.EndsWith("/...") || path.EndsWith("/*"))
                local = local.Substring(0, local.LastIndexOf('/'));
            if (File.Exists(local))
                return new[] { local };
            return Directory.Exists(local) ? Repository.Files(local, recursive) : null;
        }
    }
}
