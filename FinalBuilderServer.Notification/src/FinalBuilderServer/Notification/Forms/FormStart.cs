/*
 * Dialog with one input control for each of the project's variables that has a prompt, preset to
 * the variable's current value. Start turns those controls into name=value strings, starts the
 * project on the service with them and forces an immediate poll of that service, so the menu and
 * notifications pick up the new build without waiting for the regular poll.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Forms.Variables;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Asks for the project's prompted variables and starts the project with them.
    /// </summary>
    internal class FormStart : Form
    {
        private readonly ServiceProxy _proxy;
        private readonly string _projectName;
        private readonly List<IVariableControl> _variableControls = new List<IVariableControl>();

        public FormStart(ServiceProxy proxy, string projectName)
        {
            InitializeComponent();
            _proxy = proxy;
            _projectName = projectName;
            Text = "Start " + projectName;
            foreach (VariableDef variable in proxy.GetVariables(projectName))
            {
                // Variables without a prompt are neither shown nor passed to Start.
                if (variable.Prompt != null)
                {
                    IVariableControl control = VariableControlFactory.Create(variable);
                    control.SetDefaultValue(variable.Value);
                    flowLayoutPanelVariables.Controls.Add((Control)control);
                    _variableControls.Add(control);
                }
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            List<string> variables = new List<string>();
            foreach (IVariableControl control in _variableControls)
            {
                // For example, variable Target holding Release becomes "Target=Release".
                variables.Add(control.Variable + "=" + control.GetValue());
            }
            _proxy.Start(_projectName, variables.ToArray());
            // Polls this service now instead of waiting for the next regular poll.
            Program.ServicePolling.ForceUpdate(_proxy);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanelVariables = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // flowLayoutPanelVariables
            // 
            this.flowLayoutPanelVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanelVariables.AutoScroll = true;
            this.flowLayoutPanelVariables.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelVariables.Location = new System.Drawing.Point(12, 12);
            this.flowLayoutPanelVariables.Name = "flowLayoutPanelVariables";
            this.flowLayoutPanelVariables.Size = new System.Drawing.Size(320, 280);
            this.flowLayoutPanelVariables.TabIndex = 0;
            this.flowLayoutPanelVariables.WrapContents = false;
            // 
            // buttonStart
            // 
            this.buttonStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStart.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonStart.Location = new System.Drawing.Point(176, 302);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 1;
            this.buttonStart.Text = "Start";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(257, 302);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormStart
            // 
            this.AcceptButton = this.buttonStart;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 337);
            this.Controls.Add(this.flowLayoutPanelVariables);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStart";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelVariables;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonCancel;
    }
}
