/*
 * Serves a page that lists the server's project files in a grid and lets a user download, delete
 * or upload a file, or register one by server path. Page_Load wires client scripts that check the
 * chosen upload name against a pipe-separated list of existing names in a hidden field.
 * BindProjectFiles fills that list while binding the grid from BuildServer. Grid events and the
 * upload and add handlers call BuildServer with AuthenticationToken, rebind the grid and mostly
 * show failures in labels. The other protected helpers format per-row values for the markup, and
 * OK redirects to a return URL only when it passes a local-path check.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Web.Classes;
using SolviRia.FinalBuilderServer.Web.SecureControls;
using SolviRia.FinalBuilderServer.Web.UserControls;

namespace SolviRia.FinalBuilderServer.Web
{
	public partial class ManageProjectFiles : CommonPage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// The scripts receive the generated ClientIDs so they can find the upload control,
			// hidden name list and panel in the rendered HTML.
			btnUpload.OnClientClick = 
				string.Format("if (!checkExisting(\"{0}\", \"{1}\")) return false;", FileUploadProjectFile.ClientID, HiddenFieldProjectFiles.ClientID);
			ButtonOK.OnClientClick =
				string.Format("return checkHasUploaded(\"{0}\", \"{1}\", \"{2}\")", FileUploadProjectFile.ClientID, HiddenFieldProjectFiles.ClientID, PanelUploadProjectFile.ClientID);
			LabelUploadedProjectsLocation.Text =
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"RentaRel\FBServer7\ProjectFiles");
			// Only the first request binds here; handlers that change the list call
			// BindProjectFiles themselves.
			if (!IsPostBack)
				BindProjectFiles();
			FileBrowserProjectFile.Filter = ServerConstants.CompressedExtension + "|" + ServerConstants.UncompressedExtension;
		}

		/// <summary>
		/// Declares to CommonPage the permissions this page involves; row binding separately hides
		/// the delete and upload columns per permission.
		/// </summary>
		protected override Management.Roles.Permission[] RequiredPermissions
		{
			get
			{
				return new Management.Roles.Permission[]
				{
					Management.Roles.Permission.DownloadProjectFiles, Management.Roles.Permission.UploadProjectFiles, Management.Roles.Permission.DeleteProjectFiles
				};
			}
		}

		/// <summary>
		/// Substring(1) drops the first character of each constant, such as a leading dot, since
		/// the pattern already supplies an escaped dot before the alternatives.
		/// </summary>
		private static string GetFileExtensionExpression()
		{
			return string.Format(@"^.*\.({0}|{1})$",
				ServerConstants.CompressedExtension.Substring(1),
				ServerConstants.UncompressedExtension.Substring(1));
		}

		private void BindProjectFiles()
		{
			try
			{
				ProjectFileCollection projectDefs = BuildServer.GetProjectFilesCollection(true);
				// Each name is stored without its directory and followed by '|', so on an empty
				// field files a.fbz7 and b.fbp7 give "a.fbz7|b.fbp7|".
				foreach (ProjectFileDef fileDef in projectDefs)
					HiddenFieldProjectFiles.Value += string.Format("{0}|", Path.GetFileName(fileDef.FileName));
				GridViewProjectFiles.DataSource = projectDefs;				
				GridViewProjectFiles.DataBind();
			}
			catch (Exception exception)
			{
				// Wrapping adds context to the message while keeping the original as the inner
				// exception.
				throw new ApplicationException("Failed to retrieve the list of project files: " + exception.Message, exception);
			}			
		}	

		protected void GridViewProjectFiles_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Visibility is set again for every bound row; each pass gives the same result for the
			// current user.
			GridViewProjectFiles.Columns[0].Visible = IsAuthorized(Management.Roles.Permission.DeleteProjectFiles);
			GridViewProjectFiles.Columns[1].Visible = IsAuthorized(Management.Roles.Permission.UploadProjectFiles);
			// Header and footer rows have no ProjectFileDef as DataItem, so the cast leaves only
			// data rows.
			ProjectFileDef fileDef = e.Row.DataItem as ProjectFileDef;
			if (fileDef != null)
			{
				if (fileDef.DependentProjects != null)
				{
					PlaceHolder projectsHolder = e.Row.FindControl("PlaceHolderProjects") as PlaceHolder;
					if (projectsHolder != null)
					{
						// For dependents ["A","B"] this adds link A, a ", " label, then link B;
						// the index check stops a trailing separator.
						for (int i=0; i < fileDef.DependentProjects.Length; i++)
						{
							string projectName = fileDef.DependentProjects [i];
							HyperLink projectLink = new HyperLink();
							projectLink.Text = projectName;
							projectLink.ToolTip = string.Format("Edit '{0}'", projectName);
							// Both query values are URL-encoded so project names with spaces or
							// '&' survive the query string.
							projectLink.NavigateUrl = string.Format("~/ProjectEdit.aspx?ReturnUrl={0}&ProjectName={1}", HttpUtility.UrlEncode("~/ManageProjectFiles.aspx"), HttpUtility.UrlEncode(projectName));
							projectsHolder.Controls.Add(projectLink);
							if (i < fileDef.DependentProjects.Length-1)
							{
								Label separator = new Label();
								separator.Text = ", ";
								projectsHolder.Controls.Add(separator);
							}
						}
					}					
				}
			}
		}

		protected void GridViewProjectFiles_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			// The command name is compared case-insensitively.
			if (string.Compare(e.CommandName, "Download", true) == 0)
			{
				string fileName = e.CommandArgument as string;
				string extension = Path.GetExtension(fileName);
				try
				{
					// The whole file is held in memory; the header values use its byte count and
					// the name without its directory.
					byte[] contents = BuildServer.GetProjectFile(AuthenticationToken, fileName);
					Response.ClearHeaders();
					Response.ContentType = "application/stream-octet";
					Response.AddHeader("Content-Length", contents.Length.ToString());
					Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(fileName) + "; size=" + contents.Length.ToString());
					Response.Flush();
					Response.BinaryWrite(contents);
					Response.Flush();
					Response.End();
				}
				catch (Exception exception)
				{
				    lblError.Text = "Error downloading project file: " + exception.Message;
				}
			}
		}

		protected void GridViewProjectFiles_RowDeleting(object sender, GridViewDeleteEventArgs e)
		{
			try
			{
				// The row's data key is the identifier passed to the server for deletion.
				string projectFile = GridViewProjectFiles.DataKeys[e.RowIndex].Value as string;
				BuildServer.DeleteProjectFile(AuthenticationToken, projectFile);
				BindProjectFiles();
			}
			catch (Exception exception)
			{
				lblError.Text = "Error deleting project file : " + exception.Message;
			}
		}

		protected void btnUpload_Click(object sender, EventArgs e)
		{
			if (FileUploadProjectFile.HasFile)
			{
				string extension = Path.GetExtension(FileUploadProjectFile.FileName);
				// The unanchored pattern needs ".fbp" or ".fbz" followed by a digit somewhere in
				// the extension, so ".fbz7" passes while ".fbp" or ".txt" fails.
				if (!Regex.Match(extension, @"\.fb[pz]\d").Success)
				{
					LabelUploadError.Text = string.Format("{0} is not a valid FinalBuilder project file.", FileUploadProjectFile.FileName);
					LabelUploadError.Visible = true;
					return;
				}
				try
				{
					// The buffer is sized to the entire uploaded stream.
					byte[] data = new byte[FileUploadProjectFile.FileContent.Length];
					FileUploadProjectFile.FileContent.Read(data, 0, data.Length);
					BuildServer.AddProjectFile(AuthenticationToken, FileUploadProjectFile.FileName, data);
					BindProjectFiles();
				}
				catch (Exception exception)
				{
					lblError.Text = "Error uploading project file : " + exception.Message;
				}
			}
			// The application Cache is shared by all sessions; the entry expires ten minutes after
			// it is added and is written even when no file was posted.
			Cache.Add("LastUploadedFile", FileUploadProjectFile.FileName, null, DateTime.Now.AddMinutes(10), System.Web.Caching.Cache.NoSlidingExpiration,
				System.Web.Caching.CacheItemPriority.Normal, null);
			BindProjectFiles();
		}

		protected void RadioButtonListMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			PanelUploadProjectFile.Visible = IsUploadingProject;
			PanelSpecifyProjectFilePath.Visible = !IsUploadingProject;
			BindProjectFiles();
		}

		private bool IsUploadingProject
		{
			get
			{
				// "0" means upload mode; any other value, including none selected, means path
				// mode.
				return string.Compare(RadioButtonListMethod.SelectedValue, "0") == 0;
			}
		}

		private string ReturnURL
		{
			get
			{
				if (!string.IsNullOrEmpty(Request.QueryString["ReturnURL"]))
				{
					string returnUrl = Request.QueryString["ReturnURL"];
					if (IsLocalUrl(returnUrl))
						return returnUrl;
				}
				return "~/Default.aspx";
			}
		}

		private static bool IsLocalUrl(string url)
		{
			// Rejects empty input, surrounding whitespace, backslashes and control characters
			// before parsing.
			if (string.IsNullOrEmpty(url) || url != url.Trim() || url.IndexOf('\\') >= 0)
				return false;
			foreach (char c in url)
				if (char.IsControl(c))
					return false;
			// "~/Default.aspx" becomes "/Default.aspx"; "~//host" becomes "//host", a
			// protocol-relative form that is refused next.
			string path = url.StartsWith("~/") ? url.Substring(1) : url;
			if (path.StartsWith("//"))
				return false;
			Uri uri;
			return Uri.TryCreate(path, UriKind.Relative, out uri);
		}

		protected string GetProjectNotes(object dataItem)
		{
			ProjectFileDef fileDef = dataItem as ProjectFileDef;
			if (fileDef != null)
			{
				// Author and notes go through ConvertToHtml before being placed in markup.
				return
					string.Format
					(
						"<p><b>Author</b>: {0}</p><p><b>Notes:</b><br />{1}</p>",
						ContentFormatters.ConvertToHtml(fileDef.Author),
						ContentFormatters.ConvertToHtml(fileDef.Notes)
					);
			}
			return string.Empty;
		}

		protected void ButtonAddProjectFile_Click(object sender, EventArgs e)
		{
			LabelPathError.Visible = false;
			try
			{
				// Only missing-file and application errors are shown in the label; other
				// exceptions propagate.
				BuildServer.AddProjectFile(AuthenticationToken, FileBrowserProjectFile.SelectedPath);
			}
			catch (FileNotFoundException)
			{
				LabelPathError.Visible = true;
				LabelPathError.Text = "The specified file does not exist, or can be found by the server.";
			}
			catch (ApplicationException exception)
			{
				LabelPathError.Visible = true;
				LabelPathError.Text = exception.Message;
			}
			// Records the selected path under the same cache key and ten-minute expiry used by
			// uploads.
			Cache.Add("LastUploadedFile", FileBrowserProjectFile.SelectedPath, null, DateTime.Now.AddMinutes(10), System.Web.Caching.Cache.NoSlidingExpiration,
				System.Web.Caching.CacheItemPriority.Normal, null);
			// Clearing the selection stops the same path being submitted again by default.
			FileBrowserProjectFile.ClearSelectedPath();
			BindProjectFiles();
		}

		protected void ButtonOK_Click(object sender, EventArgs e)
		{
			Response.Redirect(ReturnURL);
		}

		protected string GetDeleteAlertText(object dataItem)
		{
			ProjectFileDef project = dataItem as ProjectFileDef;
			// Relative names are stored uploads and get a delete prompt; rooted paths are external
			// references and get a remove-reference prompt.
			if (!Path.IsPathRooted(project.FileName))
				return "return confirm('Are you sure you want to delete this project file?');";
			return "return confirm('Are you sure you want to remove the reference to this project file?');";
		}

		protected string FormatProjectFilename(object dataItem)
		{
			ProjectFileDef project = dataItem as ProjectFileDef;
			if (project != null)
			{
				// Only rooted paths are shortened, to 74 characters; stored names are short
				// already.
				if (Path.IsPathRooted(project.FileName))
					return ContentFormatters.ShortenPath(project.FileName, 74);
				return project.FileName;
			}
			return string.Empty;
		}

		protected string GetProjectInformationImage(object dataItem)
		{
			ProjectFileDef fileDef = dataItem as ProjectFileDef;
			if (fileDef != null)
			{
				// The enabled icon appears only when notes exist, matching
				// IsProjectInformationEnabled and the tooltip.
				if (!string.IsNullOrEmpty(fileDef.Notes))
					return "~/Images/ProjectFileInformation.gif";
				return "~/Images/ProjectFileInformation_Disabled.gif";
			}
			return string.Empty;
		}

		protected bool IsProjectInformationEnabled(object dataItem)
		{
			ProjectFileDef fileDef = dataItem as ProjectFileDef;
			return fileDef != null && !string.IsNullOrEmpty(fileDef.Notes);
		}

		protected string GetProjectInformationToolTip(object dataItem)
		{
			ProjectFileDef fileDef = dataItem as ProjectFileDef;
			if (fileDef != null)
			{
				if (!string.IsNullOrEmpty(fileDef.Notes))
					return "View Project Notes";
				return "View Project Notes (Disabled - No notes to display)";
			}
			return string.Empty;
		}

		protected string GetNotesTitle(object dataItem)
		{
			ProjectFileDef fileDef = dataItem as ProjectFileDef;
			if (fileDef != null)
				return string.Format("{0} Notes", FormatProjectFilename(dataItem));
			return string.Empty;
		}
	}
}
