// Stand-ins for the command-line clients of Perforce (p4), AccuRev (accurev), StarTeam (stcmd),
// Surround SCM (sscm), Vault (vault), Plastic SCM (cm) and Visual SourceSafe (ss), outside programs
// that can't be had. One exe, copied under each client's name; the file name picks the client.
using System;
using System.IO;
using System.Reflection;

namespace VersionControlClients
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            // A Windows-style relative name such as "bin\Accurev.exe" is one file name here.
            name = name.Substring(name.LastIndexOf('\\') + 1).ToLowerInvariant();
            try
            {
                switch (name)
                {
                    case "p4": return Perforce.Run(args);
                    case "accurev": return AccuRev.Run(args);
                    case "stcmd": return StarTeam.Run(args);
                    case "sscm": return Surround.Run(args);
                    case "vault": return Vault.Run(args);
                    case "cm": return Plastic.Run(args);
                    case "ss": return SourceSafe.Run(args);
                }
                Console.Error.WriteLine("Unknown client name: " + name);
                return 2;
            }
            catch (ClientException e)
            {
                (e.ToStdOut ? Console.Out : Console.Error).WriteLine(e.Message);
                return e.ExitCode;
            }
        }
    }

    /// <summary>An error the client reports with its message and exit code.</summary>
    internal class ClientException : Exception
    {
        public ClientException(string message, int exitCode = 1, bool toStdOut = false) : base(message)
        {
            ExitCode = exitCode;
            ToStdOut = toStdOut;
        }

        public int ExitCode { get; }
        public bool ToStdOut { get; }
    }
}
