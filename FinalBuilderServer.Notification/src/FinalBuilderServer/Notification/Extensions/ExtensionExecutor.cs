/*
 * Loads a user-supplied notification extension into its own application domain and forwards build
 * success and failure events to it. GetExtensionExecutor creates one domain per extension
 * identifier and builds an executor inside it with CreateInstanceAndUnwrap. It caches the
 * resulting proxy so later calls reuse it. The executor's constructor then loads the extension's
 * assembly and type within that domain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Extensions
{
    public class ExtensionExecutor : MarshalByRefObject
    {
        private Extension.IProjectNotificationExtension _extension;

        public ExtensionExecutor(ExtensionInformation extension)
        {
            _extension = LoadExtension(extension);
        }

        /// <summary>
        /// Returning null gives the remote object an unlimited lease, so the cached cross-domain
        /// proxy does not expire between notifications.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// If the assembly or type fails to load, the error is shown and a do-nothing extension is
        /// returned. A type that does not implement the interface makes the cast yield null, which
        /// the two event methods check for.
        /// </summary>
        private Extension.IProjectNotificationExtension LoadExtension(ExtensionInformation extensionInformation)
        {
            try
            {
                Assembly assembly = Assembly.LoadFile(extensionInformation.Path);
                return Activator.CreateInstance(assembly.GetType(extensionInformation.TypeName)) as Extension.IProjectNotificationExtension;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not load external notification extention. " + ex.Message, "External Extension", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return new DummyExtension();
        }

        public void OnProjectSucceeded(string serverURL, string projectName)
        {
            if (_extension != null)
            {
                _extension.OnProjectSucceeded(serverURL, projectName);
            }
        }

        public void OnProjectFailed(string serverURL, string projectName)
        {
            if (_extension != null)
            {
                _extension.OnProjectFailed(serverURL, projectName);
            }
        }

        private class DummyExtension : Extension.IProjectNotificationExtension
        {
            public void OnProjectSucceeded(string serverURL, string projectName)
            {
            }

            public void OnProjectFailed(string serverURL, string projectName)
            {
            }
        }

        private static Dictionary<string, ExtensionExecutor> _domainCache = new Dictionary<string, ExtensionExecutor>();

        public static ExtensionExecutor GetExtensionExecutor(ExtensionInformation extensionInformation)
        {
            // Builds that end in the same update run their extensions on parallel threads.
            lock (_domainCache)
            if (!_domainCache.ContainsKey(extensionInformation.Identifier))
            {
                Type executorType = typeof(ExtensionExecutor);
                // The domain is named after the extension identifier. The executor's own assembly
                // is loaded there, so the constructor, and with it the extension load, runs inside
                // the new domain.
                AppDomain domain = AppDomain.CreateDomain(extensionInformation.Identifier);
                ExtensionExecutor executor = domain.CreateInstanceAndUnwrap(
                    Assembly.GetAssembly(executorType).FullName,
                    executorType.FullName,
                    false,
                    BindingFlags.Default,
                    null,
                    new object[] { extensionInformation },
                    null,
                    null) as ExtensionExecutor;
                _domainCache.Add(extensionInformation.Identifier, executor);
            }

            return _domainCache[extensionInformation.Identifier];
        }
    }
}
