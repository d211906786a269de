/*
 * Lets the user edit the notification settings. Load copies a Settings object into the controls
 * and Save writes the controls back into it, converting the popup timeout between milliseconds in
 * settings and seconds on screen. Each sound combo box lists a blank item, the .wav files from
 * MediaDirectory, a second blank item and a Browse item that holds any other path. Changing a
 * combo box's selection calls the chosen item's OnSelected and then refreshes its text. The
 * extension list shows every extension that ExtensionManager reports, checked when its identifier
 * matches a saved one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Media;
using SolviRia.FinalBuilderServer.Notification;
using Res = FinalBuilderServer.Notification.Properties.Resources;
using FinalBuilderServer.Notification.Extensions;

namespace FinalBuilderServer.Notification.Forms.Options
{
    [OptionFrame(typeof(FrameNotifications), "Notifications", 1, ImageName = "Notifications")]
    internal partial class FrameNotifications : UserControl, IOptionFrame
    {
        /// <summary>
        /// Combo box entry read through DisplayMember "Display" and ValueMember "Value"; Save
        /// stores Value as the sound path, so a null Value means no sound.
        /// </summary>
        private class ComboBoxStandardItem
        {
            public virtual string Display
            {
                get;
                private set;
            }

            public string Value
            {
                get;
                set;
            }

            public ComboBoxStandardItem(string display, string value)
            {
                Display = display;
                Value = value;
            }

            /// <summary>
            /// Standard items do nothing when chosen; comboBox_SelectedIndexChanged calls this on
            /// every item it selects.
            /// </summary>
            public virtual void OnSelected()
            {
            }
        }

        private class ComboBoxBrowseItem : ComboBoxStandardItem
        {
            public ComboBoxBrowseItem() :
                base(null, null)
            {
            }

            /// <summary>
            /// Shown text follows the chosen path, e.g. Value "C:\a.wav" gives "Browse [C:\a.wav]",
            /// and no path gives "Browse...".
            /// </summary>
            public override string Display
            {
                get
                {
                    if (string.IsNullOrEmpty(Value))
                    {
                        return "Browse...";
                    }

                    return string.Format("Browse [{0}]", Value);
                }
            }

            /// <summary>
            /// Cancelling the dialog leaves Value unchanged, so a path chosen earlier stays
            /// selected.
            /// </summary>
            public override void OnSelected()
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Title = "Select Sound";
                    openFileDialog.Filter = "Audio Files (*.wav)|*.wav|All Files (*.*)|*.*";
                    // Reopens at the current file when there is one, otherwise starts in the
                    // system sound folder.
                    if (!string.IsNullOrEmpty(Value))
                    {
                        openFileDialog.FileName = Value;
                    }
                    else
                    {
                        openFileDialog.InitialDirectory = MediaDirectory;
                    }

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        Value = openFileDialog.FileName;
                    }
                }
            }
        }

        /// <summary>
        /// The system sounds: %windir%\Media, or the ALSA sample sounds where there is no windir.
        /// </summary>
        private static readonly string MediaDirectory = Environment.GetEnvironmentVariable("windir") != null
            ? Path.Combine(Environment.GetEnvironmentVariable("windir"), "Media") : "/usr/share/sounds/alsa";

        public FrameNotifications()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects the system sound whose full path equals currentPath. Any other non-empty path is
        /// treated as custom and put on the Browse item, which is then selected. This includes
        /// every path when the media folder is missing. A null or empty path leaves nothing
        /// selected.
        /// </summary>
        private void PopulateComboBox(ComboBox comboBox, string currentPath)
        {
            comboBox.DisplayMember = "Display";
            comboBox.ValueMember = "Value";
            comboBox.Items.Add(new ComboBoxStandardItem(string.Empty, null));

            string mediaDirectory = MediaDirectory;
            if (Directory.Exists(mediaDirectory))
            {
                string[] files = Directory.GetFiles(mediaDirectory, "*.wav");
                foreach (string audioFile in files)
                {
                    ComboBoxStandardItem comboBoxStandardItem = new ComboBoxStandardItem(Path.GetFileName(audioFile), audioFile);
                    comboBox.Items.Add(comboBoxStandardItem);
                    // string.Equals is ordinal and case-sensitive, so "c:\windows\media\a.wav"
                    // does not match "C:\Windows\Media\a.wav" and is kept as a custom path
                    // instead.
                    if (string.Equals(audioFile, currentPath))
                    {
                        comboBox.SelectedItem = comboBoxStandardItem;
                    }
                }
            }

            comboBox.Items.Add(new ComboBoxStandardItem(string.Empty, null));
            bool hasCurrentPath = !string.IsNullOrEmpty(currentPath);
            bool currentPathIsCustom = hasCurrentPath && comboBox.SelectedItem == null; // its not a system sound

            ComboBoxBrowseItem comboBoxBrowseItem = new ComboBoxBrowseItem();
            if (currentPathIsCustom)
            {
                comboBoxBrowseItem.Value = currentPath;
            }

            comboBox.Items.Add(comboBoxBrowseItem);
            if (currentPathIsCustom)
            {
                comboBox.SelectedItem = comboBoxBrowseItem;
            }

            // The handler is attached only after the initial selection is set, so selecting the
            // Browse item here does not open the file dialog.
            comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Setting the check boxes raises CheckedChanged, which updates the timeout control's
        /// enabled state. The milliseconds are divided by 1000, e.g. 10000 gives 10 seconds. The
        /// result must lie in the control's range of 1 to 3600, or NumericUpDown rejects it.
        /// </summary>
        public void Load(SolviRia.FinalBuilderServer.Notification.Properties.Settings settings)
        {
            checkBoxShowSuccessNotification.Checked = settings.EnableVisualSuccessNotification;
            checkBoxShowFailureNotification.Checked = settings.EnableVisualFailureNotification;
            numericUpDownTimeout.Value = settings.NotificationTimeout / 1000;
            PopulateComboBox(comboBoxBuildFailure, settings.BuildFailureSound);
            PopulateComboBox(comboBoxBuildSuccessful, settings.BuildSuccessfulSound);

            // If settings.Extensions is null, every extension starts unchecked; identifiers are
            // compared ignoring case.
            ExtensionInformation[] loadedExtensions = ExtensionManager.GetExtensions();
            checkedListBoxExtensions.Items.Clear();
            foreach (ExtensionInformation info in loadedExtensions)
            {
                bool isChecked = settings.Extensions != null && Array.Exists(settings.Extensions, (ExtensionInformation ext) => { return string.Equals(info.Identifier, ext.Identifier, StringComparison.InvariantCultureIgnoreCase); } );
                checkedListBoxExtensions.Items.Add(info, isChecked);
            }
        }

        /// <summary>
        /// Seconds become milliseconds, e.g. 10 gives 10000. A blank item, a Browse item with no
        /// path or no selection all store a null sound.
        /// </summary>
        public void Save(SolviRia.FinalBuilderServer.Notification.Properties.Settings settings)
        {
            settings.EnableVisualSuccessNotification = checkBoxShowSuccessNotification.Checked;
            settings.EnableVisualFailureNotification = checkBoxShowFailureNotification.Checked;
            settings.NotificationTimeout = (int)(numericUpDownTimeout.Value) * 1000;
            settings.BuildFailureSound = comboBoxBuildFailure.SelectedItem != null ? ((ComboBoxStandardItem)comboBoxBuildFailure.SelectedItem).Value : null;
            settings.BuildSuccessfulSound = comboBoxBuildSuccessful.SelectedItem != null ? ((ComboBoxStandardItem)comboBoxBuildSuccessful.SelectedItem).Value : null;
            List<ExtensionInformation> selectedExt = new List<ExtensionInformation>();
            // The saved array holds the ExtensionInformation objects that Load added from
            // ExtensionManager.
            foreach (ExtensionInformation selected in checkedListBoxExtensions.CheckedItems)
            {
                selectedExt.Add(selected);
            }

            settings.Extensions = selectedExt.ToArray();
        }

        /// <summary>
        /// Nothing is prepared here; the controls are filled in Load.
        /// </summary>
        public void Initialize(SolviRia.FinalBuilderServer.Notification.Properties.Settings settings)
        {
        }

        /// <summary>
        /// Both popup check boxes share this handler, and the timeout stays editable while at least
        /// one of them is checked.
        /// </summary>
        private void checkBoxShowNotification_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownTimeout.Enabled = checkBoxShowSuccessNotification.Checked || checkBoxShowFailureNotification.Checked;
        }

        /// <summary>
        /// OnSelected can change a Browse item's Value. Clearing and then resetting DisplayMember
        /// makes the combo box read Display again, so the new path shows. The handler is detached
        /// meanwhile, so any selection event the reset raises does not run OnSelected again and
        /// reopen the dialog.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                if (comboBox.SelectedItem != null)
                {
                    ComboBoxStandardItem comboBoxStandardItem = comboBox.SelectedItem as ComboBoxStandardItem;
                    if (comboBoxStandardItem != null)
                    {
                        comboBoxStandardItem.OnSelected();
                        comboBox.SelectedIndexChanged -= comboBox_SelectedIndexChanged;
                        comboBox.DisplayMember = string.Empty;
                        comboBox.DisplayMember = "Display";
                        comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Blank items have a null Value, so choosing one plays nothing.
        /// </summary>
        private void buttonSuccessfulPreview_Click(object sender, EventArgs e)
        {
            if (comboBoxBuildSuccessful.SelectedItem != null)
            {
                ComboBoxStandardItem comboBoxStandardItem = comboBoxBuildSuccessful.SelectedItem as ComboBoxStandardItem;
                if (comboBoxStandardItem != null)
                {
                    PreviewSound(comboBoxStandardItem.Value);
                }
            }
        }

        private void buttonFailurePreview_Click(object sender, EventArgs e)
        {
            if (comboBoxBuildFailure.SelectedItem != null)
            {
                ComboBoxStandardItem comboBoxStandardItem = comboBoxBuildFailure.SelectedItem as ComboBoxStandardItem;
                if (comboBoxStandardItem != null)
                {
                    PreviewSound(comboBoxStandardItem.Value);
                }
            }
        }

        /// <summary>
        /// Empty paths are skipped. Any error from SoundPlayer, such as a missing or non-wave file,
        /// is shown in a message box instead of being thrown.
        /// </summary>
        private void PreviewSound(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    using (SoundPlayer soundPlayer = new SoundPlayer(path))
                    {
                        soundPlayer.Play();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not preview audio file, " + ex.Message, "Preview", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            }
        }
    }
}
