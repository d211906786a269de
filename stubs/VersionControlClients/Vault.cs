// Stand-in for the Vault command-line client vault.exe (outside program that can't be had). The
// repository ("-repository name") is the local folder of that name and "$/a/b" the folder a/b in
// it. Answers what the Vault trigger runs, in Vault's XML: "history ... -begindate DATE $/path"
// (recursive unless -norecursive) and "get ... $/path".
using System;
using System.IO;
using System.Linq;
using System.Security;

namespace VersionControlClients
{
    internal static class Vault
    {
        public static int Run(string[] args)
        {
            string command = args.Length > 0 ? args[0] : string.Empty;
            string repository = Repository.Option(args, "-repository");
            string path = args.Length > 1 ? args.Last() : string.Empty;
            string folder = repository == null ? null : Path.Combine(repository, path.TrimStart('$').TrimStart('/'));
            Console.WriteLine("<vault>");
            try
            {
                if (command != "history" && command != "get")
                    throw new ClientException("Unknown command: " + command);
                if (repository == null || !Directory.Exists(repository))
                    throw new ClientException("Repository " + repository + " not found");
                if (!path.StartsWith("$") || !Directory.Exists(folder))
                    throw new ClientException(path + " does not exist");
                if (command == "history")
                {
                    DateTime from = DateTime.Parse(Repository.Option(args, "-begindate"));
                    Console.WriteLine("  <history>");
                    foreach (Change change in Repository.Changes(Repository.Files(folder, !args.Contains("-norecursive")), from, DateTime.MaxValue))
                    {
                        foreach (string file in change.Files)
                            Console.WriteLine("    <item txid=\"{0}\" date=\"{1:s}\" name=\"{2}\" type=\"60\" version=\"1\" user=\"{3}\" comment=\"\" actionString=\"Modified\" />",
                                change.Id, change.Time, SecurityElement.Escape("$/" + Repository.Relative(repository, file)), SecurityElement.Escape(Repository.User));
                    }
                    Console.WriteLine("  </history>");
                }
                Console.WriteLine("  <result success=\"True\" />\n</vault>");
                return 0;
            }
            catch (ClientException e)
            {
                Console.WriteLine("  <error>{0}</error>\n  <result success=\"False\" />\n</vault>", SecurityElement.Escape(e.Message));
                return 1;
            }
        }
    }
}
