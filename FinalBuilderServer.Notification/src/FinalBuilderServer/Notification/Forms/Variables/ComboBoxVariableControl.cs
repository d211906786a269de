/*
 * Offers a labelled drop-down of fixed values for one variable and reports the selected item as
 * its value. Because the list uses DropDownList style, only listed values can be chosen, and
 * SetDefaultValue picks the stored value or falls back to the first entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Variables
{
    internal class ComboBoxVariableControl : UserControl,IVariableControl
    {
        #region private fields
        private String _variable;
        #endregion

        internal ComboBoxVariableControl(String variable,String[] values)
        {
            InitializeComponent();
            labelVariableName.Text = variable;
            _variable = variable;
            comboBoxValue.Items.AddRange(values);
        }

        internal String SelectedValue
        {
            // Null while nothing is selected, as after construction until SetDefaultValue runs, or
            // at any time when the list is empty.
            get {return comboBoxValue.SelectedItem as String;}
        }

        #region IVariableControl Members

        public string Variable
        {
            get {return _variable;}
        }

        public string GetValue()
        {
            return SelectedValue;
        }

        public void SetDefaultValue(string value)
        {
            // Matching uses each item's Equals, so the stored value must equal an item exactly;
            // with items 'x' and 'y', a stored 'Y' falls through and selects 'x'.
            if(comboBoxValue.Items.Contains(value))
            {
                comboBoxValue.SelectedIndex = comboBoxValue.Items.IndexOf(value);
            }
            else
            {
                if(comboBoxValue.Items.Count > 0)
                {
                    comboBoxValue.SelectedIndex = 0;
                }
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
            this.labelVariableName = new System.Windows.Forms.Label();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelVariableName
            // 
            this.labelVariableName.AutoSize = true;
            this.labelVariableName.Location = new System.Drawing.Point(-3, 0);
            this.labelVariableName.Name = "labelVariableName";
            this.labelVariableName.Size = new System.Drawing.Size(76, 13);
            this.labelVariableName.TabIndex = 2;
            this.labelVariableName.Text = "Variable Name";
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Location = new System.Drawing.Point(0, 17);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(291, 21);
            this.comboBoxValue.TabIndex = 3;
            // 
            // ComboBoxVariableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxValue);
            this.Controls.Add(this.labelVariableName);
            this.Name = "ComboBoxVariableControl";
            this.Size = new System.Drawing.Size(291, 44);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelVariableName;
        private System.Windows.Forms.ComboBox comboBoxValue;
    }
}
