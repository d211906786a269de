/*
 * Renders an action-list row of the build log as a tree node that starts expanded and gets its
 * children from the tree view's populate-on-demand event, not from this class. The base
 * constructor calls Populate, so all of this runs while the node is being constructed.
 */
using System;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// An action list node in the tree view
    /// </summary>
    public class ActionListTreeNode : LogTreeNode
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="row"></param>
        public ActionListTreeNode(RowData row)
            : base(row)
        {

        }

        /// <summary>
        /// Populate the tree node
        /// </summary>
        /// <param name="row"></param>
        protected override void Populate(RowData row)
        {
            this.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;

            // The node value is the row's LogID, the same kind of ID that RowData.Create takes as
            // parentId to fetch a row's child rows.
            this.Value = row.Row.LogID;
            this.Expanded = true;
            this.PopulateOnDemand = true;

            this.ImageUrl = "~/Images/ActionList.bmp";
            this.ImageToolTip = "Action List";
            this.ToolTip = "Action List";

            // Only the log text is HTML-encoded, because the other cells are times and an img tag.
            // For a row that is still running, the end cell is empty and the elapsed time runs up
            // to DateTime.Now. Example: start 10:00:00.000 and end 10:01:30.250 give
            // "00:01:30:250".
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
