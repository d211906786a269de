/*
 * Dialog that builds a ProjectFilter from three inputs: a string property of ProjectInformation, a
 * comparison method and a text value. The Filter property reads and writes all three, so a caller
 * can preload a filter before ShowDialog and read the result afterwards.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Configuration;
using FinalBuilderServer.Notification.Service;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Edits a project filter: a text property of ProjectInformation, a comparison and a value.
    /// </summary>
    internal class FormAddFilter : Form
    {
        public FormAddFilter(ServerDescription description)
        {
            InitializeComponent();
            Text = "Project Filter - " + description.Name;
            // Only public string properties are offered, by name. The first entry of each list is
            // selected, which needs at least one of each.
            foreach (PropertyInfo property in typeof(ProjectInformation).GetProperties())
            {
                if (property.PropertyType == typeof(string))
                    comboBoxProperty.Items.Add(property.Name);
            }
            foreach (StringComparisonMethod method in Enum.GetValues(typeof(StringComparisonMethod)))
            {
                // Members are listed in Enum.GetValues order and spelled with spaces, so a member
                // such as EqualTo would show as "Equal To".
                comboBoxComparison.Items.Add(StringUtilities.ConvertEnum<StringComparisonMethod>(method));
            }
            comboBoxProperty.SelectedIndex = 0;
            comboBoxComparison.SelectedIndex = 0;
        }

        internal ProjectFilter Filter
        {
            // The comparison comes back by casting the list index, which matches the enum value
            // only while the members are numbered 0, 1, 2 in order.
            get { return new ProjectFilter((string)comboBoxProperty.SelectedItem, (StringComparisonMethod)comboBoxComparison.SelectedIndex, textBoxValue.Text); }
            set
            {
                comboBoxProperty.SelectedItem = value.PropertyName;
                comboBoxComparison.SelectedIndex = (int)value.Comparison;
                textBoxValue.Text = value.Value;
            }
        }

        private void InitializeComponent()
        {
            this.comboBoxProperty = new System.Windows.Forms.ComboBox();
            this.comboBoxComparison = new System.Windows.Forms.ComboBox();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxProperty
            // 
            this.comboBoxProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProperty.Location = new System.Drawing.Point(12, 12);
            this.comboBoxProperty.Name = "comboBoxProperty";
            this.comboBoxProperty.Size = new System.Drawing.Size(150, 21);
            this.comboBoxProperty.TabIndex = 0;
            // 
            // comboBoxComparison
            // 
            this.comboBoxComparison.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxComparison.Location = new System.Drawing.Point(168, 12);
            this.comboBoxComparison.Name = "comboBoxComparison";
            this.comboBoxComparison.Size = new System.Drawing.Size(100, 21);
            this.comboBoxComparison.TabIndex = 1;
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new System.Drawing.Point(274, 12);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(150, 20);
            this.textBoxValue.TabIndex = 2;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(268, 45);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(349, 45);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormAddFilter
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 80);
            this.Controls.Add(this.comboBoxProperty);
            this.Controls.Add(this.comboBoxComparison);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddFilter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox comboBoxProperty;
        private System.Windows.Forms.ComboBox comboBoxComparison;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
