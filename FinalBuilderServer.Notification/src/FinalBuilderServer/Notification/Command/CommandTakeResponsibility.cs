/*
 * Action that lets the user claim responsibility for a project. It needs three arguments: the
 * owning form, the service proxy and the project name. It shows a modal comment dialog owned by
 * that form and sends the comment to the proxy only when the dialog closes with OK.
 */
using System;
using FinalBuilderServer.Notification.Forms;
using FinalBuilderServer.Notification.Service;
using System.Windows.Forms;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandTakeResponsibility : Command
    {
        internal override void Execute(params object[] args)
        {
            if (args.Length != 3)
            {
                throw new System.ArgumentException("This command requires that the service proxy and the project name are supplied as arguments");
            }

            Form form = args[0] as Form;
            ServiceProxy proxy = args[1] as ServiceProxy;
            string projectName = args[2] as string;

            // A wrong argument type, an empty name or an unknown project skips the dialog
            // entirely.
            if (form != null && proxy != null && !string.IsNullOrEmpty(projectName) && proxy.Projects.ContainsKey(projectName))
            {
                using (FormResponsibilityComment comment = new FormResponsibilityComment())
                {
                    comment.Owner = form;
                    if (comment.ShowDialog() == DialogResult.OK)
                    {
                        proxy.TakeResponsiblity(projectName, comment.Comment);
                    }
                }
            }
        }
    }
}
