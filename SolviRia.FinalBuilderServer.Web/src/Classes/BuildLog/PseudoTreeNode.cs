/*
 * Renders the header row that the RowData filter overloads return for errors, ignored errors,
 * running actions or a keyword search. Its child rows arrive already loaded, so they are turned
 * into LogTreeNodes here through LogTreeNode.Create instead of being loaded on demand. When the
 * filter matched nothing, a single grey placeholder child is shown instead.
 */
using System.Linq;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// A pseudo node in the tree view
    /// </summary>
    public class PseudoTreeNode : LogTreeNode
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="row"></param>
        public PseudoTreeNode(RowData row)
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

            this.Expanded = true;
            this.PopulateOnDemand = false;

            // For pseudo rows, RowData stores an image path in LogID, so that value becomes the
            // icon here and the node value is left unset.
            this.ImageUrl = row.Row.LogID;
            this.ToolTip = string.Empty;
            this.ImageToolTip = string.Empty;

            // These column headings match those of BuildTreeNode, so the matching rows below line
            // up under labelled columns.
            this.Text = this.BuildRow(
                System.Web.HttpUtility.HtmlEncode(row.Row.Text),
                "Start Time", "End Time", "Elapsed Time", "Result",
                true);

            // add child nodes
            LogTreeNode[] childNodes = LogTreeNode.Create(row.Children.ToArray());

            // Child row types that LogTreeNode.Create does not handle produce no node, so in that
            // case an empty array also leads to the placeholder.
            if (childNodes.Length > 0)
            {
                foreach (LogTreeNode childNode in childNodes)
                {
                    this.ChildNodes.Add(childNode);
                }
            }
            else
            {
                System.Web.UI.WebControls.TreeNode noActionsNode = new System.Web.UI.WebControls.TreeNode();
                noActionsNode.Text = "<span style='color: #DDDDDD; margin-left: 10px;'>No actions to show</span>";
                noActionsNode.PopulateOnDemand = false;
                noActionsNode.Expanded = true;

                this.ChildNodes.Add(noActionsNode);
            }
        }
    }
}
