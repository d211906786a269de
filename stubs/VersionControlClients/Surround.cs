// Stand-in for the Surround SCM command-line client sscm.exe (outside program that can't be had).
// The repository ("-prepository") is the local folder of that name; without it the working folder
// (the current folder) is. Answers what the Surround trigger runs: "cc / [-r] -dFROM:TO ..." in
// sscm's CruiseControl layout ("total-N", then "<repository><file><version><action><date><comment>
// <user><email>" lines) and "get / ...", which copies the repository's files into the working folder.
using System;
using System.IO;
using System.Linq;

namespace VersionControlClients
{
    internal static class Surround
    {
        private const string DateFormat = "yyyyMMddHHmmss";

        public static int Run(string[] args)
        {
            string command = args.Length > 0 ? args[0] : string.Empty;
            if (command != "cc" && command != "get")
                throw new ClientException("Unknown command: " + command);
            string repository = Repository.Option(args, "-p");
            string folder = repository ?? Environment.CurrentDirectory;
            if (!Directory.Exists(folder))
                throw new ClientException("Repository does not exist: " + folder);
            bool recursive = args.Contains("-r");
            if (command == "get")
            {
                if (repository != null)
                    Repository.CopyTo(folder, Repository.Files(folder, recursive), Environment.CurrentDirectory);
                return 0;
            }
            string[] range = Repository.Option(args, "-d").Split(':');
            var changes = Repository.Changes(Repository.Files(folder, recursive),
                Repository.ParseDate(range[0], DateFormat), Repository.ParseDate(range[1], DateFormat).AddSeconds(1));
            Console.WriteLine("total-{0}", changes.Sum(c => c.Files.Count));
            foreach (Change change in changes)
            {
                foreach (string file in change.Files)
                {
                    string path = Path.GetDirectoryName(Repository.Relative(folder, file));
                    Console.WriteLine("<{0}><{1}><1><checkin><{2:" + DateFormat + "}><><{3}><>",
                        folder.TrimEnd('/') + (path.Length > 0 ? "/" + path : string.Empty), Path.GetFileName(file), change.Time, Repository.User);
                }
            }
            return 0;
        }
    }
}
