/*
 * Renders a single action row of the build log as a tree node whose children load on demand. The
 * row's text, times and result icon come from the shared LogTreeNode helpers, and Populate runs
 * from the base constructor.
 */
using System;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// An action node in the tree view
    /// </summary>
    public class ActionTreeNode : LogTreeNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="row"></param>
        public ActionTreeNode(RowData row)
            : base(row)
        {

        }

        /// <summary>
        /// Populate the node
        /// </summary>
        /// <param name="row"></param>
        protected override void Populate(RowData row)
        {
            this.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;

            this.Value = row.Row.LogID;
            // Unlike build and action-list nodes, an action starts collapsed, so its children are
            // fetched only when the user expands it.
            this.Expanded = false;
            this.PopulateOnDemand = true;

            this.ImageUrl = "~/Images/Action.bmp";
            this.ImageToolTip = "Action";
            this.ToolTip = "Action";

            // The bold flag is false, which keeps action rows in normal weight under the bold
            // column headings of the build or filter header row.
            this.Text = this.BuildRow(
                System.Web.HttpUtility.HtmlEncode(row.Row.Text),
                    row.Row.StartTime.ToLongTimeString(),
                    this.FormatEndTime(row),
                    this.FormatElapsedTime(this.GetElapsedTime(row)),
                    this.GetResultImage(row),
                    false);
        }
    }
}
