/*
 * Shows one check box captioned with the variable name and exchanges its state as the text 'True'
 * or 'False' through the IVariableControl contract.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Variables
{
    internal class CheckBoxVariableControl : UserControl,IVariableControl
    {
        #region private fields
        private String _variable;
        #endregion

        internal CheckBoxVariableControl(String variable)
        {
            InitializeComponent();
            _variable = variable;
            // The caption carries the variable name itself, so this control has no separate label.
            checkBoxValue.Text = variable;
        }

        #region IVariableControl Members

        public string Variable
        {
            get {return _variable;}
        }

        public string GetValue()
        {
            // Boolean.ToString gives 'True' or 'False', which SetDefaultValue parses back.
            return checkBoxValue.Checked.ToString();
        }

        public void SetDefaultValue(string value)
        {
            Boolean val;
            // TryParse accepts 'true' or 'FALSE' in any case with surrounding whitespace; anything
            // else, including null or empty, leaves the box as it was.
            if(Boolean.TryParse(value,out val))
            {
                checkBoxValue.Checked = val;
            }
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
            this.checkBoxValue = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxValue
            // 
            this.checkBoxValue.AutoSize = true;
            this.checkBoxValue.Location = new System.Drawing.Point(3, 3);
            this.checkBoxValue.Name = "checkBoxValue";
            this.checkBoxValue.Size = new System.Drawing.Size(64, 17);
            this.checkBoxValue.TabIndex = 0;
            this.checkBoxValue.Text = "Variable";
            this.checkBoxValue.UseVisualStyleBackColor = true;
            // 
            // CheckBoxVariableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxValue);
            this.Name = "CheckBoxVariableControl";
            this.Size = new System.Drawing.Size(291, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxValue;
    }
}
