/*
 * Names, on a handler class, the writer type CreateWizardWriter instantiates through its
 * parameterless constructor.
 */
using System;

namespace FinalBuilderServer.Configuration.Web
{
    public class WizardWriterAttribute : Attribute
    {
        private Type _writerType;

        public WizardWriterAttribute(Type writer) : base()
        {
            _writerType = writer;
        }

        public Type WriterType
        {
            get { return _writerType; }
            set { _writerType = value; }
        }
    }
}
