/*
 * Attaches a path string to a class. GetControlPath reads it back from a type, ignoring base
 * classes, and gives an empty string when the type has none.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    public class ControlPathAttribute : Attribute
    {
        private readonly string _ControlPath;
        public ControlPathAttribute(string controlPath)
        {
            this._ControlPath = controlPath;
        }

        public string ControlPath { get { return this._ControlPath; } }

        public static string GetControlPath(Type objectType)
        {
            // The loop returns on the first attribute found, so it never runs more than once.
            foreach (Attribute attr in objectType.GetCustomAttributes(typeof(ControlPathAttribute), false))
            {
                return ((ControlPathAttribute)attr).ControlPath;
            }

            return String.Empty;
        }
    }


}
