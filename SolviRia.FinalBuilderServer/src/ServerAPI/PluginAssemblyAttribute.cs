using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    /// <summary>
    /// Marks an assembly beside the server whose trigger and condition types are loaded as plugins.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class PluginAssemblyAttribute : Attribute
    {
    }
}
