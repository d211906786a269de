/*
 * Holds label options for each axis of a line chart and writes them as x, y_left and y_right
 * elements inside a values element, in that order regardless of field order. LineGraphSettings
 * supplies this section through WriteExtraXml.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class LineGraphValuesSettings:IXmlContentWriter
    {
        /// <summary>
        /// All three axes are created up front, so callers and initializers can set Rotate and
        /// TextSize without null checks.
        /// </summary>
        public LineGraphValuesSettings()
        {
            _x = new ValuesAxis();
            _y_left = new ValuesAxis();
            _y_right = new ValuesAxis();
        }

        public class ValuesAxis : IXmlContentWriter
        {
            private int _rotate;
            
            public int Rotate
            {
                get { return _rotate; }
                set { _rotate = value; }
            }

            public int TextSize { get; set; }

            /// <summary>
            /// Rotate is always written, 0 included. A TextSize of 0 counts as unset and is left
            /// out, while 11 writes a text_size element with text 11.
            /// </summary>
            public XmlElement WriteXml(XmlDocument document, String name)
            {
               XmlElement axisElement = document.CreateElement(name);

                XmlElement rotateElement = document.CreateElement("rotate");
                rotateElement.InnerText = Convert.ToString(_rotate);
                axisElement.AppendChild(rotateElement);


                XmlWriterUtilities.AppendElement(document, axisElement, "text_size", TextSize == 0 ? string.Empty : TextSize.ToString(), false, false);
              
                return axisElement;
            }

        }

        private ValuesAxis _x;
        private ValuesAxis _y_right;
        private ValuesAxis _y_left;

        public ValuesAxis X
        {
            get { return _x; }
            set { _x = value; }
        }

        public ValuesAxis Y_Left
        {
            get { return _y_left; }
            set { _y_left = value; }
        }

        public ValuesAxis Y_Right
        {
            get { return _y_right; }
            set { _y_right = value; }
        }


        public XmlElement WriteXml(XmlDocument document, String name)
        {
            XmlElement element = document.CreateElement(name);
            element.AppendChild(_x.WriteXml(document,"x"));
            element.AppendChild(_y_left.WriteXml(document,"y_left"));
            element.AppendChild(_y_right.WriteXml(document,"y_right"));
            return element;
            
        }

    }
}
