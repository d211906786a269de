// Stand-in for the obfuscator's marker attributes (SmartAssembly.Attributes), an outside
// library no registry serves. The project's files only mark types and members with them;
// they carry no behaviour.
using System;

namespace SmartAssembly.Attributes
{
    /// <summary>Marks a type whose name must survive obfuscation.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute
    {
    }

    /// <summary>Marks a member whose name must survive obfuscation.</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
