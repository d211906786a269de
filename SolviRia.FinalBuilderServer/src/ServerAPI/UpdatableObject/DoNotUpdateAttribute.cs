using System;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    /// <summary>
    /// Marks a field that BaseUpdateable.Update leaves as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DoNotUpdateAttribute : Attribute
    {
    }
}
