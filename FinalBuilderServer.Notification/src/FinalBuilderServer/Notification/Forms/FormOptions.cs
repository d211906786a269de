/*
 * Options dialog built by reflection: for each OptionFrameAttribute found in this assembly it
 * creates the named control, fills it from the settings and lists it as a page with its icon.
 * Selecting a page shows its control and hides the others. OK asks every page to save into the
 * settings, persists them and then raises the change notification; Cancel closes without saving
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FinalBuilderServer.Notification.Forms.Options;
using FinalBuilderServer.Notification.Properties;
using Settings = SolviRia.FinalBuilderServer.Notification.Properties.Settings;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Shows the option pages marked with OptionFrameAttribute; OK saves every page, then the
    /// settings, and raises Settings.Changed.
    /// </summary>
    internal class FormOptions : Form
    {
        /// <summary>
        /// Pages in creation order, which is also the order in which OK saves them.
        /// </summary>
        private readonly List<IOptionFrame> _frames = new List<IOptionFrame>();

        public FormOptions()
        {
            InitializeComponent();
            foreach (OptionFrameAttribute attribute in OptionFrameAttribute.FindOptionFrames(Assembly.GetExecutingAssembly()))
            {
                // The attribute's type needs a parameterless constructor, must derive from Control
                // and must implement IOptionFrame, or this line and the cast below throw.
                Control frame = (Control)Activator.CreateInstance(attribute.Control);
                frame.Dock = DockStyle.Fill;
                frame.Visible = false;
                panelFrame.Controls.Add(frame);
                IOptionFrame optionFrame = (IOptionFrame)frame;
                optionFrame.Initialize(Settings.Default);
                optionFrame.Load(Settings.Default);
                _frames.Add(optionFrame);

                Image image = Resources.ResourceManager.GetObject(attribute.ImageName) as Image;
                // A missing image resource is skipped; the list item still names the key but shows
                // no icon.
                if (image != null)
                    imageListPages.Images.Add(attribute.ImageName, image);
                ListViewItem item = new ListViewItem(attribute.Name, attribute.ImageName);
                // Tag links the list item to its control so the selection handler can match them.
                item.Tag = frame;
                listViewPages.Items.Add(item);
            }
            // Starts on the first page; with no pages the panel stays empty.
            if (listViewPages.Items.Count > 0)
                listViewPages.Items[0].Selected = true;
        }

        private void listViewPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the moment in a selection change when nothing is selected, so the current
            // page stays visible.
            if (listViewPages.SelectedItems.Count > 0)
            {
                foreach (Control frame in panelFrame.Controls)
                {
                    frame.Visible = frame == listViewPages.SelectedItems[0].Tag;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            foreach (IOptionFrame frame in _frames)
            {
                frame.Save(Settings.Default);
            }
            // Settings are persisted before listeners are told about the change.
            Settings.Default.Save();
            Settings.Default.OnChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listViewPages = new System.Windows.Forms.ListView();
            this.imageListPages = new System.Windows.Forms.ImageList(this.components);
            this.panelFrame = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewPages
            // 
            this.listViewPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.listViewPages.HideSelection = false;
            this.listViewPages.Location = new System.Drawing.Point(12, 12);
            this.listViewPages.MultiSelect = false;
            this.listViewPages.Name = "listViewPages";
            this.listViewPages.Size = new System.Drawing.Size(120, 350);
            this.listViewPages.SmallImageList = this.imageListPages;
            this.listViewPages.TabIndex = 0;
            this.listViewPages.View = System.Windows.Forms.View.List;
            this.listViewPages.SelectedIndexChanged += new System.EventHandler(this.listViewPages_SelectedIndexChanged);
            // 
            // imageListPages
            // 
            this.imageListPages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListPages.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // panelFrame
            // 
            this.panelFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFrame.Location = new System.Drawing.Point(138, 12);
            this.panelFrame.Name = "panelFrame";
            this.panelFrame.Size = new System.Drawing.Size(434, 350);
            this.panelFrame.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(416, 372);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(497, 372);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // FormOptions
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 407);
            this.Controls.Add(this.listViewPages);
            this.Controls.Add(this.panelFrame);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "FormOptions";
            this.ShowInTaskbar = false;
            this.Text = "Options";
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listViewPages;
        private System.Windows.Forms.ImageList imageListPages;
        private System.Windows.Forms.Panel panelFrame;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
