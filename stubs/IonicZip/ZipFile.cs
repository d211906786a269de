// Stand-in for ZipFile of the old DotNetZip library (namespace Ionic.Utils.Zip, before 1.5), which no
// registry serves under that namespace: the two members the configuration tool calls, done with
// System.IO.Compression (the DotNetZip 1.16 package carries a known path-traversal advisory).
using System;
using System.IO;
using System.IO.Compression;

namespace Ionic.Utils.Zip
{
    public class ZipFile : IDisposable
    {
        private readonly ZipArchive _archive;

        public ZipFile(string fileName)
        {
            _archive = System.IO.Compression.ZipFile.OpenRead(fileName);
        }

        /// <summary>Extracts every entry below path; without overwrite an existing file throws.</summary>
        public void ExtractAll(string path, bool wantOverwrite)
        {
            string root = Path.GetFullPath(path);
            foreach (ZipArchiveEntry entry in _archive.Entries)
            {
                string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                if (!target.StartsWith(root, StringComparison.Ordinal))
                    throw new IOException("Entry outside the target folder: " + entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (entry.Name.Length > 0)
                    entry.ExtractToFile(target, wantOverwrite);
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }
}
