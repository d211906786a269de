/*
 * Writes the plot area section as a margins element with left, right, top and bottom children,
 * taken from a Margin object created in the constructor.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class PlotAreaSettings : IXmlContentWriter
    {

        /// <summary>
        /// The margin object exists from construction, so chart defaults can set Margins members in
        /// place.
        /// </summary>
        public PlotAreaSettings()
        {
            _margins = new Margin();
        }

        private Margin _margins;

        public Margin Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }
        
        /// <summary>
        /// Each margin is written as text whatever its value, so unset margins appear as 0; the
        /// column default's bottom margin of 100 writes a bottom element with text 100.
        /// </summary>
        public XmlElement WriteXml(XmlDocument document, String name)
        {
            XmlElement element = document.CreateElement(name);
            XmlElement marginsElement = document.CreateElement("margins");
            XmlElement leftElement = document.CreateElement("left");
            leftElement.InnerText = Convert.ToString(_margins.Left);
            marginsElement.AppendChild(leftElement);

            XmlElement rightElement = document.CreateElement("right");
            rightElement.InnerText = Convert.ToString(_margins.Right);
            marginsElement.AppendChild(rightElement);

            XmlElement topElement = document.CreateElement("top");
            topElement.InnerText = Convert.ToString(_margins.Top);
            marginsElement.AppendChild(topElement);

            XmlElement bottomElement = document.CreateElement("bottom");
            bottomElement.InnerText = Convert.ToString(_margins.Bottom);
            marginsElement.AppendChild(bottomElement);

            element.AppendChild(marginsElement);
            return element;

        }

    }
}
