using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Marks a trigger or condition type that registries offer only when the AllowUntrustedPlugins
    /// setting is on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UntrustedPluginAttribute : Attribute
    {
    }
}
