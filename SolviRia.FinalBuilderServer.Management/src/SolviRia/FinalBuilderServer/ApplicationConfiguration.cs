/*
 * Reads typed settings from the application's appSettings and remembers each one for the life of
 * the process. On first use of a key, GetConfiguration calls TryGetConfiguration, caches either
 * the converted value or the caller's default, and returns it. The properties are fixed keys with
 * defaults built on top of that. Because defaults are cached too, whichever call reads a key first
 * decides its value, and later edits to the configuration file are not seen.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace SolviRia.FinalBuilderServer
{
    public static class ApplicationConfiguration
    {
        private static readonly Dictionary<string, object> _Cache = new Dictionary<string, object>();

        private static readonly object _cacheLockObject = new object();

        public static string ApplicationDataPath
        {
            get
            {
                // Example: with no DataFileLocation setting this is the common application data
                // folder joined with a fixed subfolder, and ProjectLogDataPath then defaults to a
                // Logs folder beneath it.
                return GetConfiguration("DataFileLocation", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"RentaRel\FBServer7"));
            }
        }

        public static string ProjectLogDataPath
        {
            get
            {
                return GetConfiguration("ProjectLogLocation", Path.Combine(ApplicationDataPath, @"Logs\"));
            }
        }

        public static string ManagementServiceHostName
        {
            get
            {
                return GetConfiguration("ManagementServiceHostName", "localhost");
            }
        }

        public static int ManagementServicePort
        {
            get
            {
                return GetConfiguration("ManagementServicePort", 59020);
            }
        }

        public static string LogToFile
        {
            get
            {
                return GetConfiguration<string>("LogToFile", null);
            }
        }

        public static int MaximumProjectLogEntries
        {
            get
            {
                return GetConfiguration("MaxProjectLog", 100);
            }
        }

        public static int PollingInterval
        {
            get
            {
                return GetConfiguration("PollingInterval", 5000);
            }
        }

        public static bool AllowUntrustedPlugins
        {
            get
            {
                return GetConfiguration<bool>("AllowUntrustedPlugins", true);
            }
        }

        public static bool EnableLogExceptions
        {
            get
            {
                return GetConfiguration<bool>("EnableLogExceptions", false);
            }
        }

        public static string TriggerFilesTempPath
        {
            get
            {
                return GetConfiguration<string>("TriggerFilesTempPath", null);
            }
        }

        public static T GetConfiguration<T>(string key, T defaultValue) where T : IConvertible
        {
            // Double-checked: the key is tested again inside the lock so that two threads missing
            // at once add it only once, since Add throws on a duplicate key.
            if (!_Cache.ContainsKey(key))
            {
                lock (_cacheLockObject)
                {
                    if (!_Cache.ContainsKey(key))
                    {
                        T value;
                        if (!TryGetConfiguration(key, out value))
                        {
                            value = defaultValue;
                        }

                        _Cache.Add(key, value);
                    }
                }
            }

            // The cached object is cast back to T, so a key must always be read as the same type
            // it was first cached as.
            return (T)_Cache[key];
        }

        public static bool TryGetConfiguration<T>(string key, out T value) where T : IConvertible
        {
            value = default(T);

            // A missing key and an empty value both count as not configured.
            string configurationValue = ConfigurationManager.AppSettings[key];
            if (!string.IsNullOrEmpty(configurationValue))
            {
                // A value that cannot be converted, such as abc for an int setting, throws here
                // instead of falling back to the default.
                value = (T)Convert.ChangeType(configurationValue, typeof(T));
                return true;
            }

            return false;
        }

    }
}
