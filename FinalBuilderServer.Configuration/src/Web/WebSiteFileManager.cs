/*
 * Manages the site folder at one path: Extract unpacks Site.zip from the executing assembly's
 * folder into it, creating the folder first and overwriting existing files; Delete removes it
 * recursively if present; Move renames another folder to this path.
 */
using System.IO;
using System.Reflection;
using Ionic.Utils.Zip;

namespace FinalBuilderServer.Configuration.Web
{
    public class WebSiteFileManager
    {
        private string _path;

        public WebSiteFileManager(string path)
        {
            _path = path;
        }

        private string ArchivePath
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Site.zip");
            }
        }

        public void Extract()
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            using (ZipFile zipFile = new ZipFile(ArchivePath))
            {
                zipFile.ExtractAll(_path, true);
            }
        }

        public void Delete()
        {
            if (Directory.Exists(_path))
                Directory.Delete(_path, true);
        }

        public void Move(string oldPath)
        {
            // Directory.Move throws if a folder already exists at the target path.
            Directory.Move(oldPath, _path);
        }
    }
}
