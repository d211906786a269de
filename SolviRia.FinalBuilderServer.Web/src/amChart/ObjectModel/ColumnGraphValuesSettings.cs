/*
 * Writes a values section holding one category element, which carries the category frequency and
 * label rotation of a column chart.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class ColumnGraphValuesSettings:IXmlContentWriter
    {
        private int _categoryFrequency;
        private int _categoryRotate;

        public int CategoryFrequency
        {
            get { return _categoryFrequency; }
            set { _categoryFrequency = value; }
        }

        public int CategoryRotate
        {
            get { return _categoryRotate; }
            set { _categoryRotate = value; }
        }

        public XmlElement WriteXml(XmlDocument document, String name)
        {
            XmlElement element = document.CreateElement(name);
            XmlElement category = document.CreateElement("category");

            // Both values are written even when 0, since an int's text is never empty; a rotation
            // of 45 gives a rotate element with text 45.
            XmlWriterUtilities.AppendElement(document, category, "frequency", _categoryFrequency.ToString(), false, false);
            XmlWriterUtilities.AppendElement(document, category, "rotate", _categoryRotate.ToString(), false , false);
            element.AppendChild(category);
            return element;

        }

    }

}
