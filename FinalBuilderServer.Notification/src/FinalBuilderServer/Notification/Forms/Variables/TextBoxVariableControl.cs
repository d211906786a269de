/*
 * Shows a labelled text box for one variable, optionally as a taller multi-line box or with masked
 * input, and passes its text straight through as the variable value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Variables
{
    internal class TextBoxVariableControl : UserControl,IVariableControl
    {
        #region private fields
        private String _variable;
        #endregion

        internal TextBoxVariableControl(String variable,Boolean multiline,Boolean password) : this(variable,false)
        {
            if(password)
            {
                // Masking only changes the display; GetValue still returns the typed text
                // unmasked.
                textBoxValue.PasswordChar = '*';
            }
        }

        internal TextBoxVariableControl(String variable,Boolean multiline)
        {
            InitializeComponent();
            _variable = variable;
            labelVariableName.Text = variable;
            if(multiline)
            {
                // With a 20-pixel box, the multi-line box becomes 100 pixels and the control grows
                // by the 80-pixel difference so label and box still fit, for example from 42 to
                // 122.
                int standardHeight = textBoxValue.Height;
                textBoxValue.Multiline = true;
                textBoxValue.Height = standardHeight * 5;
                // AcceptsReturn lets Enter add a line break instead of pressing a form's default
                // button.
                textBoxValue.AcceptsReturn = true;
                this.Height += textBoxValue.Height - standardHeight;
            }
        }

        #region IVariableControl Members

        public string Variable
        {
            get {return _variable;}
        }

        public string GetValue()
        {
            return textBoxValue.Text;
        }

        public void SetDefaultValue(string value)
        {
            textBoxValue.Text = value;
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelVariableName = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelVariableName
            // 
            this.labelVariableName.AutoSize = true;
            this.labelVariableName.Location = new System.Drawing.Point(-3, 0);
            this.labelVariableName.Name = "labelVariableName";
            this.labelVariableName.Size = new System.Drawing.Size(76, 13);
            this.labelVariableName.TabIndex = 0;
            this.labelVariableName.Text = "Variable Name";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValue.Location = new System.Drawing.Point(0, 17);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(291, 20);
            this.textBoxValue.TabIndex = 1;
            // 
            // TextBoxVariableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.labelVariableName);
            this.Name = "TextBoxVariableControl";
            this.Size = new System.Drawing.Size(291, 42);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelVariableName;
        private System.Windows.Forms.TextBox textBoxValue;
    }
}
