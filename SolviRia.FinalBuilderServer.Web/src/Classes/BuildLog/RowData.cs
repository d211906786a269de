using System;
using System.Collections.Generic;
using System.Linq;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Web.Classes.BuildLog
{
    /// <summary>  
    /// Some build log rows can have children. This enables those to be fetched
    /// easily.    
    /// </summary>
    public class RowData
    {
        /// <summary>
        /// Create an array of RowData objects which represent all rows for a given build
        /// </summary>
        /// <param name="server"></param>
        /// <param name="projectName"></param>
        /// <param name="buildId"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static RowData[] Create(Remoting.IFBServerManager server, string projectName, string buildId, string parentId)
        {
            // This makes one server call per message row, on top of the call for the top-level
            // rows.
            List<RowData> rowData = new List<RowData>();
            
            BuildLogRowDef[] rows = server.GetBuildLogRows(projectName, buildId, parentId, false);

            foreach (BuildLogRowDef row in rows)
            {
                RowData currentRow = new RowData(row);

                // Messages rows are the only rows whose children are loaded up front, because
                // MessagesTreeNode builds its nested tree from them without loading on demand.
                if (row.RowType == BuildLogRowType.Messages)
                {
                    // the message node should consist of child rows
                    BuildLogRowDef[] messageRows = server.GetBuildLogRows(projectName, buildId, row.LogID, false);

                    foreach (BuildLogRowDef messageRow in messageRows)
                    {
                        currentRow.Children.Add(new RowData(messageRow));
                    }
                }

                rowData.Add(currentRow);
            }

            return rowData.ToArray();
        }

        /// <summary>
        /// Create rows from an array of build log rows
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        public static RowData[] Create(BuildLogRowDef[] rows)
        {
            RowData[] result = new RowData[rows.Length];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new RowData(rows[i]);
            }

            return result;
        }

        /// <summary>
        /// Create rows from a specific filter
        /// </summary>
        /// <param name="server"></param>
        /// <param name="projectName"></param>
        /// <param name="buildId"></param>
        /// <param name="filter"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static RowData[] Create(Remoting.IFBServerManager server, string projectName, string buildId, RowDataFilter filter, string keyword)
        {
            // Each filter returns a single synthetic row with type Pseudo. Its LogID field holds an
            // image path and its children are the matching rows.
            switch (filter)
            {
                case RowDataFilter.Error:
                    // get all top level error rows
                    BuildLogRowDef[] errorRows = server.GetBuildLogErrorRows(projectName, buildId);

                    // The arguments mirror those of the pseudo rows below: image path in place of
                    // LogID, the header text, completed, type Pseudo and MinValue times.
                    RowData errorRowData = new RowData(new BuildLogRowDef(
                        "~/Images/errorAction.gif",
                        errorRows.Length == 0 ?
                            "No actions with an error status to show" : "Showing all actions with an error status", true, BuildLogRowType.Pseudo,
                                true, DateTime.MinValue, DateTime.MinValue, BuildLogRowTagType.Information));

                    errorRowData.Children.AddRange(RowData.Create(errorRows));

                    return new RowData[] { errorRowData };

                case RowDataFilter.IgnoredError:
                    // get all top level ignored errors rows
                    BuildLogRowDef[] ignoredErrorRows = server.GetBuildLogIgnoredErrorRows(projectName, buildId);

                    RowData ignoredErrorRowData = new RowData(new BuildLogRowDef(
                        "~/Images/ignoredErrorAction.gif",
                        ignoredErrorRows.Length == 0 ? 
                            "No actions with an ignored error status to show" : "Showing all actions with an ignored error status", true, BuildLogRowType.Pseudo,
                                true, DateTime.MinValue, DateTime.MinValue, BuildLogRowTagType.Information));

                    ignoredErrorRowData.Children.AddRange(RowData.Create(ignoredErrorRows));

                    return new RowData[] { ignoredErrorRowData };

                case RowDataFilter.Running:
                    // get all running rows
                    BuildLogRowDef[] runningRows = server.GetBuildLogRunningRows(projectName);

                    RowData runningRowData = new RowData(new BuildLogRowDef(
                        "~/Images/actionRunning.gif",
                        runningRows.Length == 0 ?
                            "No running actions to show" : "Showing all actions which are running", true, BuildLogRowType.Pseudo,
                                true, DateTime.MinValue, DateTime.MinValue, BuildLogRowTagType.Information));

                    runningRowData.Children.AddRange(RowData.Create(runningRows));

                    return new RowData[] { runningRowData };

                case RowDataFilter.Find:
                    // get rows based on keyword
                    BuildLogRowDef[] findRows = server.GetBuildLogRowsFromKeyword(projectName, buildId, keyword);

                    RowData findRowData = new RowData(new BuildLogRowDef(
                        "~/Images/Filter.gif",
                        findRows.Length == 0 ?
                            string.Format("No actions which match '{0}' to show", keyword) : string.Format("Showing all actions which match '{0}'", keyword), true, BuildLogRowType.Pseudo,
                            true, DateTime.MinValue, DateTime.MinValue, BuildLogRowTagType.Information));

                    findRowData.Children.AddRange(RowData.Create(findRows));

                    return new RowData[] { findRowData };
            }

            // create a default set of rows
            return Create(server, projectName, buildId, string.Empty);
        }

        private BuildLogRowDef _row;
        private List<RowData> _children;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="row"></param>
        public RowData(BuildLogRowDef row)
        {
            // Children is never null after construction, so callers can add to it without a check.
            this.Children = new List<RowData>();

            _row = row;
        }

        /// <summary>
        /// Alternate constructor
        /// </summary>
        /// <param name="row"></param>
        /// <param name="childRows"></param>
        public RowData(BuildLogRowDef row, RowData[] childRows)
            : this(row)
        {
            // A null childRows throws here.
            _children.AddRange(childRows);
        }

        /// <summary>
        /// The build log row
        /// </summary>
        public BuildLogRowDef Row
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>
        /// The build log row child elements (if any)
        /// </summary>
        public List<RowData> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        /// <summary>
        /// Convert to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Row can be null when it is set through the property, so the null check is needed.
            if (this.Row != null)
            {
                return this.Row.Text;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
