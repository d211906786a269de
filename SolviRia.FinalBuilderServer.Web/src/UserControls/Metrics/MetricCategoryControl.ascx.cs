/*
 * Renders one metrics category as a line graph. The charting control fetches its data from a
 * handler URL built from the project, category, date range and failed-build flag. Page_Load runs
 * on every request: it derives the graph id from CategoryId and restores the user's grid-line
 * choices from their profile into two check boxes. It then copies those choices into the graph
 * settings and wires client script, so ticking a box changes the live graph without a postback.
 * The Default link stores the current check box state back to the profile and reloads the page so
 * the next request reads it. The public properties are read in Page_Load, so they must be set
 * before it runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls.Metrics
{
    public class MetricCategoryControl : CommonUserControl
    {
        protected Label LabelCategoryName;
        protected ImageButton ImageButtonSettings;
        protected ImageButton ImageButtonSave;
        protected PopupPanel PopupPanelGraphSettings;
        protected Image ImageGraphSettings;
        protected Label LabelGraphSettings;
        protected HyperLink HyperLinkPopupPanelClose;
        protected Image ImagePopupPanelClose;
        protected CheckBox CheckBoxEnableHorizontalGridLines;
        protected CheckBox CheckBoxEnableVerticalGridLines;
        protected LinkButton LinkButtonDefault;
        protected amChart.GraphingHostControl GraphCategory;

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            GraphCategory.GraphId = GeneratedGraphId;
            // Underscores in the category id become spaces for display. For example, "Build_Time"
            // shows as "Build Time" and gets the graph id "Graph_Build_Time".
            LabelCategoryName.Text = CategoryId.Replace('_', ' ');

            // Loading the profile settings before the grid options are set means the graph starts
            // with the saved grid lines, not just the markup defaults of the check boxes.
            LoadAppearanceSettings();

            // Dates are sent as DateTime tick counts and the flag as "True" or "False". Project
            // and category are URL-encoded because they can hold any text.
            GraphCategory.DataUrl = String.Format("amChart/Data/Load.ashx?Name=Metrics&ProjectName={0}&Category={1}&From={2}&To={3}&IncludeFailed={4}", HttpUtility.UrlEncode(ProjectName), HttpUtility.UrlEncode(CategoryId), _fromDate.Ticks, _toDate.Ticks, _includeFailed);

            GraphCategory.GraphSettings = amChart.ObjectModel.LineGraphSettings.Default;

            GraphCategory.GraphSettings.PlotArea.Margins.Bottom = 100;
            GraphCategory.GraphSettings.PlotArea.Margins.Top = 110;
            GraphCategory.GraphSettings.PlotArea.Margins.Right = 100;
            // The vertical box maps to the X grid, while the horizontal box controls both the left
            // and right Y grids together.
            GraphCategory.GraphSettings.Grid.X.Enabled = CheckBoxEnableVerticalGridLines.Checked;
            GraphCategory.GraphSettings.Grid.Y_Left.Enabled = CheckBoxEnableHorizontalGridLines.Checked;
            GraphCategory.GraphSettings.Grid.Y_Right.Enabled = CheckBoxEnableHorizontalGridLines.Checked;

            RegisterClientScript();
        }

        private void RegisterClientScript()
        {
            string script = @"
                function SaveGraph(graphId, exportUrl)
                {
                    if (confirm('It may take a moment to save the graph as the data has to be collected from the logs. Are you sure you want to save the graph?'))
                    {
                        var graph = document.getElementById(graphId);
                       
                        if (graph)
                        {
                            graph.exportImage(exportUrl);
                        }
                    } 
                }
                function SetGraphParameter(graphId, checkBoxId, name, valueChecked, valueUnchecked)
                {
                    var graph = document.getElementById(graphId);
                    var checkBox = document.getElementById(checkBoxId);
                   
                    if (checkBox)
                    {
                        var value = checkBox.checked ? valueChecked : valueUnchecked;                        
           
                        if (graph)
                        {
                            graph.setParam(name, value);
                        }
                    }
                }
";

            // Registering under a fixed type and key means the script block is emitted only once
            // per page, even when several category controls are on it.
            Page.ClientScript.RegisterClientScriptBlock(typeof(MetricCategoryControl), "GraphFunctions", script, true);

            // The trailing return false cancels the image button's postback. Saving is done
            // entirely by the graph's exportImage call after the user confirms.
            ImageButtonSave.OnClientClick = String.Format("SaveGraph('{0}', '{1}'); return false;", GeneratedGraphId, VirtualPathUtility.ToAbsolute("~/amChart/export.aspx"));

            // InputAttributes puts the handler on the input element itself rather than on the span
            // ASP.NET wraps around a CheckBox.
            CheckBoxEnableVerticalGridLines.InputAttributes.Add("onclick", String.Format("SetGraphParameter('{0}', '{1}', '{2}', '{3}', '{4}');", GeneratedGraphId, CheckBoxEnableVerticalGridLines.ClientID, "grid.x.enabled", "true", "false"));
            // Format slots: {0} is the graph id, {1} the check box id, {2} and {3} the left and
            // right Y grid parameter names, and {4} and {5} the values for checked and unchecked.
            // The two calls keep both Y grids in step.
            CheckBoxEnableHorizontalGridLines.InputAttributes.Add("onclick", String.Format("SetGraphParameter('{0}', '{1}', '{2}', '{4}', '{5}'); SetGraphParameter('{0}', '{1}', '{3}', '{4}', '{5}');", GeneratedGraphId, CheckBoxEnableHorizontalGridLines.ClientID, "grid.y_left.enabled", "grid.y_right.enabled", "true", "false"));
        }

        private void LoadAppearanceSettings()
        {
            var authentication = CommonPage.GetAuthentication();

            // When the user has no stored value, the check boxes keep their markup state.
            if (CommonPage.Profile.HasValue(authentication, CommonPage.Username, SolviRia.FinalBuilderServer.Management.Profiles.ProfileProperty.MetricsAppearance))
            {
                string settings = CommonPage.Profile.GetValue(authentication, CommonPage.Username, SolviRia.FinalBuilderServer.Management.Profiles.ProfileProperty.MetricsAppearance);

                if (!String.IsNullOrEmpty(settings))
                {
                    // The stored text is a flags enum name list as written by
                    // SaveAppearanceSettings, for example "EnableHorizontalGridLines,
                    // EnableVerticalGridLines" or "None". Enum.Parse throws on a name it does not
                    // know.
                    MetricAppearanceOptions options = (MetricAppearanceOptions)Enum.Parse(typeof(MetricAppearanceOptions), settings);
                    CheckBoxEnableHorizontalGridLines.Checked = (options & MetricAppearanceOptions.EnableHorizontalGridLines) == MetricAppearanceOptions.EnableHorizontalGridLines;
                    CheckBoxEnableVerticalGridLines.Checked = (options & MetricAppearanceOptions.EnableVerticalGridLines) == MetricAppearanceOptions.EnableVerticalGridLines;
                }
            }
        }

        private void SaveAppearanceSettings()
        {
            // Starting from None means unticking both boxes stores "None". That parses back to no
            // flags, so both boxes are unticked on the next load.
            MetricAppearanceOptions options = MetricAppearanceOptions.None;

            if (CheckBoxEnableHorizontalGridLines.Checked)
            {
                options |= MetricAppearanceOptions.EnableHorizontalGridLines;
            }

            if (CheckBoxEnableVerticalGridLines.Checked)
            {
                options |= MetricAppearanceOptions.EnableVerticalGridLines;
            }

            CommonPage.Profile.SetValue(CommonPage.GetAuthentication(), CommonPage.Username, SolviRia.FinalBuilderServer.Management.Profiles.ProfileProperty.MetricsAppearance, options.ToString());
        }

        protected void LinkButtonDefault_Click(object sender, EventArgs e)
        {
            SaveAppearanceSettings();
            // Redirecting to the same URL makes the browser issue a fresh request, which reloads
            // the just-saved settings through Page_Load.
            Response.Redirect(Request.Url.ToString());
        }

        #endregion

        #region Public Properties

        private string _categoryId;
        public string CategoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        /// <summary>
        /// The same id names the graph element and is passed to the client functions. Two category
        /// controls on one page therefore need different CategoryId values to stay distinct.
        /// </summary>
        private string GeneratedGraphId
        {
            get { return String.Format("Graph_{0}", CategoryId); }
        }

        private DateTime _fromDate;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        private DateTime _toDate;
        public DateTime ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }

        private bool _includeFailed;
        public bool IncludeFailed
        {
            get { return _includeFailed; }
            set { _includeFailed = value; }
        }

        #endregion
    }
}
