/*
 * Places a wizard page class in the wizard of one exact handler type; Index is the page's sort
 * key, and two pages sharing an Index for one handler make AddPage throw.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    public class WizardPageAttribute : Attribute
    {
        private int _index;
        private Type _handlerType;

        public WizardPageAttribute(int index, Type handlerType) : base()
        {
            _index = index;
            _handlerType = handlerType;
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public Type HandlerType
        {
            get { return _handlerType; }
            set { _handlerType = value; }
        }
    }
}
