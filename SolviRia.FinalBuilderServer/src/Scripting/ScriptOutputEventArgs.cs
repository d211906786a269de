/*
 * Event data for script output, carrying the text and its ScriptOutputType. ScriptHost passes
 * these from the engine on to its own Output subscribers.
 */
using System;

namespace SolviRia.FinalBuilderServer.Scripting
{
    public class ScriptOutputEventArgs : EventArgs
    {
        public ScriptOutputEventArgs(ScriptOutputType type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Value { get; private set; }

        public ScriptOutputType Type { get; private set; }
    }
}
