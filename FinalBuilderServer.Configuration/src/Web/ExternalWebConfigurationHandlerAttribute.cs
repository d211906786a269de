/*
 * Assembly-level attribute listing the IIS versions an external handler assembly supports, stored
 * as passed; with no arguments the params array is empty.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExternalWebConfigurationHandlerAttribute : Attribute
    {
        private IISVersion[] _supportedVersion;

        public ExternalWebConfigurationHandlerAttribute(params IISVersion[] versions)
        {
            _supportedVersion = versions;
        }

        public IISVersion[] SupportedVersions
        {
            get { return _supportedVersion; }
            set { _supportedVersion = value; }
        }
    }
}
