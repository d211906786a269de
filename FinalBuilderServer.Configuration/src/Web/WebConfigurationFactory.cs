/*
 * Locates, by reflection and the installed IIS version, the classes that configure IIS and builds
 * their edit controls and wizards. CreateHandler reads the IIS version from the registry, then
 * looks for a handler class whose WebConfigurationHandlerAttribute lists that version, first in
 * this assembly and then in DLLs in the executing assembly's folder. The chosen handler then
 * anchors the other lookups: CreateHandlerControl and CreateWizard search only the handler's own
 * assembly and match attributes against its exact runtime type, and CreateWizard takes its writer
 * from the handler class's WizardWriterAttribute. Every found type is created through its
 * parameterless constructor.
 */
using System;
using System.Reflection;
using FinalBuilderServer.Configuration.Wizard;
using System.IO;
using Microsoft.Win32;

namespace FinalBuilderServer.Configuration.Web
{
    public static class WebConfigurationFactory
    {
        /// <summary>
        /// Reads the installed IIS version and returns the first handler registered for it;
        /// FindHandler throws ApplicationException when none exists.
        /// </summary>
        public static IWebConfigurationHandler CreateHandler()
        {
            return FindHandler(GetIISVersion());
        }

        /// <summary>
        /// This assembly is searched before any external DLL, so a built-in handler for a version
        /// is chosen over an external one for the same version.
        /// </summary>
        private static IWebConfigurationHandler FindHandler(IISVersion version)
        {
            IWebConfigurationHandler handler;
            if (TryFindHandler(System.Reflection.Assembly.GetAssembly(typeof(IWebConfigurationHandler)), version, out handler))
            { }
            else if (TryFindExternalHandler(version, out handler))
            { }
            else
                throw new ApplicationException("No Web Configuration Handler could be found for the version of IIS installed on this machine.");

            return handler;
        }

        /// <summary>
        /// Returns the first type, in GetTypes order, that implements IWebConfigurationHandler and
        /// lists version in its WebConfigurationHandlerAttribute; the type needs a public
        /// parameterless constructor for Activator.CreateInstance.
        /// </summary>
        private static bool TryFindHandler(Assembly assembly, IISVersion version, out IWebConfigurationHandler handler)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (IsImplemented(type, typeof(IWebConfigurationHandler)))
                {
                    WebConfigurationHandlerAttribute attribute = Attribute.GetCustomAttribute(type, typeof(WebConfigurationHandlerAttribute)) as WebConfigurationHandlerAttribute;
                    if (attribute != null)
                    {
                        IISVersion[] versions = attribute.Versions;
                        if (Array.Exists(versions, delegate(IISVersion supportedVersion) { return version == supportedVersion; }))
                        {
                            handler = Activator.CreateInstance(type) as IWebConfigurationHandler;
                            return true;
                        }
                    }
                }
            }
            handler = null;
            return false;
        }

        /// <summary>
        /// Matches the exact interface type among all interfaces the type implements, including
        /// inherited ones.
        /// </summary>
        private static bool IsImplemented(Type implementingType, Type interfaceType)
        {
            foreach (Type i in implementingType.GetInterfaces())
            {
                if (i.Equals(interfaceType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans only the top-level DLLs in the executing assembly's folder, and an assembly's
        /// types are searched only when its ExternalWebConfigurationHandlerAttribute lists the
        /// version. Any exception while loading or inspecting one file is swallowed and the next
        /// file is tried.
        /// </summary>
        private static bool TryFindExternalHandler(IISVersion version, out IWebConfigurationHandler handler)
        {
            handler = null;
            string[] assemblyFiles = Directory.GetFiles(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "*.dll", SearchOption.TopDirectoryOnly);
            foreach (string file in assemblyFiles)
            {
                try
                {

                    Assembly assembly = System.Reflection.Assembly.LoadFile(file);
                    if (Attribute.IsDefined(assembly, typeof(ExternalWebConfigurationHandlerAttribute)))
                    {
                        ExternalWebConfigurationHandlerAttribute attribute = Attribute.GetCustomAttribute(assembly, typeof(ExternalWebConfigurationHandlerAttribute)) as ExternalWebConfigurationHandlerAttribute;
                        if (attribute != null)
                        {
                            IISVersion[] versions = attribute.SupportedVersions;
                            if (Array.Exists(versions, delegate(IISVersion supportedVersion) { return version == supportedVersion; }))
                            {
                                if (TryFindHandler(assembly, version, out handler))
                                    return true;
                            }
                        }
                    }
                }
                catch
                { 
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when no control's attribute names both the handler's exact runtime type and
        /// its current ConfigurationType.
        /// </summary>
        public static IHandlerEditControl CreateHandlerControl(IWebConfigurationHandler handler)
        {
            foreach (Type type in System.Reflection.Assembly.GetAssembly(handler.GetType()).GetTypes())
            {
                if (IsImplemented(type, typeof(IHandlerEditControl)))
                {
                    WebConfigurationControlAttribute attribute = Attribute.GetCustomAttribute(type, typeof(WebConfigurationControlAttribute)) as WebConfigurationControlAttribute;
                    if (attribute != null)
                    {
                        if (attribute.HandlerType == handler.GetType() && attribute.ConfigurationType == handler.ConfigurationType)
                        {
                            return Activator.CreateInstance(type) as IHandlerEditControl;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Example: MajorVersion 5 with MinorVersion 0 gives IIS5, 5 with 1 gives IIS51, 8 with 5
        /// gives IIS7, and 10 gives Unknown. A missing InetStp key also gives Unknown.
        /// </summary>
        private static IISVersion GetIISVersion()
        {
            int majorVersion = 0, minorVersion = 0;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp"))
            {
                if (key == null)
                    return IISVersion.Unknown;

                majorVersion = (int)key.GetValue("MajorVersion");
                minorVersion = (int)key.GetValue("MinorVersion");
            }

            switch (majorVersion)
            {
                case 5:
                    return minorVersion == 0 ? IISVersion.IIS5 : IISVersion.IIS51;
                case 6:
                    return IISVersion.IIS6;
                case 7:
                case 8:
                    return IISVersion.IIS7;
                default:
                    return IISVersion.Unknown;
            }
        }
        
        /// <summary>
        /// Adds every type that has WizardPageAttribute naming the handler's exact type and
        /// implements IWizardPage, ordered by the attribute's Index; a duplicate Index throws from
        /// AddPage.
        /// </summary>
        public static IISConfigurationWizardDialog CreateWizard(IWebConfigurationHandler handler)
        {
            IISConfigurationWizardDialog dialog = new IISConfigurationWizardDialog(handler, CreateWizardWriter(handler));
            foreach (Type type in System.Reflection.Assembly.GetAssembly(handler.GetType()).GetTypes())
            {
                if (Attribute.IsDefined(type, typeof(WizardPageAttribute)) && IsImplemented(type, typeof(IWizardPage)))
                {
                    WizardPageAttribute attribute = Attribute.GetCustomAttribute(type, typeof(WizardPageAttribute)) as WizardPageAttribute;
                    if (attribute != null)
                    {
                        if (attribute.HandlerType == handler.GetType())
                        {
                            dialog.AddPage(attribute.Index, Activator.CreateInstance(type) as IWizardPage);
                        }
                    }
                }
            }
            return dialog;
        }

        /// <summary>
        /// Returns null when the handler class has no WizardWriterAttribute, in which case
        /// CommitChanges writes nothing.
        /// </summary>
        private static IWizardPageWriter CreateWizardWriter(IWebConfigurationHandler handler)
        {
            WizardWriterAttribute attribute = Attribute.GetCustomAttribute(handler.GetType(), typeof(WizardWriterAttribute)) as WizardWriterAttribute;
            if (attribute != null)
            {
                return Activator.CreateInstance(attribute.WriterType) as IWizardPageWriter;
            }
            return null;
        }
    }
}
