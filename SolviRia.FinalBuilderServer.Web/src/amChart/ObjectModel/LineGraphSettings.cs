/*
 * Settings for a line chart. It adds one values section, with label options for each axis, to the
 * shared settings that GraphSettings writes. WriteExtraXml places it between the decimals
 * separator and plot_area. Default returns a fresh, preconfigured instance on each call.
 */
using System.Xml;

namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    public class LineGraphSettings : GraphSettings
    {
        LineGraphValuesSettings _values;

        /// <summary>
        /// The base constructor runs first and creates the plot area, grid and legend, and this
        /// constructor adds the values section, so every part Default touches exists.
        /// </summary>
        public LineGraphSettings()
        {
            _values = new LineGraphValuesSettings();
        }

        public LineGraphValuesSettings Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public static LineGraphSettings Default
        {
            get
            {
                // The nested initializers set members on existing objects rather than creating new
                // ones. The x grid has a line count but no color, so its color element is written
                // empty. No axis sets Enabled, so each grid axis writes enabled as false. Label
                // rotation is 45 on x and 0 on both y axes, and the bottom margin is 40, against
                // 100 in the column default.
                return new LineGraphSettings()
                           {
                               Redraw = true,
                               DecimalsSeperator = ".",
                               AddTimeStamp = true,
                               PlotArea = { 
                                              Margins = { 
                                                            Left = 45,
                                                            Right = 85,
                                                            Top = 40,
                                                            Bottom = 40 
                                                        }
                                          },
                               Grid = { 
                                        X = { 
                                                GridLineCount = 30
                                            }, 
                                        Y_Left = {
                                                    Color = "#999999", 
                                                    GridLineCount = 10

                                                }, 
                                        Y_Right = { 
                                                    Color = "#999999", 
                                                    GridLineCount = 10
                                                  }
                                      },
                               Values = { 
                                            X = { Rotate = 45 }, 
                                            Y_Left = { Rotate = 0 }, 
                                            Y_Right = {Rotate = 0} 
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

        public override void WriteExtraXml(XmlDocument document, XmlElement settingsElement)
        {
            settingsElement.AppendChild(_values.WriteXml(document, "values"));
        }
    }
}
