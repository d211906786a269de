// Stand-in for the Visual SourceSafe command-line client ss.exe (outside program that can't be had).
// The database is the folder named by SSDIR (it holds srcsafe.ini); project "$/a/b" is the folder
// data/a/b in it, and "." the current folder. Answers what the VSS trigger runs: "history PROJECT
// -VdTO~FROM -I- -Yuser,password [-R]" in ss's history layout (one "Checked in" entry per file
// written in the range, dates to the minute) and "get ...".
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace VersionControlClients
{
    internal static class SourceSafe
    {
        public static int Run(string[] args)
        {
            string database = Environment.GetEnvironmentVariable("SSDIR") ?? string.Empty;
            if (!File.Exists(Path.Combine(database, "srcsafe.ini")))
                throw new ClientException("File " + Path.Combine(database, "srcsafe.ini") + " not found", 100);
            string command = args.Length > 0 ? args[0] : string.Empty;
            string project = args.Length > 1 ? args[1] : string.Empty;
            string folder = project == "." ? Environment.CurrentDirectory : Path.Combine(database, "data", project.TrimStart('$').TrimStart('/'));
            if (command != "history" && command != "get")
                throw new ClientException("Unknown command: " + command, 100);
            if (!project.StartsWith("$") && project != "." || !Directory.Exists(folder))
                throw new ClientException(project + " is not an existing filename or project", 100);
            if (command == "get")
                return 0;
            // -Vd holds "to~from", each as the culture's short date and time with ";" between and
            // "a"/"p" for AM/PM; a date stands for its whole minute.
            string[] range = Repository.Option(args, "-Vd").Split('~');
            string name = project == "." ? "$/" + Path.GetFileName(folder) : project.TrimEnd('/');
            Console.WriteLine("History of {0} ...\n", name);
            foreach (Change change in Repository.Changes(Repository.Files(folder, args.Contains("-R")), ParseDate(range[1]), ParseDate(range[0]).AddMinutes(1)))
            {
                foreach (string file in change.Files)
                {
                    string path = Path.GetDirectoryName(Repository.Relative(folder, file));
                    Console.WriteLine("*****  {0}  *****\nVersion 1\nUser: {1,-12} Date: {2:M/d/yy}   Time: {2:H:mm}\nChecked in {3}\n",
                        Path.GetFileName(file), Repository.User, change.Time, name + (path.Length > 0 ? "/" + path : string.Empty));
                }
            }
            return 0;
        }

        private static DateTime ParseDate(string text)
        {
            text = text.Replace(';', ' ');
            if (text.EndsWith("a") || text.EndsWith("p"))
                text += "m";
            return DateTime.Parse(text, CultureInfo.CurrentCulture);
        }
    }
}
