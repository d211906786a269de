/*
 * Marks a handler class with a name and the IIS versions it supports; TryFindHandler picks the
 * class when the detected version appears in Versions, so passing no versions means it is never
 * chosen.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    public class WebConfigurationHandlerAttribute : Attribute
    {
        private string _name;
        private IISVersion[] _versions;

        public WebConfigurationHandlerAttribute(string name, params IISVersion[] versions) : base()
        {
            _name = name;
            _versions = versions;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IISVersion[] Versions
        {
            get { return _versions; }
            set { _versions = value; }
        }
    }
}
