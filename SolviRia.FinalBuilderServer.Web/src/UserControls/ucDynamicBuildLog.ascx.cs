/*
 * Shows a build log as a tree that loads lazily. On first load, the root rows supplied by the host
 * become the top nodes. Expanding a node fetches that node's child rows from the build server and
 * adds them beneath it. Both steps do nothing unless ProjectName and BuildId are set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.Classes.BuildLog;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucDynamicBuildLog : CommonUserControl
	{
		/// <summary>
		/// These are plain fields, not view state, so the host must set them again on every
		/// request, including the postback that populates a node.
		/// </summary>
		private string _projectName = null;
		private string _buildId = null;
		private RowData[] _rootRows = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				BindLog();
			}
		}

		private void BindLog()
		{
			if ((!String.IsNullOrEmpty(_projectName)) && (!String.IsNullOrEmpty(_buildId)))		//should we be using the dynamic data
			{
				var rootNodes = LogTreeNode.Create(_rootRows);

				foreach (var node in rootNodes)
					TreeViewBuildLog.Nodes.Add(node);
			}
		}

		/// <summary>
		/// The expanded node's Value is passed to RowData.Create along with the project and build,
		/// and the resulting nodes are appended as its children.
		/// </summary>
		protected void TreeViewBuildLog_TreeNodePopulate(object sender, TreeNodeEventArgs e)
		{
			if ((!String.IsNullOrEmpty(_projectName)) && (!String.IsNullOrEmpty(_buildId)))		//should we be using the dynamic data
			{
				//find out the rows for the build log
				var rows = RowData.Create(CommonPage.BuildServer, _projectName, _buildId, e.Node.Value);
			
				//and bind the log
				var nodes = LogTreeNode.Create(rows);
				foreach (var node in nodes)
					e.Node.ChildNodes.Add(node);
			}
		}

		#region Public Properties
		public string ProjectName
		{
			get { return _projectName; }
			set { _projectName = value; }
		}

		public string BuildId
		{
			get { return _buildId; }
			set { _buildId = value; }
		}

		public RowData[] RootRows
		{
			get { return _rootRows; }
			set { _rootRows = value; }
		}
		#endregion
	}
}
