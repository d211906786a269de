/*
 * Prepares IIS to run the ASP.NET 2.0 web application. Register runs aspnet_regiis.exe from the
 * matching framework folder, first to install ASP.NET and then to bind a site path to that
 * version. EnableWebServiceExtension turns on the ASP.NET web service extension through the IIS
 * metabase.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.DirectoryServices;

namespace FinalBuilderServer.Configuration.Web
{
    public static class AspRegistrationHelper
    {
        private const string AspNetExtension_32or64 = @"ASP.NET v2.0.50727";
        private const string AspNetExtension_32on64 = @"ASP.NET v2.0.50727 (32-bit)";

        public static void Register(bool is64Bit, int webSiteId, string virtualDirectory)
        {
            // For 64-bit this picks the Framework64 folder, otherwise Framework, under the Windows
            // directory.
            string dotnetFrameworkPath = Path.Combine(Environment.GetEnvironmentVariable("WINDIR"), string.Format(@"Microsoft.Net\Framework{0}\v2.0.50727", is64Bit ? "64" : string.Empty));

            // E.g. site 1 with directory fbserver gives W3SVC/1/ROOT/fbserver; an empty directory
            // targets the site root.
            string webPath = string.Format("W3SVC/{0}/ROOT{1}", webSiteId, string.IsNullOrEmpty(virtualDirectory) ? string.Empty : "/" + virtualDirectory);

            try
            {
                if (!Directory.Exists(dotnetFrameworkPath))
                    throw new ApplicationException("Could not find the .Net Framework utility path.");

                string fileName = Path.Combine(dotnetFrameworkPath, "aspnet_regiis.exe");

                // The -iru run installs ASP.NET; only the exit code of the -s run below decides
                // success.
                ProcessStartInfo psi = new ProcessStartInfo(fileName, "-iru");
                psi.CreateNoWindow = true;
                psi.ErrorDialog = false;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                Process result = Process.Start(psi);
                result.WaitForExit();

                // Quotes are stripped from the path so that it stays a single quoted argument.
                psi = new ProcessStartInfo(fileName, String.Format("-s \"{0}\"", webPath.Replace("\"", String.Empty)));
                psi.CreateNoWindow = true;
                psi.ErrorDialog = false;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                result = Process.Start(psi);
                result.WaitForExit();

                if (result.ExitCode > 0)
                    throw new ApplicationException("ASPNET_REGIIS.EXE returned " + result.ExitCode);
            }
            catch (Exception ex)
            {
                // Every failure, including the ones thrown above, is rewrapped with instructions
                // to run aspnet_regiis.exe by hand.
                throw new ApplicationException("Could not set the ASP.NET version for the web site. You will need to manually run aspnet_regiis.exe before using FinalBuilder Server. Error: " + ex.Message);
            }
        }

        public static void EnableWebServiceExtension(bool isIIS64)
        {
            bool thisIs64bit = IntPtr.Size == 8;

            using (DirectoryEntry iis = new DirectoryEntry("IIS://localhost/W3SVC"))
            {
                // Only a 64-bit process with isIIS64 false enables the (32-bit) extension name; a
                // 32-bit process always uses the plain name.
                if (!thisIs64bit || (thisIs64bit && (isIIS64 == true)))
                {
                    iis.Invoke("EnableWebServiceExtension", AspNetExtension_32or64);
                }
                else
                {
                    iis.Invoke("EnableWebServiceExtension", AspNetExtension_32on64);
                }
            }
        }
    }
}
