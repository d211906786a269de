/*
 * Action that fetches a project's last error from a service proxy and shows it in a message box
 * titled with the project name. It needs exactly two arguments, the proxy and then the name, and
 * throws if the count differs.
 */
using System;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandShowLastError : Command
    {
        internal override void Execute(params object[] args)
        {
            if (args.Length != 2)
            {
                throw new System.ArgumentException("This command requires that the service proxy and the project name are supplied as arguments");
            }

            ServiceProxy proxy = args[0] as ServiceProxy;
            string projectName = args[1] as string;

            // An argument of the wrong type, an empty name or a project the proxy does not list
            // skips the call silently.
            if (proxy != null && !string.IsNullOrEmpty(projectName) && proxy.Projects.ContainsKey(projectName))
            {
                String MessageText;

                MessageText = proxy.GetLastError(projectName);
                MessageBox.Show(MessageText, String.Format("{0} - Failed", projectName), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }


    }
}
