/*
 * Builds a map from view name to view URL once, when ViewRegistry is first used, by scanning every
 * type in its own assembly. A type is added only if it implements IView and also carries a
 * ViewAttribute. Callers read the map through Views.
 */
namespace SolviRia.FinalBuilderServer.Web.Views
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Web.UI;
    using System.Security;
    using System.Security.Permissions;
    using SolviRia.FinalBuilderServer.ServerAPI;

    public interface IView
    {
        void SetValues(IEnumerable<ProjectDef> projectCollection, bool hideLogForAnonymous);
    }

    public static class ViewRegistry
    {
        /// <summary>
        /// Keys are ViewAttribute.Name and values are ViewAttribute.Url. Two views with the same
        /// name make Add throw inside the static constructor, and the type initializer then fails.
        /// </summary>
        private static Dictionary<string, string> _Views = new Dictionary<string, string>();

        static ViewRegistry()
        {
            Assembly assemblyType = Assembly.GetAssembly(typeof(ViewRegistry));
            foreach (Type testType in assemblyType.GetTypes())
            {
                // GetInterfaces lists each interface once, so each IView type is tested once. An
                // IView type without a ViewAttribute is skipped.
                foreach (Type ifaceType in testType.GetInterfaces())
                {
                    if (ifaceType == typeof(IView))
                    {
                        ViewAttribute attribute = Attribute.GetCustomAttribute(testType, typeof(ViewAttribute)) as ViewAttribute;
                        if (attribute != null)
                        {
                            _Views.Add(attribute.Name, attribute.Url);
                        }
                    }
                }
            }
        }
        public static Dictionary<string, string> Views
        {
            get
            {
                // Returns the live dictionary, so any change a caller makes is seen by every later
                // reader.
                return _Views;
            }
        }
    }
}
