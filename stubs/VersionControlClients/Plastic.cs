// Stand-in for the Plastic SCM command-line client cm.exe (outside program that can't be had). The
// workspace (the current folder, marked by its ".plastic" folder) stands for the repository on
// branch /main. Answers what the Plastic SCM trigger runs: "find revision where date > 'DATE'
// [and branch = 'br:/name'] --xml", "log --csFormat=FORMAT" (every changeset, fields {changesetid},
// {branch}, {owner}, {comment}, {items}) and "update .".
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;

namespace VersionControlClients
{
    internal static class Plastic
    {
        private const string Branch = "/main";

        public static int Run(string[] args)
        {
            string workspace = Environment.CurrentDirectory;
            if (!Directory.Exists(Path.Combine(workspace, ".plastic")))
                throw new ClientException(workspace + " is not in a workspace.", 1, true);
            string command = string.Join(" ", args), first = args.Length > 0 ? args[0] : string.Empty;
            var files = Repository.Files(workspace, true);
            if (first == "update")
                return 0;
            if (first == "find")
            {
                Match where = Regex.Match(command, "date > '([^']*)'(?: and branch = '(?:br:)?([^']*)')?");
                Console.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<PLASTICQUERY>");
                if (!where.Groups[2].Success || where.Groups[2].Value == Branch)
                {
                    foreach (Change change in Repository.Changes(files, Repository.ParseDate(where.Groups[1].Value, "yyyy-MM-dd HH:mm:ss").AddTicks(1), DateTime.MaxValue))
                    {
                        foreach (string file in change.Files)
                            Console.WriteLine("  <REVISION><CHANGESET>{0}</CHANGESET><BRANCH>{1}</BRANCH><ITEM>/{2}</ITEM><OWNER>{3}</OWNER><DATE>{4:s}</DATE></REVISION>",
                                change.Id, Branch, SecurityElement.Escape(Repository.Relative(workspace, file)), SecurityElement.Escape(Repository.User), change.Time);
                    }
                }
                Console.WriteLine("</PLASTICQUERY>");
                return 0;
            }
            if (first == "log")
            {
                string format = command.Substring(command.IndexOf('=') + 1);
                foreach (Change change in Repository.Changes(files, DateTime.MinValue, DateTime.MaxValue))
                {
                    string items = string.Concat(change.Files.Select(f => "\n C /" + Repository.Relative(workspace, f) + " #1"));
                    Console.WriteLine(format.Replace("{changesetid}", change.Id.ToString()).Replace("{branch}", Branch)
                        .Replace("{owner}", Repository.User).Replace("{comment}", string.Empty).Replace("{items}", items + "\n"));
                }
                return 0;
            }
            throw new ClientException("Command " + first + " not found.", 1, true);
        }
    }
}
