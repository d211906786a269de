/*
 * Base for chart settings. It holds the parts common to every chart type and writes them as one
 * settings document, calling the subclass's WriteExtraXml partway through so each chart type
 * inserts its own sections. The element order is fixed: redraw, add_time_stamp,
 * decimals_separator, the subclass sections, then plot_area, grid and legend.
 */
using System;
using System.Text;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public abstract class GraphSettings
    {
        protected PlotAreaSettings _plotArea;
        protected GridSettings _grid;
        protected LegendSettings _legend;
        protected bool _redraw;
        String _decimalsSeparator;
        bool _addTimeStamp;
        public abstract void WriteExtraXml(XmlDocument document, XmlElement settingsElement);

        public String DecimalsSeperator
        {
            get { return _decimalsSeparator; }
            set { _decimalsSeparator = value; }
        }

        /// <summary>
        /// Plot area, grid and legend exist from construction, so subclass Default initializers can
        /// set their members in place.
        /// </summary>
        public GraphSettings()
        {
            _plotArea = new PlotAreaSettings();
            _grid = new GridSettings();
            _legend = new LegendSettings();
        }

        public PlotAreaSettings PlotArea
        {
            get { return _plotArea; }
            set { _plotArea = value; }
        }

        public GridSettings Grid
        {
            get { return _grid; }
            set { _grid = value; }
        }

        public LegendSettings Legend
        {
            get { return _legend; }
            set { _legend = value; }
        }


        public bool Redraw
        {
            get { return _redraw; }
            set { _redraw = value; }
        }

        public bool AddTimeStamp
        {
            get { return _addTimeStamp; }
            set { _addTimeStamp = value; }
        }


        public String WriteXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("settings");

            XmlElement redrawElement = doc.CreateElement("redraw");
            // Boolean.ToString gives True or False; lowercasing yields true or false, here and for
            // add_time_stamp.
            redrawElement.InnerText = Convert.ToString(_redraw).ToLower();
            root.AppendChild(redrawElement);

            XmlWriterUtilities.AppendElement(doc, root, "add_time_stamp", _addTimeStamp.ToString().ToLower(), false, true);
            // A null or empty separator is left out.
            XmlWriterUtilities.AppendElement(doc, root, "decimals_separator", _decimalsSeparator, false, false);


            WriteExtraXml(doc, root);

            root.AppendChild(_plotArea.WriteXml(doc, "plot_area"));
            root.AppendChild(_grid.WriteXml(doc, "grid"));
            root.AppendChild(_legend.WriteXml(doc, "legend"));

            doc.AppendChild(root);

            StringBuilder sb = new System.Text.StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            // The returned text holds only the settings element, with no XML declaration.
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.WriteTo(writer);
            }
            return sb.ToString();
        }
    }
}
