/*
 * Lets the user browse the server's drives, folders and files in a tree and pick a file path into
 * a text box. Drives are bound once, and each drive or folder node loads its children on demand
 * through TreeNodePopulate. Each node's Value holds its kind and full path as "Kind;path", which
 * BindDirectories parses back. Clicking a file runs the client-side OnFileSelected, which writes
 * the path into the text box without a postback.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SolviRia.FinalBuilderServer.Web.UserControls
{
	public partial class ucFileBrowser : UserControl
	{
		private String _filter = null;
		private enum NodeType
		{
			Drive,
			Directory,
			File
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				BindDrives();
			}

			// This is registered on every request, postbacks included, because registered script
			// blocks are not kept between requests.
			Page.ClientScript.RegisterClientScriptBlock(typeof(ucFileBrowser), "OnFileSelected",
				String.Format("<script type='text/javascript'>function OnFileSelected(path) {{ var textBox = document.getElementById('{0}'); " +
				"if (textBox != null) {{ textBox.value = path; }} }}</script>", TextBoxSelectedPath.ClientID));
		}

		#region Public Properties and Methods
		public String Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}

		/// <summary>
		/// Turns the wildcard filter into an anchored, case-insensitive regex: '*' becomes '.*',
		/// '?' becomes '.?' (zero or one character), and '|' separates alternatives. For example,
		/// ".exe" gives ^\.exe$, and "*" gives ^.*$, which accepts any extension, even none.
		/// </summary>
		private Regex GetFilterRegEx()
		{
			String pattern = Regex.Escape(Filter);
			pattern = pattern.Replace(@"\|", @"|");
			pattern = pattern.Replace(@"\*", @".*");
			pattern = pattern.Replace(@"\?", @".?");
			pattern = String.Format(@"^{0}$", pattern);

			return new Regex(pattern, RegexOptions.IgnoreCase);
		}

		private void BindDrives()
		{
			DriveInfo[] drives = DriveInfo.GetDrives();
			foreach (DriveInfo drive in drives)
			{
				TreeViewFiles.Nodes.Add(CreateNode(NodeType.Drive, drive.Name, drive.RootDirectory.Name));
			}
		}

		private void BindDirectories(TreeNode node)
		{
			Regex filterRegEx = GetFilterRegEx();

			// valueParts[0] is the NodeType name and valueParts[1] is the path written by
			// CreateNode. File nodes never reach here because they are not populated on demand.
			String[] valueParts = node.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			NodeType type = (NodeType)Enum.Parse(typeof(NodeType), valueParts[0]);
			DirectoryInfo directory = null;
			switch (type)
			{
				case NodeType.Drive:
					DriveInfo drive = new DriveInfo(valueParts[1]);
					directory = drive.RootDirectory;
					break;

				case NodeType.Directory:
					directory = new DirectoryInfo(valueParts[1]);
					break;
			}

			if (directory != null)
			{
				// If listing fails part way, the children added so far stay and the rest are
				// skipped.
				try
				{
					// Folders are listed unfiltered. Only files are tested, and only against their
					// extension (for example ".txt"), not the full name.
					DirectoryInfo[] subDirs = directory.GetDirectories();
					foreach (DirectoryInfo subDir in subDirs)
						node.ChildNodes.Add(CreateNode(NodeType.Directory, subDir.Name, subDir.FullName));

					FileInfo[] files = directory.GetFiles("*", SearchOption.TopDirectoryOnly);
					foreach (FileInfo file in files)
					{
						String pattern = Path.GetExtension(file.Name);
						if (filterRegEx.IsMatch(pattern))
							node.ChildNodes.Add(CreateNode(NodeType.File, file.Name, file.FullName));
					}
				}
				catch										//can get an access denined errors with certain parts of the computer
				{
					
				}
			}
		}

		private TreeNode CreateNode(NodeType type, String name, String path)
		{
			TreeNode result = new TreeNode(name);
			result.Value = String.Format("{0};{1}", type, path);
			result.ImageUrl = GetNodeImage(type);
			// File nodes are leaves whose click runs only the anchor's onclick. SelectAction None
			// stops a postback, and PopulateOnDemand false stops a populate request.
			if (type == NodeType.File)
			{
				result.Expanded = true;
				result.PopulateOnDemand = false;
				result.SelectAction = TreeNodeSelectAction.None;
				// Backslashes are doubled and single quotes escaped so the path forms a valid
				// JavaScript string; for example, C:\a'b.txt becomes 'C:\\a\'b.txt'.
				result.Text = String.Format("<a href=\"#\" style=\"text-decoration: none;\" onclick=\"OnFileSelected('{0}');\">{1}</a>", path.Replace(@"\", @"\\").Replace("'", @"\'"), name);
			}
			else
			{
				result.Expanded = false;
				result.PopulateOnDemand = true;
				result.SelectAction = TreeNodeSelectAction.Expand;
			}

			return result;
		}

		private String GetNodeImage(NodeType type)
		{
			switch (type)
			{
				case NodeType.Drive:
					return "~/Images/Drive.gif";

				case NodeType.Directory:
					return "~/Images/Folder.gif";

				case NodeType.File:
					return "~/Images/File.gif";

				default:
					return String.Empty;
			}
		}

		public String SelectedPath
		{
			get { return TextBoxSelectedPath.Text; }
		}

		/// <summary>
		/// Collapsing hides nodes but keeps the children already loaded in the tree.
		/// </summary>
		public void ClearSelectedPath()
		{
			TextBoxSelectedPath.Text = String.Empty;
			TreeViewFiles.CollapseAll();
		}
		#endregion

		protected void TreeViewFiles_TreeNodePopulate(object sender, TreeNodeEventArgs e)
		{
			BindDirectories(e.Node);
		}
	}
}
