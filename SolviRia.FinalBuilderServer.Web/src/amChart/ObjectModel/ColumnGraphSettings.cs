/*
 * Settings for a column chart. It adds depth, angle, a column section and a category values
 * section to the shared settings that GraphSettings writes. It does this through the WriteExtraXml
 * hook, which the base WriteXml calls after the decimals separator and before the plot area.
 * Default returns a new, preconfigured instance on each call, so a caller may change it without
 * affecting others.
 */
using System;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class ColumnGraphSettings : GraphSettings
    {
        private ColumnSettings _column;

        private ColumnGraphValuesSettings _values;

        private int _columnDepth;

        private int _columnAngle;

        /// <summary>
        /// Both sections exist from construction, so WriteExtraXml and the Default initializer can
        /// reach their members without null checks.
        /// </summary>
        public ColumnGraphSettings()
        {
            _column = new ColumnSettings();
            _values = new ColumnGraphValuesSettings();
        }

        public ColumnSettings Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public ColumnGraphValuesSettings Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public int ColumnDepth
        {

            get { return _columnDepth; }
            set { _columnDepth = value; }
        }

        public int ColumnAngle
        {
            get { return _columnAngle; }
            set { _columnAngle = value; }
        }
        /// <summary>
        /// A depth or angle of 0 becomes an empty string, which AppendElement drops, so 0 means the
        /// element is left out; a depth of 15 writes 15 as the element text. The column and values
        /// sections are always written.
        /// </summary>
        public override void WriteExtraXml(XmlDocument document, XmlElement settingsElement)
        {
            XmlWriterUtilities.AppendElement(document, settingsElement, "depth", ColumnDepth == 0 ? string.Empty : ColumnDepth.ToString(), false, false);
            XmlWriterUtilities.AppendElement(document, settingsElement, "angle", ColumnAngle == 0 ? string.Empty : ColumnAngle.ToString(), false, false);
            settingsElement.AppendChild(_column.WriteXml(document, "column"));
            
            settingsElement.AppendChild(_values.WriteXml(document, "values"));
        }

        public static ColumnGraphSettings Default
        {
            get
            {
                // The nested initializers set members on the objects the constructors already
                // created rather than replacing them. CategoryFrequency, ColumnDepth and
                // ColumnAngle keep 0, so depth and angle are omitted while frequency is written as
                // 0.
                return new ColumnGraphSettings()
                           {
                               Redraw = true,
                               DecimalsSeperator = ".",
                               AddTimeStamp = true,
                               _column = {BalloonText = "{series} - {value}", Type = "stacked"},
                               Values = {CategoryRotate = 45},
                               PlotArea = {
                                              Margins = {
                                                            Left = 45,
                                                            Right = 85,
                                                            Top = 40,
                                                            Bottom = 100
                                                        }

                                          },
                               Legend = {
                                            Values = {
                                                            Enabled = true,
                                                            Width = 60,
                                                            Align = "left",
                                                            Text = ": {value}"

                                                     }
                                        }
                           };
            }
        }
    }
}
