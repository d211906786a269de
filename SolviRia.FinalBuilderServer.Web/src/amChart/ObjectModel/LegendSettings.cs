/*
 * Holds legend options and writes them as a legend element containing a y position and a values
 * section; GraphSettings appends it to its settings. Every element is written whatever its value,
 * so a y of 0 still appears as 0.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class LegendSettings : IXmlContentWriter
    {
        /// <summary>
        /// Values exists from construction, so the Default initializers in the chart settings can
        /// set Enabled, Width, Align and Text in place.
        /// </summary>
        public LegendSettings()
        {
            _values = new LegendValues();
        }

        private int _y;
        
        private LegendValues _values;

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public LegendValues Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public XmlElement WriteXml(XmlDocument document, String name)
        {
            XmlElement element = document.CreateElement(name);
            XmlElement yElement = document.CreateElement("y");
            yElement.InnerText = Convert.ToString(_y);
            element.AppendChild(yElement);
            element.AppendChild(_values.WriteXml(document, "values"));
            return element;
        }



        /// <summary>
        /// Options for the values shown beside legend entries, each written as its own child
        /// element.
        /// </summary>
        public class LegendValues : IXmlContentWriter
        {
            private bool _enabled;
            private int _width;
            private String _align;
            private String _text;


            public bool Enabled
            {
                get { return _enabled; }
                set { _enabled = value; }
            }

            public int Width
            {
                get { return _width; }
                set { _width = value; }
            }

            public String Align
            {
                get { return _align; }
                set { _align = value; }
            }

            public String Text
            {
                get { return _text; }
                set { _text = value; }
            }

            public XmlElement WriteXml(XmlDocument document, String name)
            {
                XmlElement element = document.CreateElement(name);
                XmlElement enabledElement = document.CreateElement("enabled");
                // Lowercased so the Boolean is written as true or false.
                enabledElement.InnerText = Convert.ToString(_enabled).ToLower();
                element.AppendChild(enabledElement);

                XmlElement widthElement = document.CreateElement("width");
                widthElement.InnerText = Convert.ToString(_width);
                element.AppendChild(widthElement);

                XmlElement alignElement = document.CreateElement("align");
                // A null Align still produces an empty align element.
                alignElement.InnerText = _align;
                element.AppendChild(alignElement);

                XmlElement textElement = document.CreateElement("text");
				// Text goes into a CDATA section, so a template such as : {value} and any markup
				// characters are written as given.
				XmlCDataSection textCDATA = document.CreateCDataSection(_text);
				textElement.AppendChild(textCDATA);
                element.AppendChild(textElement);
                return element;
            }
        }
    }
}
