namespace SolviRia.FinalBuilderServer.Web
{
	public partial class ManageProjectFiles
	{
		protected global::System.Web.UI.WebControls.HiddenField HiddenFieldProjectFiles;
		protected global::System.Web.UI.WebControls.GridView GridViewProjectFiles;
		protected global::System.Web.UI.WebControls.Label lblError;
		protected global::SolviRia.FinalBuilderServer.Web.SecureControls.SecurePanel SecurePanelUploadProjectFile;
		protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonListMethod;
		protected global::System.Web.UI.WebControls.Panel PanelUploadProjectFile;
		protected global::System.Web.UI.WebControls.FileUpload FileUploadProjectFile;
		protected global::System.Web.UI.WebControls.Button btnUpload;
		protected global::System.Web.UI.WebControls.Label LabelUploadError;
		protected global::System.Web.UI.WebControls.Label LabelUploadedProjectsLocation;
		protected global::System.Web.UI.WebControls.Panel PanelSpecifyProjectFilePath;
		protected global::SolviRia.FinalBuilderServer.Web.UserControls.ucFileBrowser FileBrowserProjectFile;
		protected global::System.Web.UI.WebControls.Button ButtonAddProjectFile;
		protected global::System.Web.UI.WebControls.Label LabelPathError;
		protected global::System.Web.UI.WebControls.Button ButtonOK;
	}
}
