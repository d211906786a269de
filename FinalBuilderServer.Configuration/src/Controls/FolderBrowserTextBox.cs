/*
 * Shows a folder path text box docked to fill the control, with a narrow "..." button docked to
 * the right. The button opens the folder dialog on the current text, using Description as its
 * prompt. The chosen folder is written back only when the dialog call returns true, so a cancelled
 * dialog leaves the typed path unchanged.
 */
using System;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Controls
{
    /// <summary>
    /// A folder path text box with a button that opens the folder browser on the typed path.
    /// </summary>
    public class FolderBrowserTextBox : UserControl
    {
        private TextBox textBoxPath = new TextBox();
        private Button buttonBrowse = new Button();

        public FolderBrowserTextBox()
        {
            textBoxPath.Dock = DockStyle.Fill;
            buttonBrowse.Dock = DockStyle.Right;
            buttonBrowse.Width = 26;
            buttonBrowse.Text = "...";
            buttonBrowse.Click += new EventHandler(buttonBrowse_Click);
            // Docking runs in reverse order of adding, so the right-docked button takes its edge
            // first and the text box fills whatever width remains.
            Controls.Add(textBoxPath);
            Controls.Add(buttonBrowse);
        }

        public string SelectedPath
        {
            get { return textBoxPath.Text; }
            set { textBoxPath.Text = value; }
        }

        public string Description { get; set; }

        public bool ShowNewButton { get; set; }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            string path;
            if (Utilities.ShowFolderBrowserDialog(SelectedPath, Description, out path))
                SelectedPath = path;
        }
    }
}
