/*
 * Base for actions that take loosely typed arguments; the generic Execute builds a new T and runs
 * it, doing nothing if T is not a Command.
 */
using System;

namespace FinalBuilderServer.Notification.Command
{
    internal abstract class Command
    {
        internal abstract void Execute(params object[] args);

        internal static void Execute<T>(params object[] args)
        {
            Command command = Activator.CreateInstance<T>() as Command;
            if (command != null)
            {
                command.Execute(args);
            }
        }
    }
}
