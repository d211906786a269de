namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// A build tree node in the tree view
    /// </summary>
    public class BuildTreeNode : LogTreeNode
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="row"></param>
        public BuildTreeNode(RowData row)
            : base(row)
        {

        }

        /// <summary>
        /// Create the tree node based on a build log line
        /// </summary>
        /// <param name="row"></param>
        protected override void Populate(RowData row)
        {
            this.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;

            // LogID is stored as the value for the on-demand child load.
            this.Value = row.Row.LogID;
            this.Expanded = true;
            this.PopulateOnDemand = true;

            this.ImageUrl = "~/Images/BuildLog.bmp";
            this.ImageToolTip = "Build Log";
            this.ToolTip = "Build Log";

            // The build log row acts as the column header, so its columns hold the literal
            // captions in bold instead of times.
            this.Text = this.BuildRow(
                System.Web.HttpUtility.HtmlEncode(row.Row.Text),
                "Start Time", "End Time", "Elapsed Time", "Result",
                true);
        }
    }
}
