namespace FinalBuilderServer.Notification.Forms.Options
{
  partial class FrameServices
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
      this.listViewServices = new System.Windows.Forms.ListView();
      this.columnHeaderWebSiteUrl = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderUsername = new System.Windows.Forms.ColumnHeader();
      this.groupBoxPolling = new System.Windows.Forms.GroupBox();
      this.linkLabelShowLog = new System.Windows.Forms.LinkLabel();
      this.checkBoxEnableLogging = new System.Windows.Forms.CheckBox();
      this.labelIntervalHint = new System.Windows.Forms.Label();
      this.numericUpDownPollingInterval = new System.Windows.Forms.NumericUpDown();
      this.labelInterval = new System.Windows.Forms.Label();
      this.buttonAdd = new System.Windows.Forms.Button();
      this.buttonRemove = new System.Windows.Forms.Button();
      this.buttonEdit = new System.Windows.Forms.Button();
      this.groupBoxPolling.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPollingInterval)).BeginInit();
      this.SuspendLayout();
      // 
      // listViewServices
      // 
      this.listViewServices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderWebSiteUrl,
            this.columnHeaderUsername});
      this.listViewServices.FullRowSelect = true;
      this.listViewServices.Location = new System.Drawing.Point(0, 0);
      this.listViewServices.MultiSelect = false;
      this.listViewServices.Name = "listViewServices";
      this.listViewServices.Scrollable = false;
      this.listViewServices.ShowGroups = false;
      this.listViewServices.Size = new System.Drawing.Size(396, 190);
      this.listViewServices.TabIndex = 0;
      this.listViewServices.UseCompatibleStateImageBehavior = false;
      this.listViewServices.View = System.Windows.Forms.View.Details;
      this.listViewServices.DoubleClick += new System.EventHandler(this.listViewServices_DoubleClick);
      this.listViewServices.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listViewServices_ItemSelectionChanged);
      // 
      // columnHeaderWebSiteUrl
      // 
      this.columnHeaderWebSiteUrl.Text = "Web Site URL";
      this.columnHeaderWebSiteUrl.Width = 290;
      // 
      // columnHeaderUsername
      // 
      this.columnHeaderUsername.Text = "Username";
      this.columnHeaderUsername.Width = 100;
      // 
      // groupBoxPolling
      // 
      this.groupBoxPolling.Controls.Add(this.linkLabelShowLog);
      this.groupBoxPolling.Controls.Add(this.checkBoxEnableLogging);
      this.groupBoxPolling.Controls.Add(this.labelIntervalHint);
      this.groupBoxPolling.Controls.Add(this.numericUpDownPollingInterval);
      this.groupBoxPolling.Controls.Add(this.labelInterval);
      this.groupBoxPolling.Location = new System.Drawing.Point(0, 225);
      this.groupBoxPolling.Name = "groupBoxPolling";
      this.groupBoxPolling.Size = new System.Drawing.Size(396, 106);
      this.groupBoxPolling.TabIndex = 8;
      this.groupBoxPolling.TabStop = false;
      this.groupBoxPolling.Text = "Server Polling";
      // 
      // linkLabelShowLog
      // 
      this.linkLabelShowLog.AutoSize = true;
      this.linkLabelShowLog.Location = new System.Drawing.Point(115, 84);
      this.linkLabelShowLog.Name = "linkLabelShowLog";
      this.linkLabelShowLog.Size = new System.Drawing.Size(61, 13);
      this.linkLabelShowLog.TabIndex = 8;
      this.linkLabelShowLog.TabStop = true;
      this.linkLabelShowLog.Text = "(Show Log)";
      this.linkLabelShowLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShowLog_LinkClicked);
      // 
      // checkBoxEnableLogging
      // 
      this.checkBoxEnableLogging.AutoSize = true;
      this.checkBoxEnableLogging.Location = new System.Drawing.Point(18, 83);
      this.checkBoxEnableLogging.Name = "checkBoxEnableLogging";
      this.checkBoxEnableLogging.Size = new System.Drawing.Size(100, 17);
      this.checkBoxEnableLogging.TabIndex = 7;
      this.checkBoxEnableLogging.Text = "Enable Logging";
      this.checkBoxEnableLogging.UseVisualStyleBackColor = true;
      this.checkBoxEnableLogging.CheckedChanged += new System.EventHandler(this.checkBoxEnableLogging_CheckedChanged);
      // 
      // labelIntervalHint
      // 
      this.labelIntervalHint.AutoSize = true;
      this.labelIntervalHint.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelIntervalHint.Location = new System.Drawing.Point(15, 59);
      this.labelIntervalHint.Name = "labelIntervalHint";
      this.labelIntervalHint.Size = new System.Drawing.Size(367, 13);
      this.labelIntervalHint.TabIndex = 6;
      this.labelIntervalHint.Text = "The number of seconds to wait between polling the web servers for updates.";
      // 
      // numericUpDownPollingInterval
      // 
      this.numericUpDownPollingInterval.Location = new System.Drawing.Point(18, 36);
      this.numericUpDownPollingInterval.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
      this.numericUpDownPollingInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownPollingInterval.Name = "numericUpDownPollingInterval";
      this.numericUpDownPollingInterval.Size = new System.Drawing.Size(120, 20);
      this.numericUpDownPollingInterval.TabIndex = 5;
      this.numericUpDownPollingInterval.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
      // 
      // labelInterval
      // 
      this.labelInterval.AutoSize = true;
      this.labelInterval.Location = new System.Drawing.Point(15, 20);
      this.labelInterval.Name = "labelInterval";
      this.labelInterval.Size = new System.Drawing.Size(42, 13);
      this.labelInterval.TabIndex = 4;
      this.labelInterval.Text = "Interval";
      // 
      // buttonAdd
      // 
      this.buttonAdd.Location = new System.Drawing.Point(0, 196);
      this.buttonAdd.Name = "buttonAdd";
      this.buttonAdd.Size = new System.Drawing.Size(75, 23);
      this.buttonAdd.TabIndex = 1;
      this.buttonAdd.Text = "&Add";
      this.buttonAdd.UseVisualStyleBackColor = true;
      this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
      // 
      // buttonRemove
      // 
      this.buttonRemove.Enabled = false;
      this.buttonRemove.Location = new System.Drawing.Point(81, 196);
      this.buttonRemove.Name = "buttonRemove";
      this.buttonRemove.Size = new System.Drawing.Size(75, 23);
      this.buttonRemove.TabIndex = 2;
      this.buttonRemove.Text = "&Remove";
      this.buttonRemove.UseVisualStyleBackColor = true;
      this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
      // 
      // buttonEdit
      // 
      this.buttonEdit.Enabled = false;
      this.buttonEdit.Location = new System.Drawing.Point(322, 196);
      this.buttonEdit.Name = "buttonEdit";
      this.buttonEdit.Size = new System.Drawing.Size(75, 23);
      this.buttonEdit.TabIndex = 3;
      this.buttonEdit.Text = "&Edit";
      this.buttonEdit.UseVisualStyleBackColor = true;
      this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
      // 
      // FrameServices
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.buttonEdit);
      this.Controls.Add(this.buttonRemove);
      this.Controls.Add(this.buttonAdd);
      this.Controls.Add(this.listViewServices);
      this.Controls.Add(this.groupBoxPolling);
      this.Name = "FrameServices";
      this.Size = new System.Drawing.Size(396, 331);
      this.groupBoxPolling.ResumeLayout(false);
      this.groupBoxPolling.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPollingInterval)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ListView listViewServices;
    private System.Windows.Forms.ColumnHeader columnHeaderWebSiteUrl;
    private System.Windows.Forms.ColumnHeader columnHeaderUsername;
    private System.Windows.Forms.GroupBox groupBoxPolling;
    private System.Windows.Forms.Label labelIntervalHint;
    private System.Windows.Forms.NumericUpDown numericUpDownPollingInterval;
    private System.Windows.Forms.Label labelInterval;
    private System.Windows.Forms.Button buttonAdd;
    private System.Windows.Forms.Button buttonRemove;
    private System.Windows.Forms.Button buttonEdit;
    private System.Windows.Forms.LinkLabel linkLabelShowLog;
    private System.Windows.Forms.CheckBox checkBoxEnableLogging;
  }
}
