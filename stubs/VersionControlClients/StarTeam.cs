// Stand-in for the StarTeam command-line client stcmd.exe (outside program that can't be had). The
// project path in "-p user:password@server:port/path" is the local folder standing for the view; a
// file's history is one revision at its write time. Answers what the StarTeam trigger runs:
// "hist -nologo -x [-is] [-fp dir|-rp dir] [-filter IO] -p ... pattern" in stcmd's history layout,
// and "co ... -p ... pattern", which copies the files into the working folder.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace VersionControlClients
{
    internal static class StarTeam
    {
        public static int Run(string[] args)
        {
            string command = args.Length > 0 ? args[0] : string.Empty;
            if (command != "hist" && command != "co")
                throw new ClientException("Unknown command: " + command);
            // "user:password@server:port/path": the path starts at the first "/" after the "@".
            string view = Repository.Option(args, "-p") ?? string.Empty;
            int slash = view.IndexOf('/', view.LastIndexOf('@') + 1);
            string folder = slash < 0 ? string.Empty : view.Substring(slash);
            if (!Directory.Exists(folder))
                throw new ClientException("The view " + view.Substring(view.LastIndexOf('@') + 1) + " could not be found.");
            string workingDir = Repository.Option(args, "-fp") ?? Repository.Option(args, "-rp") ?? folder;
            bool recursive = args.Contains("-is");
            string pattern = args.Last();
            if (command == "co")
            {
                Repository.CopyTo(folder, Repository.Files(folder, recursive, pattern), workingDir);
                return 0;
            }
            string parent = Path.GetDirectoryName(folder.TrimEnd('/')) ?? folder;
            foreach (string dir in new[] { folder }.Concat(recursive ? Directory.GetDirectories(folder, "*", SearchOption.AllDirectories) : new string[0]))
            {
                if (dir != folder && Repository.Relative(folder, dir).Split('/').Any(p => p.StartsWith(".")))
                    continue;
                Console.WriteLine("Folder: {0}  (working dir: {1})", Repository.Relative(parent, dir),
                    Path.Combine(workingDir, dir == folder ? string.Empty : Repository.Relative(folder, dir)));
                foreach (string file in Repository.Files(dir, false, pattern))
                {
                    Console.WriteLine("History for: {0}\nDescription: \nLocked by:\nStatus: Current\n{1}", Path.GetFileName(file), new string('-', 28));
                    Console.WriteLine("Revision: 1 View: {0} Branch Revision: 1.0", Path.GetFileName(folder.TrimEnd('/')));
                    Console.WriteLine("Author: {0} Date: {1}\n", Repository.User,
                        File.GetLastWriteTime(file).ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture));
                    Console.WriteLine(new string('=', 77));
                }
            }
            return 0;
        }
    }
}
