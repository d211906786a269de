/*
 * Attribute that records one IISConfigurationType, set through the constructor and changeable
 * afterwards through the ConfigurationType property.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    public class RequiredForConfigurationTypeAttribute : Attribute
    {
        private FinalBuilderServer.Configuration.Web.IISConfigurationType _configurationType;

        public RequiredForConfigurationTypeAttribute(IISConfigurationType configurationType) : base()
        {
            _configurationType = configurationType;
        }

        public IISConfigurationType ConfigurationType
        {
            get { return _configurationType; }
            set { _configurationType = value; }
        }
    }
}
