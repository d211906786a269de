/*
 * Describes chart grid lines for the x axis and the left and right y axes, writing them as x,
 * y_left and y_right inside a grid element. GraphSettings appends that element to its settings,
 * and each axis writes its enabled flag, color and approximate line count.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class GridSettings : IXmlContentWriter
    {
       
        private GridAxis _x;
        private GridAxis _y_Left;
        private GridAxis _y_right;

        public GridSettings()
        {
            _x = new GridAxis();
            _y_Left = new GridAxis();
            _y_right = new GridAxis();
        }

        public GridAxis X
        {
            get { return _x; }
            set { _x = value; }
        }

        public GridAxis Y_Left
        {
            get { return _y_Left; }
            set { _y_Left = value; }
        }

        public GridAxis Y_Right
        {
            get { return _y_right; }
            set { _y_right = value; }
        }

        public XmlElement WriteXml(XmlDocument document, string name)
        {
            XmlElement element = document.CreateElement(name);
            element.AppendChild(_x.WriteXml(document, "x"));
            element.AppendChild(_y_Left.WriteXml(document, "y_left"));
            element.AppendChild(_y_right.WriteXml(document, "y_right"));
            return element;
        }

        /// <summary>
        /// Grid options for one axis. Unlike most sections, it writes every element even when
        /// unset.
        /// </summary>
        public class GridAxis:IXmlContentWriter
        {
            private String _color;
            private int _gridLineCount;
            private bool _enabled;

            public String Color
            {
                get { return _color; }
                set { _color = value; }
            }

            public int GridLineCount
            {
                get { return _gridLineCount; }
                set { _gridLineCount = value; }
            }

            public bool Enabled
            {
                get { return _enabled;}
                set { _enabled = value;}
            }

            public XmlElement WriteXml(XmlDocument document, String name)
            {
                XmlElement element = document.CreateElement(name);

                // enabled is always present and is false unless set, since the lowercased Boolean
                // text is never empty.
                XmlWriterUtilities.AppendElement(document, element, "enabled", _enabled.ToString().ToLower(), false, true);

                // Color is assigned directly as text, so a null color still produces an empty
                // color element rather than being skipped, as with the x axis in
                // LineGraphSettings.Default.
                XmlElement colorElement = document.CreateElement("color");
                colorElement.InnerText = _color;
                element.AppendChild(colorElement);

                XmlElement gridCountElement = document.CreateElement("approx_count");
                // A line count of 0 is written as 0.
                gridCountElement.InnerText = Convert.ToString(_gridLineCount);
                element.AppendChild(gridCountElement);

                return element;
            }

        }

    }
}
