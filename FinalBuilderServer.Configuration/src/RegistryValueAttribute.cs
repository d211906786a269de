using System;

namespace FinalBuilderServer.Configuration
{
    /// <summary>
    /// Marks a property that RegistryPersister keeps in a registry value of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RegistryValueAttribute : Attribute
    {
    }
}
