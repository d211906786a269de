/*
 * Runs the configured notification extensions for a project whose build has ended, away from the
 * UI thread. Execute copies the extension list from settings and packs it with the server address
 * and the project into a container. It then queues ExecuteExtensions on the thread pool. That
 * worker gets a cached executor for each extension and calls its success or failure handler
 * according to the project's status.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using FinalBuilderServer.Notification.Service;
using SolviRia.FinalBuilderServer.Notification.Properties;

namespace FinalBuilderServer.Notification.Extensions
{
    public static class ExtensionExecutionManager
    {
        public static void Execute(string serverURL, ProjectInformation project)
        {
            if (Settings.Default.Extensions != null)
            {
                // Copying the array means later changes to the settings array do not alter the
                // list the worker thread iterates.
                ExtensionInformation[] extensions = new ExtensionInformation[Settings.Default.Extensions.Length];
                Array.Copy(Settings.Default.Extensions, extensions, Settings.Default.Extensions.Length);
                ThreadPool.QueueUserWorkItem(ExecuteExtensions, new ThreadParameterContainer(serverURL, project, extensions));
            }
        }

        /// <summary>
        /// Carries the three values through the thread pool's single object state argument.
        /// </summary>
        private class ThreadParameterContainer
        {
            public string ServerURL { get; set; }

            public ExtensionInformation[] Extensions { get; set; }

            public ProjectInformation Project { get; set; }

            public ThreadParameterContainer(string serverURL, ProjectInformation project, ExtensionInformation[] extensions)
            {
                this.ServerURL = serverURL;
                this.Project = project;
                this.Extensions = extensions;
            }
        }

        private static void ExecuteExtensions(object threadParameterContainer)
        {
            ThreadParameterContainer parameters = threadParameterContainer as ThreadParameterContainer;

            if (parameters != null)
            {
                ExtensionExecutor executor;

                foreach (ExtensionInformation extension in parameters.Extensions)
                {
                    try
                    {
                        executor = ExtensionExecutor.GetExtensionExecutor(extension);
                        // Only Success and Failure trigger a call; any other status leaves the
                        // extension untouched.
                        if (parameters.Project.Status == ProjectStatus.Success)
                        {
                            executor.OnProjectSucceeded(parameters.ServerURL, parameters.Project.Name);
                        }
                        else if (parameters.Project.Status == ProjectStatus.Failure)
                        {
                            executor.OnProjectFailed(parameters.ServerURL, parameters.Project.Name);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing extension shows an error box, and the loop goes on to the next
                        // extension.
                        MessageBox.Show(
                            string.Format(
                            "Exception occured while executing external extension '{0}'. {1}{2}{2}{2}Stack Trace:{2}{3}",
                            extension.Name, 
                            ex.Message,
                            Environment.NewLine,
                            ex.StackTrace),
                            "Extension Exception",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
