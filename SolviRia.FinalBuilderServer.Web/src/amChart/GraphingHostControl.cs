/*
 * Renders a Flash amChart into the page. The page sets the size, id, data URL, chart kind and
 * optional settings. At pre-render the control fills in default settings for the chosen kind. It
 * then writes an SWFObject script that loads the chart movie and draws it into the control's
 * panel.
 */
using System;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Web.Classes;
using System.Web.UI;
using System.Web;

namespace SolviRia.FinalBuilderServer.Web.amChart
{
    public class GraphingHostControl : CommonUserControl
    {
        /// <summary>
        /// The member names are lower-cased to name the chart movie, so amline loads
        /// amChart/amline.swf.
        /// </summary>
        public enum Chart
        {
            amline,
            amcolumn
        }

        private string _graphWidth;
        private string _graphHeight;
        private string _dataUrl;
        private string _graphId;
        private GraphSettings _graphSettings;
        /// <summary>
        /// Defaults to amline, the first member, when Mode is never set.
        /// </summary>
        private Chart _mode;
        protected Panel PanelGraph;
        protected Literal LiteralGraphScript;

        public GraphingHostControl()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Settings that were given explicitly are kept; otherwise each chart kind gets its own
            // default.
            if (_graphSettings == null)
            {
                switch (_mode)
                {
                    case Chart.amline:
                        _graphSettings = LineGraphSettings.Default;
                        break;
                    case Chart.amcolumn:
                        _graphSettings = ColumnGraphSettings.Default;
                        break;
                }
            }

            // The include is registered under one key, so several of these controls on a page
            // share a single script reference.
            Page.ClientScript.RegisterClientScriptInclude("SWFObject", VirtualPathUtility.ToAbsolute("~/scripts/swfobject.js"));
            string html =@"
        <script type='text/javascript'>
            var so = new SWFObject('amChart/{0}.swf', '{1}', '{2}', '{3}', '8', '#FFFFFF');
            so.addVariable('path', 'amChart/');
            so.addVariable('data_file', escape('{4}'));
            so.addVariable('chart_settings', '{5}');
            so.addVariable('preloader_color', '#999999');
            so.addParam('wmode', 'transparent');
            so.write('{6}');    
        </script> 
";
            // The placeholders are filled in this order: movie name, chart id, width, height, data
            // URL, settings XML and the panel's client id. The panel's client id is where the
            // script writes the chart.
            LiteralGraphScript.Text = string.Format(html, Enum.GetName(typeof(Chart), _mode).ToLower(), _graphId, _graphWidth, _graphHeight, _dataUrl, _graphSettings.WriteXml(), PanelGraph.ClientID);
        }

        //Properties
        public string GraphWidth
        {
            get { return _graphWidth; }
            set { _graphWidth = value; }
        }

        public string GraphHeight
        {
            get { return _graphHeight; }
            set { _graphHeight = value; }
        }

        public string DataUrl
        {
            get { return _dataUrl; }
            set { _dataUrl = value; }
        }

        public string GraphId
        {
            get { return _graphId; }
            set { _graphId = value; }
        }

        public GraphSettings GraphSettings
        {
            get { return _graphSettings; }
            set { _graphSettings = value; }
        }

        public Chart Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
    }
}
