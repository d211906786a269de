/*
 * Lets a user request a password reminder by username: on submit a non-empty name is passed to
 * BuildServer.SendPasswordReminder, and SetResponse shows the outcome in LabelError.
 */
namespace SolviRia.FinalBuilderServer.Web
{
    using System;
    using SolviRia.FinalBuilderServer.Web.Classes;

    public partial class PasswordReminder : CommonPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// An empty username box does nothing, so LabelError keeps whatever it showed before.
        /// </summary>
        protected void ButtonSubmit_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.TextBoxUsername.Text))
            {
                string message;
                if (!BuildServer.SendPasswordReminder(this.TextBoxUsername.Text, out message))
                {
                    // If the call fails without a message, a generic failure text is shown
                    // instead.
                    if (string.IsNullOrEmpty(message))
                    {
                        this.SetResponse(true, "Could not send password reminder.");
                    }
                    else
                    {
                        this.SetResponse(true, message);
                    }
                }
                else
                {
                    this.SetResponse(false, "Password reminder sent.");
                }
            }
        }

        /// <summary>
        /// Failures are shown in red and success in green, both in the same label.
        /// </summary>
        private void SetResponse(bool IsFailure, string Message)
        {
            if (IsFailure)
            {
                this.LabelError.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.LabelError.ForeColor = System.Drawing.Color.Green;
            }
            this.LabelError.Text = Message;
        }
    }
}
