using System;
using System.Collections.Generic;
using System.Text;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// A messages node in the tree view
    /// </summary>
    public class MessagesTreeNode : LogTreeNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="row"></param>
        public MessagesTreeNode(RowData row)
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
            this.Expanded = true;
            this.PopulateOnDemand = false;

            this.ImageUrl = "~/Images/Messages.gif";
            this.ImageToolTip = "Messages";
            this.ToolTip = "Messages";

            this.Text = this.BuildRow(
                System.Web.HttpUtility.HtmlEncode(row.Row.Text),
                string.Empty, string.Empty, string.Empty, string.Empty, false);

            this.CreateChildNodes(row);
        }

        /// <summary>
        /// Flush message text to a node
        /// </summary>
        /// <param name="text"></param>
        /// <param name="parent"></param>
        private void FlushMessageText(StringBuilder text, System.Web.UI.WebControls.TreeNode parent)
        {
            // The accumulated HTML becomes one node that cannot be selected, instead of one node
            // per message line.
            System.Web.UI.WebControls.TreeNode textNode = new System.Web.UI.WebControls.TreeNode();
            textNode.Expanded = true;
            textNode.PopulateOnDemand = false;
            textNode.Text = text.ToString();
            textNode.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.None;
            parent.ChildNodes.Add(textNode);

            // clear text
            text.Length = 0;
            // This clears the buffer and releases its memory so the next block of text starts
            // empty.
            text.Capacity = 0;
        }

        /// <summary>
        /// Create child nodes for this message node
        /// </summary>
        /// <param name="row"></param>
        private void CreateChildNodes(RowData row)
        {
            // we use a stack to record the nesting of tree nodes
            Stack<System.Web.UI.WebControls.TreeNode> nodes = new Stack<System.Web.UI.WebControls.TreeNode>();

            // the first node is the current message node
            nodes.Push(this);

            // a common technique when creating text nodes is to accumulate the text in a string 
            // buffer and only to create a new node when we need to
            StringBuilder tempText = new StringBuilder();

            foreach (RowData rowData in row.Children)
            {
                System.Web.UI.WebControls.TreeNode currentNode = new System.Web.UI.WebControls.TreeNode();
                currentNode.Expanded = true;
                currentNode.PopulateOnDemand = false;

                string groupText;
                ServerAPI.BuildLogRowGroupType groupType;

                // see if this is a start or end group message
                if (rowData.Row.IsStartGroupMessage(out groupText, out groupType))
                {
                    // flush any text we've built up and add it to the parent
                    if (tempText.Length > 0)
                    {
                        System.Web.UI.WebControls.TreeNode parentNode = nodes.Peek();
                        this.FlushMessageText(tempText, parentNode);
                    }

                    // create a new parent node for the start group
                    currentNode.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;
                    currentNode.Text = this.FormatMessageNode(ServerAPI.BuildLogRowTagType.Information, groupText);
                    currentNode.ImageUrl = this.GetGroupImage(groupType);

                    // then add it and make it the new parent
                    nodes.Push(currentNode);
                }
                else if (rowData.Row.IsEndGroupMessage())
                {
                    // flush any text we've built up and add it to the parent
                    if (tempText.Length > 0)
                    {
                        System.Web.UI.WebControls.TreeNode parentNode = nodes.Peek();
                        this.FlushMessageText(tempText, parentNode);
                    }

                    // An end marker with no open group is ignored, which keeps the root on the
                    // stack.
                    if (nodes.Count > 1)
                    {
                        // pop the last parent node
                        System.Web.UI.WebControls.TreeNode lastParentNode = nodes.Pop();

                        // then add it to the new parent
                        nodes.Peek().ChildNodes.Add(lastParentNode);
                    }
                }
                else
                {
                    // for all other data just add it to a text buffer and delay flushing that text
                    // until we know we really need to
                    tempText.AppendLine(this.FormatMessageNode(rowData.Row.TagType, rowData.Row.Text));
                }
            }

            // flush all remaining text
            if (tempText.Length > 0)
            {
                System.Web.UI.WebControls.TreeNode parentNode = nodes.Peek();
                this.FlushMessageText(tempText, parentNode);
            }

            // collapse the stack (i.e. add all child nodes to their parents)
            while (nodes.Count > 1)
            {
                // Popping innermost first means each group is complete before it is added to its
                // parent.
                System.Web.UI.WebControls.TreeNode childNode = nodes.Pop();
                nodes.Peek().ChildNodes.Add(childNode);
            }
        }

        /// <summary>
        /// Format the message to be contained within a tree node
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private string FormatMessageNode(ServerAPI.BuildLogRowTagType tag, string text)
        {
            // replace null messages with a new line
            string adjustedText = string.IsNullOrEmpty(text) ? "\n" : text; 

            switch (tag)
            {
                case ServerAPI.BuildLogRowTagType.Information: // default to format html/fbscript
                    return string.Format("<div>{0}</div>", ContentFormatters.ConvertToHtml(adjustedText));

                case ServerAPI.BuildLogRowTagType.Warning:
                    return string.Format("<div style='color: Orange;'>{0}</div>", ContentFormatters.ConvertToHtml(adjustedText));

                case ServerAPI.BuildLogRowTagType.Success:
                    return string.Format("<div style='color: Green;'>{0}</div>", ContentFormatters.ConvertToHtml(adjustedText));

                case ServerAPI.BuildLogRowTagType.Error:
                    return string.Format("<div style='color: Red;'>{0}</div>", ContentFormatters.ConvertToHtml(adjustedText));
            }

            // Any tag type not listed above is formatted like Unknown, with no colour.
            return string.Format("<div>{0}</div>", ContentFormatters.ConvertToHtml(adjustedText));
        }

        /// <summary>
        /// Given a group type return an image url
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetGroupImage(ServerAPI.BuildLogRowGroupType type)
        {
            switch (type)
            {
                case ServerAPI.BuildLogRowGroupType.Messages:
                    return "~/Images/Messages.gif";

                case ServerAPI.BuildLogRowGroupType.Console:
                    return "~/Images/Console.gif";
            }

            // default to Messages
            return "~/Images/Messages.gif";
        }
    }
}
