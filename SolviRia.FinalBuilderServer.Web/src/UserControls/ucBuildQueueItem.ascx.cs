/*
 * Shows one queued build as a table row. It covers when the build will start, which project it
 * belongs to, and who queued it and when. It also explains why the build is still waiting if a
 * start condition blocks it, and shows trigger messages and file changes as HTML for
 * trigger-started builds. The BuildQueueItem is supplied through Item, and BindItem fills the
 * labels once it is set. BindItem is called from both Page_Load and data binding, so either path
 * works. The Remove and Force Start buttons send the item back to the build server and then
 * redirect to the build queue page.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Engine;
using SolviRia.FinalBuilderServer.ProjectRunner;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Triggers.Output;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.SecureControls;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
    public class ucBuildQueueItem : CommonUserControl
    {
        /// <summary>
        /// Applied only to the starting-in label; black unless set.
        /// </summary>
        private Color _itemColor = Color.Black;
        private BuildQueueItem _item;
        /// <summary>
        /// Set at the end of a bind that reaches the trigger-message step, so a later BindItem call
        /// in the same request makes no repeat server calls.
        /// </summary>
        private bool _isLoaded;

        protected HtmlTableRow RowQueueItem;
        protected Label LabelStartingIn;
        protected Label LabelProjectName;
        protected SecureLinkButton LinkButtonRemove;
        protected SecureLabel LabelSpacing;
        protected LinkButton LinkButtonForceStart;
        protected Label LabelQueuedBy;
        protected Label LabelQueuedAt;
        protected Label LabelCondition;
        protected Label LabelTriggerMessages;

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // Force start is offered only to signed-in users.
            LinkButtonForceStart.Visible = Page.User.Identity.IsAuthenticated;
            
            BindItem();
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            BindItem();
        }

        #endregion

        #region Public Properties

        public Color ItemColor
        {
            get { return _itemColor; }
            set { _itemColor = value; }
        }

        void BindItem()
        {
            if (_item != null && !_isLoaded)
            {
                ProjectDef project = CommonPage.BuildServer.GetProjectById(CommonPage.AuthenticationToken, _item.ProjectId);

                // The start time is QueuedDate plus Delay. Once that has passed the label reads
                // zero; otherwise it shows the time left. For example, an item queued at 10:00
                // with a 5-minute delay and viewed at 10:02 shows the 3 minutes remaining.
                LabelStartingIn.Text = DateTime.Now > _item.QueuedDate.Add(_item.Delay) ? "0 Minutes, 0 Seconds" : ContentFormatters.FormatTimeSpan(_item.QueuedDate.Add(_item.Delay) - DateTime.Now);
                LabelStartingIn.ForeColor = _itemColor;
                LabelProjectName.Text = project.IsSuspended ? String.Format("{0} (Suspended)", project.Name) : project.Name;

                // Items queued on an earlier day show the full date and time; items from today
                // show only the short time.
                if (_item.QueuedDate.Date < DateTime.Now.Date)
                {
                    LabelQueuedAt.Text = _item.QueuedDate.ToString();
                }
                else
                {
                    LabelQueuedAt.Text = String.Format("{0:t}", _item.QueuedDate);
                }

                LabelQueuedBy.Text = _item.StartInformation.StartedBy;

                // When a known condition blocks the item, its description completes the sentence
                // and the method returns, so no trigger messages are built on that path.
                if (_item.ConditionId != Guid.Empty)
                {
                    ConditionDef condition = project.GetCondition(_item.ConditionId);

                    ProjectCollection projects = CommonPage.GetAllProjects(CommonPage.AuthenticationToken);

                    if (condition != null)
                    {
                        LabelCondition.Text = String.Format(" but has not started as the '{0}' condition has not been met ({1}).", condition.Name, condition.GenerateDescription(project, projects));
                        return;
                    }
                }

                // Otherwise the label just ends the sentence with a full stop.
                LabelCondition.Text = ".";

                if (_item.StartInformation.StartMode == ProjectStartMode.Trigger)
                {
                    // The as-cast gives null if the start information is another type, and
                    // BuildTriggerOutput then returns an empty string.
                    TriggerStartInformation startInformation = _item.StartInformation as TriggerStartInformation;
                    LabelTriggerMessages.Text = BuildTriggerOutput(startInformation);
                }

                _isLoaded = true;
            }
        }

        public BuildQueueItem Item
        {
            get { return _item; }
            set { _item = value; }
        }

        #endregion

        protected void LinkButtonRemove_Click(object sender, EventArgs e)
        {
            if (_item != null)
            {
                CommonPage.BuildServer.RemoveBuildFromQueue(_item);
                // Passing true ends the current response, so nothing after the redirect runs and
                // the queue page is reloaded with the item gone.
                Response.Redirect("~/BuildQueue.aspx", true);
            }
        }

        protected void LinkButtonForceStart_Click(object sender, EventArgs e)
        {
            if (_item != null)
            {
                // Asks the server to evaluate the item again rather than removing it, then reloads
                // the queue page the same way.
                CommonPage.BuildServer.ReevaluateQueueItem(_item);
                Response.Redirect("~/BuildQueue.aspx", true);
            }
        }

        private string BuildTriggerOutput(TriggerStartInformation startInformation)
        {
            StringBuilder builder = new StringBuilder();

            if (startInformation != null)
            {
                // Output is cast to TextTriggerOutput below, so it must be that type or one
                // derived from it, such as FileModificationTriggerOutput, or the cast throws.
                if (startInformation.Output != null)
                {
                    // Display messages in order entered
                    TextTriggerOutput output = (TextTriggerOutput)startInformation.Output;

                    // Each message goes through ContentFormatters.ConvertToHtml rather than plain
                    // encoding, one per table row. With no messages, the heading and table are
                    // left out.
                    if (output.Messages.Count > 0)
                    {
                        builder.Append("<br /><b>Trigger Messages:</b><br /><br />");
                        builder.Append("<table class=\"DefaultTable\" style=\"width: 100%;\" cellspacing=\"0\" cellpadding=\"0\">");

                        foreach (string message in output.Messages)
                        {
                            string content = ContentFormatters.ConvertToHtml(message);
                            builder.AppendFormat("<tr><td>{0}</td></tr>", content);
                        }

                        builder.Append("</table>");
                    }

                    if (startInformation.Output is FileModificationTriggerOutput)
                    {
                        FileModificationTriggerOutput vcsOutput = (FileModificationTriggerOutput)startInformation.Output;

                        // The changes table is added only when the file-modification output lists
                        // at least one item.
                        if (vcsOutput.Items.Count > 0)
                        {
                            builder.Append(BuildVersionControlTriggerOutput(vcsOutput, startInformation));
                        }
                    }
                }
            }

            return builder.ToString();
        }

        private string BuildVersionControlTriggerOutput(FileModificationTriggerOutput vcsOutput, TriggerStartInformation startInformation)
        {
            StringBuilder builder = new StringBuilder();
            FileModificationTriggerOutput output = startInformation.Output as FileModificationTriggerOutput;

            if (output != null)
            {
                builder.Append("<br /><b>Changes:</b><br /><br />");

                builder.Append("<table class=\"DefaultTable\" style=\"width: 100%;\" cellspacing=\"0\" cellpadding=\"0\"><tr><th>Filename</th><th>Action</th><th>User</th><th>Version</th><th>Comment</th></tr>");

                // Both sources are appended into a fresh output so their items can be listed in
                // one table.
                FileModificationTriggerOutput allChanges = new FileModificationTriggerOutput();
                ((TextTriggerOutput)allChanges).Append((ITriggerOutput)vcsOutput);
                ((TextTriggerOutput)allChanges).Append((ITriggerOutput)output);

                FileModificationItem[] items = allChanges.Items.ToArray();
                bool isAlternating = false;

                foreach (FileModificationItem item in items)
                {
                    // Rows alternate CSS classes, starting with DefaultRowAlternative. A green
                    // asterisk marks items contained in vcsOutput, and every cell is HTML-encoded.
                    builder.AppendFormat("<tr class=\"{0}\">" +
                        "<td>{1}{2}</td>" +
                        "<td>{3}</td>" +
                        "<td>{4}</td>" +
                        "<td>{5}</td>" +
                        "<td>{6}</td>" +
                        "</tr>",
                        isAlternating ? "DefaultRow" : "DefaultRowAlternative",
                        vcsOutput.Items.Contains(item) ? "<span style=\"color: #339933;\">* </span>" : String.Empty,
                        HttpUtility.HtmlEncode(item.Name),
                        HttpUtility.HtmlEncode(item.GetAttributeValue(FileModificationItemAttribute.Action)),
                        HttpUtility.HtmlEncode(item.GetAttributeValue(FileModificationItemAttribute.User)),
                        HttpUtility.HtmlEncode(item.GetAttributeValue(FileModificationItemAttribute.Version)),
                        HttpUtility.HtmlEncode(item.GetAttributeValue(FileModificationItemAttribute.Comment)));

                    isAlternating = !isAlternating;
                }

                // The legend explains the asterisk used in the filename column.
                builder.Append("</table><br /> <span style=\"color: #339933;\">* </span> - Most recent changes made that triggered the build.");
            }

            return builder.ToString();
        }
    }
}
