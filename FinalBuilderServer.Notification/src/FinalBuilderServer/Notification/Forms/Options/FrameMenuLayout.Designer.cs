namespace FinalBuilderServer.Notification.Forms.Options
{
  partial class FrameMenuLayout
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelServer = new System.Windows.Forms.Label();
      this.comboBoxServer = new System.Windows.Forms.ComboBox();
      this.groupBoxLayout = new System.Windows.Forms.GroupBox();
      this.buttonRemoveFilter = new System.Windows.Forms.Button();
      this.buttonAddFilter = new System.Windows.Forms.Button();
      this.labelProjectFilters = new System.Windows.Forms.Label();
      this.listBoxFilters = new System.Windows.Forms.ListBox();
      this.labelFilteredHint = new System.Windows.Forms.Label();
      this.radioButtonFiltered = new System.Windows.Forms.RadioButton();
      this.labelHierarchicalHint = new System.Windows.Forms.Label();
      this.radioButtonHierarchical = new System.Windows.Forms.RadioButton();
      this.labelStandardHint = new System.Windows.Forms.Label();
      this.radioButtonNormal = new System.Windows.Forms.RadioButton();
      this.buttonEditFilter = new System.Windows.Forms.Button();
      this.groupBoxLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelServer
      // 
      this.labelServer.AutoSize = true;
      this.labelServer.Location = new System.Drawing.Point(3, 3);
      this.labelServer.Name = "labelServer";
      this.labelServer.Size = new System.Drawing.Size(38, 13);
      this.labelServer.TabIndex = 0;
      this.labelServer.Text = "Server";
      // 
      // comboBoxServer
      // 
      this.comboBoxServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxServer.FormattingEnabled = true;
      this.comboBoxServer.Location = new System.Drawing.Point(47, 0);
      this.comboBoxServer.Name = "comboBoxServer";
      this.comboBoxServer.Size = new System.Drawing.Size(349, 21);
      this.comboBoxServer.TabIndex = 1;
      this.comboBoxServer.SelectedIndexChanged += new System.EventHandler(this.comboBoxServer_SelectedIndexChanged);
      // 
      // groupBoxLayout
      // 
      this.groupBoxLayout.Controls.Add(this.buttonEditFilter);
      this.groupBoxLayout.Controls.Add(this.buttonRemoveFilter);
      this.groupBoxLayout.Controls.Add(this.buttonAddFilter);
      this.groupBoxLayout.Controls.Add(this.labelProjectFilters);
      this.groupBoxLayout.Controls.Add(this.listBoxFilters);
      this.groupBoxLayout.Controls.Add(this.labelFilteredHint);
      this.groupBoxLayout.Controls.Add(this.radioButtonFiltered);
      this.groupBoxLayout.Controls.Add(this.labelHierarchicalHint);
      this.groupBoxLayout.Controls.Add(this.radioButtonHierarchical);
      this.groupBoxLayout.Controls.Add(this.labelStandardHint);
      this.groupBoxLayout.Controls.Add(this.radioButtonNormal);
      this.groupBoxLayout.Location = new System.Drawing.Point(0, 27);
      this.groupBoxLayout.Name = "groupBoxLayout";
      this.groupBoxLayout.Size = new System.Drawing.Size(396, 304);
      this.groupBoxLayout.TabIndex = 2;
      this.groupBoxLayout.TabStop = false;
      this.groupBoxLayout.Text = "Layout";
      // 
      // buttonRemoveFilter
      // 
      this.buttonRemoveFilter.Enabled = false;
      this.buttonRemoveFilter.Location = new System.Drawing.Point(118, 275);
      this.buttonRemoveFilter.Name = "buttonRemoveFilter";
      this.buttonRemoveFilter.Size = new System.Drawing.Size(75, 23);
      this.buttonRemoveFilter.TabIndex = 9;
      this.buttonRemoveFilter.Text = "Remove";
      this.buttonRemoveFilter.UseVisualStyleBackColor = true;
      this.buttonRemoveFilter.Click += new System.EventHandler(this.buttonRemoveFilter_Click);
      // 
      // buttonAddFilter
      // 
      this.buttonAddFilter.Enabled = false;
      this.buttonAddFilter.Location = new System.Drawing.Point(37, 275);
      this.buttonAddFilter.Name = "buttonAddFilter";
      this.buttonAddFilter.Size = new System.Drawing.Size(75, 23);
      this.buttonAddFilter.TabIndex = 8;
      this.buttonAddFilter.Text = "Add";
      this.buttonAddFilter.UseVisualStyleBackColor = true;
      this.buttonAddFilter.Click += new System.EventHandler(this.buttonAddFilter_Click);
      // 
      // labelProjectFilters
      // 
      this.labelProjectFilters.AutoSize = true;
      this.labelProjectFilters.Location = new System.Drawing.Point(34, 148);
      this.labelProjectFilters.Name = "labelProjectFilters";
      this.labelProjectFilters.Size = new System.Drawing.Size(70, 13);
      this.labelProjectFilters.TabIndex = 7;
      this.labelProjectFilters.Text = "Project Filters";
      // 
      // listBoxFilters
      // 
      this.listBoxFilters.Enabled = false;
      this.listBoxFilters.FormattingEnabled = true;
      this.listBoxFilters.Location = new System.Drawing.Point(37, 164);
      this.listBoxFilters.Name = "listBoxFilters";
      this.listBoxFilters.Size = new System.Drawing.Size(353, 108);
      this.listBoxFilters.TabIndex = 6;
      this.listBoxFilters.SelectedIndexChanged += new System.EventHandler(this.listBoxFilters_SelectedIndexChanged);
      // 
      // labelFilteredHint
      // 
      this.labelFilteredHint.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelFilteredHint.Location = new System.Drawing.Point(34, 111);
      this.labelFilteredHint.Name = "labelFilteredHint";
      this.labelFilteredHint.Size = new System.Drawing.Size(352, 32);
      this.labelFilteredHint.TabIndex = 5;
      this.labelFilteredHint.Text = "Projects will be filtered, with the matching projects located in the main menu. " +
          "Unmatched projects will be accessible from a sub-menu.";
      // 
      // radioButtonFiltered
      // 
      this.radioButtonFiltered.AutoSize = true;
      this.radioButtonFiltered.Location = new System.Drawing.Point(18, 91);
      this.radioButtonFiltered.Name = "radioButtonFiltered";
      this.radioButtonFiltered.Size = new System.Drawing.Size(59, 17);
      this.radioButtonFiltered.TabIndex = 4;
      this.radioButtonFiltered.TabStop = true;
      this.radioButtonFiltered.Text = "Filtered";
      this.radioButtonFiltered.UseVisualStyleBackColor = true;
      this.radioButtonFiltered.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // labelHierarchicalHint
      // 
      this.labelHierarchicalHint.AutoSize = true;
      this.labelHierarchicalHint.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelHierarchicalHint.Location = new System.Drawing.Point(34, 75);
      this.labelHierarchicalHint.Name = "labelHierarchicalHint";
      this.labelHierarchicalHint.Size = new System.Drawing.Size(304, 13);
      this.labelHierarchicalHint.TabIndex = 3;
      this.labelHierarchicalHint.Text = "Projects will be split into sub-menus based on their group name.";
      // 
      // radioButtonHierarchical
      // 
      this.radioButtonHierarchical.AutoSize = true;
      this.radioButtonHierarchical.Location = new System.Drawing.Point(18, 55);
      this.radioButtonHierarchical.Name = "radioButtonHierarchical";
      this.radioButtonHierarchical.Size = new System.Drawing.Size(81, 17);
      this.radioButtonHierarchical.TabIndex = 2;
      this.radioButtonHierarchical.TabStop = true;
      this.radioButtonHierarchical.Text = "Hierarchical";
      this.radioButtonHierarchical.UseVisualStyleBackColor = true;
      this.radioButtonHierarchical.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // labelStandardHint
      // 
      this.labelStandardHint.AutoSize = true;
      this.labelStandardHint.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelStandardHint.Location = new System.Drawing.Point(34, 39);
      this.labelStandardHint.Name = "labelStandardHint";
      this.labelStandardHint.Size = new System.Drawing.Size(192, 13);
      this.labelStandardHint.TabIndex = 1;
      this.labelStandardHint.Text = "Projects will be displayed in a single list.";
      // 
      // radioButtonNormal
      // 
      this.radioButtonNormal.AutoSize = true;
      this.radioButtonNormal.Checked = true;
      this.radioButtonNormal.Location = new System.Drawing.Point(18, 19);
      this.radioButtonNormal.Name = "radioButtonNormal";
      this.radioButtonNormal.Size = new System.Drawing.Size(58, 17);
      this.radioButtonNormal.TabIndex = 0;
      this.radioButtonNormal.TabStop = true;
      this.radioButtonNormal.Text = "Normal";
      this.radioButtonNormal.UseVisualStyleBackColor = true;
      this.radioButtonNormal.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // buttonEditFilter
      // 
      this.buttonEditFilter.Enabled = false;
      this.buttonEditFilter.Location = new System.Drawing.Point(315, 275);
      this.buttonEditFilter.Name = "buttonEditFilter";
      this.buttonEditFilter.Size = new System.Drawing.Size(75, 23);
      this.buttonEditFilter.TabIndex = 10;
      this.buttonEditFilter.Text = "Edit";
      this.buttonEditFilter.UseVisualStyleBackColor = true;
      this.buttonEditFilter.Click += new System.EventHandler(this.buttonEditFilter_Click);
      // 
      // FrameMenuLayout
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBoxLayout);
      this.Controls.Add(this.comboBoxServer);
      this.Controls.Add(this.labelServer);
      this.Name = "FrameMenuLayout";
      this.Size = new System.Drawing.Size(396, 331);
      this.groupBoxLayout.ResumeLayout(false);
      this.groupBoxLayout.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelServer;
    private System.Windows.Forms.ComboBox comboBoxServer;
    private System.Windows.Forms.GroupBox groupBoxLayout;
    private System.Windows.Forms.RadioButton radioButtonNormal;
    private System.Windows.Forms.RadioButton radioButtonHierarchical;
    private System.Windows.Forms.Label labelStandardHint;
    private System.Windows.Forms.RadioButton radioButtonFiltered;
    private System.Windows.Forms.Label labelHierarchicalHint;
    private System.Windows.Forms.ListBox listBoxFilters;
    private System.Windows.Forms.Label labelFilteredHint;
    private System.Windows.Forms.Label labelProjectFilters;
    private System.Windows.Forms.Button buttonRemoveFilter;
    private System.Windows.Forms.Button buttonAddFilter;
    private System.Windows.Forms.Button buttonEditFilter;
  }
}
