// Shared by the client stand-ins: a local folder stands for the repository, its files and their
// write times for its history. Files written in the same second make one change, numbered by that
// second (Unix time) and made by the user running the client. Names starting with "." (workspace
// marks) are not part of the history.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace VersionControlClients
{
    internal class Change
    {
        public long Id;
        public DateTime Time;
        public List<string> Files;
    }

    internal static class Repository
    {
        public static string User
        {
            get { return Environment.UserName; }
        }

        public static IEnumerable<string> Files(string folder, bool recursive, string pattern = "*")
        {
            return Directory.GetFiles(folder, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(f => !Relative(folder, f).Split('/').Any(part => part.StartsWith(".")))
                .OrderBy(f => f, StringComparer.Ordinal);
        }

        /// <summary>Changes written from <paramref name="from"/> up to, not including, <paramref name="until"/>; newest first.</summary>
        public static List<Change> Changes(IEnumerable<string> files, DateTime from, DateTime until)
        {
            return files.Select(f => new { File = f, Time = File.GetLastWriteTime(f) })
                .Where(f => f.Time >= from && f.Time < until)
                .GroupBy(f => Seconds(f.Time))
                .OrderByDescending(g => g.Key)
                .Select(g => new Change { Id = g.Key, Time = g.Max(f => f.Time), Files = g.Select(f => f.File).ToList() })
                .ToList();
        }

        public static long Seconds(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        /// <summary>The path of <paramref name="file"/> under <paramref name="folder"/>, with "/" separators.</summary>
        public static string Relative(string folder, string file)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        public static DateTime ParseDate(string text, string format)
        {
            return DateTime.ParseExact(text.Trim(), format, CultureInfo.InvariantCulture);
        }

        /// <summary>The value of a switch such as "-p", given as "-p value" or "-pvalue"; null when absent.</summary>
        public static string Option(string[] args, string name)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == name)
                    return i + 1 < args.Length ? args[i + 1] : string.Empty;
                if (args[i].StartsWith(name, StringComparison.Ordinal))
                    return args[i].Substring(name.Length);
            }
            return null;
        }

        /// <summary>Copies the files into <paramref name="target"/>, keeping their paths under <paramref name="folder"/>.</summary>
        public static void CopyTo(string folder, IEnumerable<string> files, string target)
        {
            foreach (string file in files)
            {
                string copy = Path.Combine(target, Relative(folder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }
    }
}
