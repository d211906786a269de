/*
 * Shows a list box of log messages. On opening it copies the messages the log singleton already
 * holds, then subscribes to MessageReceived and appends each new message on the form's own thread
 * until the form closes, when it unsubscribes.
 */
using System.Windows.Forms;
using FinalBuilderServer.Notification.Logging;

namespace FinalBuilderServer.Notification.Forms
{
    /// <summary>
    /// Lists the in-memory log and follows new messages while open.
    /// </summary>
    internal class FormViewLog : Form
    {
        public FormViewLog()
        {
            InitializeComponent();
            listBoxMessages.Items.AddRange(Log.Instance.Messages);
            Log.Instance.MessageReceived += Log_MessageReceived;
        }

        private void Log_MessageReceived(object sender, LoggingEventArgs e)
        {
            // BeginInvoke queues the add on the thread that owns the form and returns at once, so
            // the list box is only touched there, whatever thread logged the message.
            BeginInvoke((MethodInvoker)delegate { listBoxMessages.Items.Add(e.Message); });
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaching here stops the long-lived log from holding the closed form and posting
            // adds to it.
            Log.Instance.MessageReceived -= Log_MessageReceived;
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.listBoxMessages = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBoxMessages
            // 
            this.listBoxMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMessages.HorizontalScrollbar = true;
            this.listBoxMessages.Name = "listBoxMessages";
            this.listBoxMessages.TabIndex = 0;
            // 
            // FormViewLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.listBoxMessages);
            this.Name = "FormViewLog";
            this.Text = "Log";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox listBoxMessages;
    }
}
