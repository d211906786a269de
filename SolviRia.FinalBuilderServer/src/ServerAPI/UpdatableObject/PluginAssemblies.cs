/*
 * Lazily builds the list of plugin assemblies on first access. It scans the program's folder for
 * files ending in plugin.dll inside a temporary AppDomain and keeps only those marked with
 * PluginAssemblyAttribute. It then unloads that domain and loads the accepted files, plus the
 * executing assembly, into the current domain. The temporary domain passes its result back through
 * SetData and GetData under the key "PluginPaths".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    static class PluginAssemblies
    {
        static Assembly[] _pluginAssemblies = null;
        static bool _initialised = false;

        public static Assembly[] Assemblies
        {
            get 
            {
                if (!_initialised)
                {
                    InitialisePluginAssemblies();
                    // The flag is set only after initialisation returns, so an exception leaves it
                    // false and the next access tries again.
                    _initialised = true;
                }

                return _pluginAssemblies; 
            }
        }

        static void InitialisePluginAssemblies()
        {
            AppDomain domain = AppDomain.CreateDomain("Plugin Finder Domain");
            string[] pluginPaths;
            List<Assembly> assemblies = new List<Assembly>();
            try
            {
                // DoCallBack runs FindPluginPaths inside the new domain, so every candidate loaded
                // for inspection stays in that domain and goes away when it is unloaded.
                domain.DoCallBack(FindPluginPaths);
                pluginPaths = (string[])domain.GetData("PluginPaths");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            // The executing assembly is always first in the array, followed by the plugins in the
            // order the scan found them.
            assemblies.Add(Assembly.GetExecutingAssembly());

            foreach (string path in pluginPaths)
            {
                // this forces an assembly to be loaded.
                assemblies.Add(Assembly.LoadFile(path));
            }
            _pluginAssemblies = assemblies.ToArray();
        }

        private static void FindPluginPaths()
        {
            AppDomain.CurrentDomain.SetData("PluginPaths", PluginFinder.GetPluginAssemblies());
        }

        class PluginFinder : System.MarshalByRefObject
        {
            public static string[] GetPluginAssemblies()
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();

                // Only the directory holding the executing assembly is searched, not its
                // subfolders.
                String[] fileNames = Directory.GetFiles(Path.GetDirectoryName(executingAssembly.Location), "*plugin.dll");
                List<String> assemblies = new List<string>();

                foreach (string fileName in fileNames)
                {
                    // A file that fails to load is logged, FileLoadException as a configuration
                    // entry and anything else as an error, and the scan moves on to the next file.
                    try
                    {
                        Assembly assembly = Assembly.LoadFrom(fileName);
                        // determines if the assembly we are looking at is a plugin.
                        if (assembly.GetCustomAttributes(typeof(PluginAssemblyAttribute), false).Length > 0)
                        {
                            assemblies.Add(assembly.Location);
                        }
                    }
                    catch (FileLoadException fEx)
                    {
                        Logging.ApplicationLogging.Instance.Add("Plugin Load Failure",
                            string.Format("Failed to load plugin {0} : {1}", Path.GetFileName(fileName), fEx),
                            Logging.EntryType.Configuration);
                    }
                    catch (Exception ex)
                    {
                        Logging.ApplicationLogging.Instance.Add("Plugin Load Failure",
                            string.Format("Critical failure loading plugin {0} : {1}", Path.GetFileName(fileName), ex),
                            Logging.EntryType.Error);
                    }
                }
                return assemblies.ToArray();
            }
        }
    }
}
