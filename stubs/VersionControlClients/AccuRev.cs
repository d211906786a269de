// Stand-in for the AccuRev command-line client accurev.exe (outside program that can't be had). The
// depot ("-p depot") is the local folder of that name; without "-p" the workspace (the current
// folder) is. Answers what the AccuRev trigger runs: "login", "synctime", "update" and
// "hist [-H server] -t "from-to" [-p depot [-s stream]] -fx" as AccuRev's XML.
using System;
using System.IO;
using System.Security;

namespace VersionControlClients
{
    internal static class AccuRev
    {
        private const string DateFormat = "yyyy/MM/dd HH:mm:ss";

        public static int Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "login":
                case "synctime":
                case "update":
                    return 0;
                case "hist":
                    History(args);
                    return 0;
            }
            throw new ClientException("Unknown command. Type 'accurev help' for a list of commands.");
        }

        private static void History(string[] args)
        {
            string depot = Repository.Option(args, "-p") ?? Environment.CurrentDirectory;
            string stream = Repository.Option(args, "-s") ?? Path.GetFileName(depot.TrimEnd('/'));
            if (!Directory.Exists(depot))
                throw new ClientException("Unknown depot: " + depot);
            // "-t" holds "from-to", each date as "yyyy/MM/dd HH:mm:ss".
            string range = Repository.Option(args, "-t");
            DateTime from = Repository.ParseDate(range.Substring(0, DateFormat.Length), DateFormat);
            DateTime until = Repository.ParseDate(range.Substring(DateFormat.Length + 1), DateFormat).AddSeconds(1);
            Console.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            Console.WriteLine("<AcResponse Command=\"hist\">");
            // Oldest first: the trigger keeps only transactions numbered above the last one it read.
            var changes = Repository.Changes(Repository.Files(depot, true), from, until);
            changes.Reverse();
            foreach (Change change in changes)
            {
                Console.WriteLine("  <transaction id=\"{0}\" type=\"keep\" time=\"{0}\" user=\"{1}\">", change.Id, SecurityElement.Escape(Repository.User));
                Console.WriteLine("    <comment></comment>");
                foreach (string file in change.Files)
                    Console.WriteLine("    <version path=\"/./{0}\" virtualNamedVersion=\"{1}/1\"/>",
                        SecurityElement.Escape(Repository.Relative(depot, file)), SecurityElement.Escape(stream));
                Console.WriteLine("  </transaction>");
            }
            Console.WriteLine("</AcResponse>");
        }
    }
}
