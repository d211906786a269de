/*
 * Maps command names to command instances and runs them by name. Registering a name that already
 * exists keeps the first instance, and executing an unknown name does nothing.
 */
using System.Collections.Generic;

namespace FinalBuilderServer.Notification.Command
{
    internal sealed class CommandRegistry
    {
        private Dictionary<string, Command> Commands { get; set; }

        internal CommandRegistry()
        {
            Commands = new Dictionary<string, Command>();
        }

        internal void Register(string commandName, Command command)
        {
            if (!Commands.ContainsKey(commandName))
            {
                Commands.Add(commandName, command);
            }
        }

        internal void Execute(string commandName, params object[] args)
        {
            if (Commands.ContainsKey(commandName))
            {
                Commands[commandName].Execute(args);
            }
        }
    }
}
