/*
 * Holds the look and animation options for the columns of a column chart and writes them as child
 * elements of a named element, leaving out unset ones.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class ColumnSettings : IXmlContentWriter
    {
        private String _type;
        private TimeSpan _growTime;
        private String _growEffect;
        private String _dataLabels;
        private String _balloonText;
        private int _alpha;
       
        public String Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public TimeSpan GrowTime
        {
            get { return _growTime; }
            set { _growTime = value; }
        }

        public String GrowEffect
        {
            get { return _growEffect; }
            set { _growEffect = value; }
        }

        public String DataLabels
        {
            get { return _dataLabels; }
            set { _dataLabels = value; }
        }

        public String BalloonText
        {
            get { return _balloonText; }
            set { _balloonText = value; }
        }

        public int Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        public XmlElement WriteXml(XmlDocument document, string name)
        {
            XmlElement element = document.CreateElement(name);
            XmlWriterUtilities.AppendElement(document, element, "type", _type, false, false);
            // GrowTime is written in seconds, including any fraction; the default zero span writes
            // 0, so this element is always present.
            XmlWriterUtilities.AppendElement(document, element, "grow_time", _growTime.TotalSeconds.ToString(), false, false);
            XmlWriterUtilities.AppendElement(document, element, "grow_effect", _growEffect, false, false);
            // Data labels and balloon text go into CDATA sections, so placeholders such as
            // {series} - {value} and any markup characters are written untouched. Like type and
            // grow effect, they are left out when null or empty.
            XmlWriterUtilities.AppendElement(document, element, "data_labels", _dataLabels, true, false);
            XmlWriterUtilities.AppendElement(document, element, "balloon_text", _balloonText, true, false);
            // An alpha of 0 is treated as unset and omitted; any other value is written as its
            // number.
            XmlWriterUtilities.AppendElement(document, element, "alpha", _alpha == 0 ? string.Empty : _alpha.ToString(), false, false);
            return element;
        }
    }
}
