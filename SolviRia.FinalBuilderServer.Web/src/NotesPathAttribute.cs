/*
 * An attribute that carries a notes path on a type, with a lookup that reads it back.
 */
using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Web
{
    public class NotesPathAttribute : Attribute
    {
        readonly string _NotesPath;

        public NotesPathAttribute(string NotesPath)
        {
            _NotesPath = NotesPath;
        }

        public string NotesPath
        {
            get { return _NotesPath; }
        }

        /// <summary>
        /// Returns the path of the first NotesPathAttribute found on the type or inherited from its
        /// bases, or an empty string when there is none.
        /// </summary>
        public static string GetNotesPath(Type objectType)
        {
            foreach (Attribute attribute in objectType.GetCustomAttributes(typeof(NotesPathAttribute), true))
            {
                return ((NotesPathAttribute)attribute).NotesPath;
            }

            return string.Empty;
        }
    }
}
