/*
 * Lets the user choose between the management server on this machine and a remote host. The
 * constructor reads the stored hostname and Save writes the choice back. An empty or "localhost"
 * hostname selects the local option, and any other value selects remote and fills the text box,
 * which is enabled only while remote is checked.
 */
using System;
using System.Windows.Forms;

namespace FinalBuilderServer.Configuration.Remoting
{
    public partial class ManagementControl : UserControl
    {
        private ManagementConfiguration _configuration;

        public ManagementControl()
        {
            _configuration = new ManagementConfiguration();
            InitializeComponent();

            if (String.IsNullOrEmpty(_configuration.Hostname) || String.Equals(_configuration.Hostname, "localhost"))
            {
                radioButtonManagementUseLocal.Checked = true;
                textBoxRemoteHostname.Enabled = false;
            }
            else
            {
                radioButtonManagementUseRemote.Checked = true;
                textBoxRemoteHostname.Text = _configuration.Hostname;
            }
        }

        protected void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            textBoxRemoteHostname.Enabled = radioButtonManagementUseRemote.Checked;
        }

        public void Save()
        {
            // Choosing local stores the literal "localhost", which the constructor later reads
            // back as the local choice.
            if (radioButtonManagementUseLocal.Checked)
                _configuration.Hostname = "localhost";
            else
                _configuration.Hostname = textBoxRemoteHostname.Text;

            _configuration.Save();
        }
    }
}
