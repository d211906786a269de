/*
 * Attribute for classes that pairs a display name with a control URL; ucDetailsViewControl carries
 * one naming it "Detailed" at its own .ascx path.
 */
using System;

namespace SolviRia.FinalBuilderServer.Web.Views
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewAttribute : Attribute
    {
        private string _name;
        private string _url;

        public ViewAttribute(string name, string url)
        {
            _name = name;
            _url = url;
        }
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
