using System;
using System.Collections.Generic;
using System.Linq;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>
    /// A node in the build log tree view
    /// </summary>
    public abstract class LogTreeNode : System.Web.UI.WebControls.TreeNode
    {
        /// <summary>
        /// Create log tree nodes for the given build log rows
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        public static LogTreeNode[] Create(RowData[] rows)
        {
            // Rows whose type matches none of the cases below are dropped, so the result can be
            // shorter than the input; an empty input gives an empty array.
            List<LogTreeNode> logNodes = new List<LogTreeNode>();

            foreach (RowData row in rows)
            {
                switch (row.Row.RowType)
                {
                    case ServerAPI.BuildLogRowType.Action:
                        logNodes.Add(new ActionTreeNode(row));
                        break;

                    case ServerAPI.BuildLogRowType.ActionList:
                        logNodes.Add(new ActionListTreeNode(row));
                        break;

                    case ServerAPI.BuildLogRowType.Build:
                        logNodes.Add(new BuildTreeNode(row));
                        break;

                    case ServerAPI.BuildLogRowType.Messages:
                        logNodes.Add(new MessagesTreeNode(row));
                        break;

                    // Pseudo is the type that RowData gives the synthetic header row it builds
                    // for the error, ignored-error, running and keyword filters.
                    case ServerAPI.BuildLogRowType.Pseudo:
                        logNodes.Add(new PseudoTreeNode(row));
                        break;
                }
            }

            return logNodes.ToArray();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="row"></param>
        public LogTreeNode(RowData row)
        {
            // The abstract Populate runs from the base constructor, before any derived constructor
            // body, so overrides must not rely on fields that a derived constructor would set.
            this.Populate(row);
        }

        /// <summary>
        /// Populate the node
        /// </summary>
        /// <param name="row"></param>
        protected abstract void Populate(RowData row);

        /// <summary>
        /// Create a formatted string for a build log row
        /// </summary>
        /// <param name="text"></param>
        /// <param name="startTimeColumn"></param>
        /// <param name="endTimeColumn"></param>
        /// <param name="elapsedTimeColumn"></param>
        /// <param name="resultColumn"></param>
        /// <param name="isBold"></param>
        /// <returns></returns>
        protected string BuildRow(string text, string startTimeColumn, string endTimeColumn, string elapsedTimeColumn, string resultColumn, bool isBold)
        {
            // Text goes in as raw HTML, so callers must encode row text themselves. The fixed
            // column widths (85, 85, 100, 60 px) keep the columns aligned between the header row
            // and the data rows.
            string result = string.Format("<table style='width: 100%'><tr><td style='overflow: auto;'>{0}</td>" +
                "<td style='width: 85px; {5}'>{1}</td><td style='width: 85px; {5}'>{2}</td><td style='width: 100px; {5}'>{3}</td><td style='width: 60px; text-align: center; {5}'>{4}</td></tr></table>",
                text, startTimeColumn, endTimeColumn, elapsedTimeColumn, resultColumn, isBold ? "font-weight: bold;" : string.Empty);

            return result;
        }

        /// <summary>
        /// Get the elapsed time for a row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected TimeSpan GetElapsedTime(RowData row)
        {
            if (row.Row.HasCompleted)
            {
                return row.Row.EndTime - row.Row.StartTime;
            }
            else
            {
                // A row that is still running is measured against the current local time, so its
                // elapsed time grows on each render.
                return DateTime.Now - row.Row.StartTime;
            }
        }

        /// <summary>
        /// Format the given elapsed time
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <returns></returns>
        protected string FormatElapsedTime(TimeSpan elapsedTime)
        {
            // A negative span is shown as zero, for example when the clock is behind a row's start
            // time.
            TimeSpan adjustedTimeSpan = elapsedTime < TimeSpan.Zero ? TimeSpan.Zero : elapsedTime;

            // Days are not shown and Hours wraps at 24, so 1 day 2 h 3 m 4.005 s displays as
            // 02:03:04:005.
            return string.Format("{0:00}:{1:00}:{2:00}:{3:000}",
                adjustedTimeSpan.Hours, adjustedTimeSpan.Minutes, adjustedTimeSpan.Seconds, adjustedTimeSpan.Milliseconds);
        }

        /// <summary>
        /// Get the result image for the given row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected string GetResultImage(RowData row)
        {
            if (row.Row.HasCompleted)
            {
                if (row.Row.Result)
                {
                    // A successful result with ActionError status means the action failed and the
                    // failure was ignored, so it gets its own image.
                    if (row.Row.Status == ServerAPI.BuildLogRowStatus.ErrorIgnored)
                    {
                        return string.Format("<img src='{0}' alt='Failed (Ignored)' />", System.Web.VirtualPathUtility.ToAbsolute("~/Images/Ignored.gif"));
                    }
                    else
                    {
                        return string.Format("<img src='{0}' alt='Success' />", System.Web.VirtualPathUtility.ToAbsolute("~/Images/Tick.gif"));
                    }
                }
                else
                {
                    return string.Format("<img src='{0}' alt='Failed' />", System.Web.VirtualPathUtility.ToAbsolute("~/Images/Delete.gif"));
                }
            }
            else
            {
                // Any row that has not completed shows as running, whatever its result value.
                return string.Format("<img src='{0}' alt='Running' />", System.Web.VirtualPathUtility.ToAbsolute("~/Images/ProjectRunning.gif"));
            }
        }

        /// <summary>
        /// Get the formatted end time
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected string FormatEndTime(RowData row)
        {
            if (row.Row.HasCompleted)
            {
                return row.Row.EndTime.ToLongTimeString();
            }
            else
            {
                // There is no end time before completion, so the column is left blank.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as Text
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Text;
        }
    }
}
