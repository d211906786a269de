using System;

namespace FinalBuilderServer.Notification.Extensions
{
    /// <summary>
    /// Where a plug-in type lives. Identifier names the plug-in's AppDomain and matches the saved
    /// selection.
    /// </summary>
    [Serializable]
    public class ExtensionInformation
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string TypeName { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
