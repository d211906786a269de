/*
 * Fills a build summary with data fetched over remoting from the build server for the build named
 * by ProjectName and BuildID. The data covers artifacts, build variables, version-control changes
 * recorded by triggers and a few build information metrics. Page_Load creates one server proxy and
 * passes it to each bind method, but only on the first request; on postbacks the bound controls
 * keep their saved state. Row and item events then fill the templated cells, HTML-encoding the
 * text they take from the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using SolviRia.FinalBuilderServer.Remoting;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Web.Classes;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ucBuildOverviewControl : CommonUserControl
    {
        protected Panel PanelCustomMessage;
        protected Label LabelBuildInformation;
        protected Panel PanelArtifacts;
        protected Repeater RepeaterArtifacts;
        protected Panel PanelVersionControlInformation;
        protected GridView GridViewVersionControlInformation;
        protected Panel PanelVariables;
        protected GridView GridViewVariables;

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // ProjectName and BuildID must be assigned before this runs, since each call below
            // uses them.
            if (!IsPostBack)
            {
                IFBServerManager serverManager = RemotingHelper.CreateProxy<IFBServerManager>();

                BindArtifacts(serverManager);
                BindProjectVariables(serverManager);
                BindTriggerOutput(serverManager);
                BindBuildInfoMetrics(serverManager);
            }
        }

        private void BindBuildInfoMetrics(IFBServerManager serverManager)
        {
            LabelBuildInformation.Text = String.Empty;

            // Each entry pairs a display caption with one value from the Build_Info metric
            // category; a missing or empty value leaves its line out.
            Dictionary<string, string> items = new Dictionary<string, string>();
            items.Add("Build Message", serverManager.GetSingleMetricValue<string>(ProjectName, BuildID, "Build_Info", "Custom_Message"));
            items.Add("Build Version", serverManager.GetSingleMetricValue<string>(ProjectName, BuildID, "Build_Info", "Build_Version"));
            items.Add("Download URL", serverManager.GetSingleMetricValue<string>(ProjectName, BuildID, "Build_Info", "Download_Url"));
            items.Add("Website", serverManager.GetSingleMetricValue<string>(ProjectName, BuildID, "Build_Info", "Website"));

            foreach (KeyValuePair<string, string> pair in items)
            {
                if (!String.IsNullOrEmpty(pair.Value))
                {
                    // Only the value is encoded, since the captions are fixed text. For example, a
                    // version of 1.2 adds "Build Version: 1.2<br />".
                    LabelBuildInformation.Text += String.Format("{0}: {1}<br />", pair.Key, HttpUtility.HtmlEncode(pair.Value));
                }
            }

            // The panel shows only when at least one metric had a value.
            PanelCustomMessage.Visible = !String.IsNullOrEmpty(LabelBuildInformation.Text);
        }

        private void BindTriggerOutput(IFBServerManager serverManager)
        {
            FileModificationItem[] triggerOutput = serverManager.GetTriggerOutputFromLog(ProjectName, BuildID);

            // Sorting uses the item type's own comparer. The grid is bound even when the array is
            // empty, so it renders its empty state rather than being hidden.
            if (triggerOutput.Length > 0)
            {
                Array.Sort(triggerOutput, new FileModificationItem.Comparer());
            }

            GridViewVersionControlInformation.DataSource = triggerOutput;
            GridViewVersionControlInformation.DataBind();
        }

        private void BindProjectVariables(IFBServerManager serverManager)
        {
            BuildVariableValueDef[] variables = serverManager.GetBuildVariables(ProjectName, BuildID);

            if (variables.Length > 0)
            {
                Array.Sort(variables, new BuildVariableValueDef.Comparer());
            }

            GridViewVariables.DataSource = variables;
            GridViewVariables.DataBind();
        }

        private void BindArtifacts(IFBServerManager serverManager)
        {
            Artifact[] artifacts = serverManager.GetBuildArtifacts(ProjectName, BuildID);
            // Unlike the grids, the artifact panel is hidden entirely when there is nothing to
            // list.
            Array.Sort(artifacts, new Artifact.Comparer());

            if (artifacts.Length > 0)
            {
                RepeaterArtifacts.DataSource = artifacts;
                RepeaterArtifacts.DataBind();
            }
            else
            {
                PanelArtifacts.Visible = false;
            }
        }

        protected void RepeaterArtifacts_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no Artifact, so the type test skips them.
            if (e.Item.DataItem is Artifact)
            {
                Artifact artifact = (Artifact)e.Item.DataItem;
                HyperLink hyperLink = e.Item.FindControl("HyperLinkValue") as HyperLink;

                if (hyperLink != null)
                {
                    hyperLink.Text = artifact.Value;

                    if (artifact.Type == ArtifactType.Url || artifact.Type == ArtifactType.Folder)
                    {
                        hyperLink.NavigateUrl = artifact.Value;
                    }
                    else if (!String.IsNullOrEmpty(artifact.Value))
                    {
                        hyperLink.NavigateUrl = String.Format("file:///{0}", artifact.Value.Replace('\\', '/'));
                    }
                }
            }
        }

        protected void GridViewVersionControlInformation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // The as-cast gives null for header and footer rows, which have no data item, so only
            // data rows are filled.
            FileModificationItem item = e.Row.DataItem as FileModificationItem;

            if (item != null)
            {
                SetLabel(e.Row, "LabelAction", item.GetAttributeValue(FileModificationItemAttribute.Action));
                SetLabel(e.Row, "LabelUser", item.GetAttributeValue(FileModificationItemAttribute.User));
                SetLabel(e.Row, "LabelVersion", item.GetAttributeValue(FileModificationItemAttribute.Version));
                SetLabel(e.Row, "LabelComment", item.GetAttributeValue(FileModificationItemAttribute.Comment));
            }
        }

        private static void SetLabel(GridViewRow row, string label, string value)
        {
            // A template without the named label is skipped silently, and the value is
            // HTML-encoded before display.
            Label labelControl = row.FindControl(label) as Label;

            if (labelControl != null)
            {
                labelControl.Text = HttpUtility.HtmlEncode(value);
            }
        }

        #endregion

        #region Public Properties

        public string ProjectName { get; set; }

        public string BuildID { get; set; }

        #endregion
    }
}
