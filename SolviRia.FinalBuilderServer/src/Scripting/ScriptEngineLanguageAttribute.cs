/*
 * Class-level attribute that tags a type with the ScriptLanguage it serves. The language is set
 * through the constructor and can still be changed afterward.
 */
using System;

namespace SolviRia.FinalBuilderServer.Scripting
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptEngineLanguageAttribute : Attribute
    {
        public ScriptLanguage Language { get; set; }

        public ScriptEngineLanguageAttribute(ScriptLanguage language)
        {
            Language = language;
        }
    }
}
