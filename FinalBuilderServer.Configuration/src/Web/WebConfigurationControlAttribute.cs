/*
 * Class-only attribute that pairs an edit control with one handler type and one configuration
 * type. WebConfigurationFactory.CreateHandlerControl picks a control only when both match the
 * handler exactly, so a subclass of the named handler type does not match.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WebConfigurationControlAttribute : Attribute
    {
        private Type _handlerType;
        private IISConfigurationType _configurationType;

        public WebConfigurationControlAttribute(Type handlerType, IISConfigurationType configurationType) : base()
        {
            _handlerType = handlerType;
            _configurationType = configurationType;
        }

        public Type HandlerType
        {
            get { return _handlerType; }
            set { _handlerType = value; }
        }

        public IISConfigurationType ConfigurationType
        {
            get { return _configurationType; }
            set { _configurationType = value; }
        }
    }
}
