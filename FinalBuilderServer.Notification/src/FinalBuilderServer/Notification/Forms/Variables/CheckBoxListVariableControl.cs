/*
 * Presents a labelled checked list of fixed values for one variable and turns the checked subset
 * into a newline-separated string and back. The constructor fills the list, SetDefaultValue checks
 * the items named in a stored string, and GetValue reads the current checks through the
 * IVariableControl contract.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms.Variables
{
    public class CheckBoxListVariableControl : UserControl, IVariableControl
    {
        private String _variable;

        public CheckBoxListVariableControl(String variable,String[] values)
        {
            InitializeComponent();
            _variable = variable;
            labelVariableName.Text = variable;
            foreach(String v in values)
            {
                checkedListBoxValues.Items.Add(v);
            }
        }

        public string Variable
        {
            get { return _variable; }
        }

        public string GetValue()
        {
            String ret = String.Empty;
            // CheckedItems follows list order, not the order of clicking, so with a, b, c listed
            // and c then a checked the result is 'a' + NewLine + 'c'; nothing checked gives an
            // empty string.
            foreach (object o in checkedListBoxValues.CheckedItems)
            {
                if(ret.Length > 0)
                {
                    ret += Environment.NewLine;
                }
                ret += o as String;
            }

            return ret;
        }

        public void SetDefaultValue(string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                // Each carriage return and each line feed is a separator and empty pieces are
                // dropped, so 'a\r\nc' yields a and c; values not in the list are ignored and
                // items already checked stay checked.
                String[] vals = value.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                foreach(String v in vals)
                {
                    int index = checkedListBoxValues.Items.IndexOf(v);
                    if(index > -1)
                    {
                        checkedListBoxValues.SetItemChecked(index,true);
                    }
                }//foreach
            }
        }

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
            this.checkedListBoxValues = new System.Windows.Forms.CheckedListBox();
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
            // checkedListBoxValues
            // 
            this.checkedListBoxValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxValues.FormattingEnabled = true;
            this.checkedListBoxValues.Location = new System.Drawing.Point(0, 16);
            this.checkedListBoxValues.Name = "checkedListBoxValues";
            this.checkedListBoxValues.Size = new System.Drawing.Size(291, 94);
            this.checkedListBoxValues.TabIndex = 1;
            // 
            // CheckBoxListVariableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkedListBoxValues);
            this.Controls.Add(this.labelVariableName);
            this.Name = "CheckBoxListVariableControl";
            this.Size = new System.Drawing.Size(291, 114);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelVariableName;
        private System.Windows.Forms.CheckedListBox checkedListBoxValues;
    }
}
