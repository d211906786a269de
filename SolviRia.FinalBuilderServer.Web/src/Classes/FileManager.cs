/*
 * Lists theme folders and logo image files from the site's virtual path provider, and builds a
 * themed image path. Each lookup asks HostingEnvironment.VirtualPathProvider for a virtual
 * directory and copies the child names into a new array, so results reflect the provider at call
 * time and nothing is cached.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Hosting;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public static class FileManager
    {
        public static string[] Themes
        {
            // Each access enumerates the folders again, and the array holds bare folder names
            // rather than full virtual paths.
            get { return GetDirectories("~/App_Themes"); }
        }

        public static string[] Images
        {
            // The pattern is tested as a regular expression against the extension with its dot,
            // ignoring case, so "Logo.PNG" is listed.
            get { return GetFiles("~/Images/Logos", "gif|jpg|jpeg|png|bmp"); }
        }

        static string[] GetDirectories(string virtualPath)
        {
            VirtualPathProvider vpp = HostingEnvironment.VirtualPathProvider;

            //Get the Virtual Directory
            VirtualDirectory vdir = vpp.GetDirectory(virtualPath);
            List<string> directoryList = new List<string>();

            foreach (VirtualDirectory vsdir in vdir.Directories)
            {
                directoryList.Add(vsdir.Name);
            }

            return directoryList.ToArray();
        }

        /// <summary>
        /// Builds the path from the theme folder's VirtualPath without checking that the image
        /// exists.
        /// </summary>
        public static string GetImage(string theme, string image)
        {
            VirtualPathProvider vpp = HostingEnvironment.VirtualPathProvider;
            VirtualDirectory vdir = vpp.GetDirectory(Path.Combine("~/App_Themes/", theme));
            return Path.Combine(vdir.VirtualPath, image);
        }
        
        static string[] GetFiles(string virtualPath, string extensionPattern)
        {
            VirtualPathProvider vpp = HostingEnvironment.VirtualPathProvider;

            //Get the Virtual Directory
            VirtualDirectory vdir = vpp.GetDirectory(virtualPath);
            List<string> fileList = new List<string>();

            foreach (VirtualFile file in vdir.Files)
            {
                string extension = Path.GetExtension(file.Name);
                if (Regex.IsMatch(extension, extensionPattern, RegexOptions.IgnoreCase))
                {
                    fileList.Add(file.Name);
                }
            }

            return fileList.ToArray();
        }
    }
}
