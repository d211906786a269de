/*
 * Scans the Extensions folder under the application base directory and describes each plug-in type
 * it finds without creating an instance. Returns an empty array when the folder does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FinalBuilderServer.Notification.Extension;

namespace FinalBuilderServer.Notification.Extensions
{
    /// <summary>
    /// Finds the plug-ins: public IProjectNotificationExtension types in the DLLs of the
    /// Extensions folder beside the program.
    /// </summary>
    internal static class ExtensionManager
    {
        internal static ExtensionInformation[] GetExtensions()
        {
            List<ExtensionInformation> extensions = new List<ExtensionInformation>();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extensions");
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                {
                    // Assembly.LoadFile loads each DLL into the current AppDomain. An exception
                    // from loading a DLL or reading its types propagates to the caller and ends
                    // the scan.
                    foreach (Type type in Assembly.LoadFile(file).GetExportedTypes())
                    {
                        // Only concrete classes implementing IProjectNotificationExtension are
                        // listed; interfaces and abstract bases in the same DLL are passed over.
                        if (type.IsClass && !type.IsAbstract && typeof(IProjectNotificationExtension).IsAssignableFrom(type))
                        {
                            ExtensionDescriptionAttribute description = Attribute.GetCustomAttribute(type, typeof(ExtensionDescriptionAttribute)) as ExtensionDescriptionAttribute;
                            // Identifier and TypeName are both the full type name. The display
                            // name is the attribute's Name when present, else the short type name.
                            extensions.Add(new ExtensionInformation
                            {
                                Identifier = type.FullName,
                                Name = description != null ? description.Name : type.Name,
                                Path = file,
                                TypeName = type.FullName
                            });
                        }
                    }
                }
            }
            return extensions.ToArray();
        }
    }
}
