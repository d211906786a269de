/*
 * Action that starts a project through a service proxy. It needs exactly two arguments, the proxy
 * and then the project name. If any of the project's variables has a prompt, a modal start form
 * takes over. Otherwise the project starts directly, and the polling loop is told to refresh that
 * proxy at once.
 */
using System;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandStartProject : Command
    {
        internal override void Execute(params object[] args)
        {
            if (args.Length != 2)
            {
                throw new System.ArgumentException("This command requires that the service proxy and the project name are supplied as arguments");
            }

            ServiceProxy proxy = args[0] as ServiceProxy;
            string projectName = args[1] as string;

            // A missing proxy, an empty name or an unknown project makes the whole call a no-op.
            if (proxy != null && !string.IsNullOrEmpty(projectName) && proxy.Projects.ContainsKey(projectName))
            {
                //Check to see if this project has required variables
                VariableDef[] variables = proxy.GetVariables(projectName);

                // A single prompted variable is enough to need the start form, so the loop stops
                // at the first one it finds.
                bool hasVariablesToReplace = false;
                foreach (VariableDef v in variables)
                {
                    if (v.Prompt != null)
                    {
                        hasVariablesToReplace = true;
                        break;
                    }
                }

                if (hasVariablesToReplace)
                {
                    using (FormStart start = new FormStart(proxy, projectName))
                    {
                        start.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        start.ShowDialog();
                    }
                }
                else
                {
                    proxy.Start(projectName);
                    Program.ServicePolling.ForceUpdate(proxy);
                }
            }
        }    

    }
}
