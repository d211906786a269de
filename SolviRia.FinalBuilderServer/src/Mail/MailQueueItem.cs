using System;

namespace SolviRia.FinalBuilderServer.Mail
{
    /// <summary>
    /// Represents the retry state of a queued mail delivery.
    /// </summary>
    internal class MailQueueItem : IDisposable
    {
        #region IDisposable implementation.

        /// <summary>
        /// Allows us to dispose of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The MailMessage is disposed only on an explicit Dispose. From the finalizer it may
        /// already have been finalized, so it is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Message != null)
            {
                Message.Dispose();
                Message = null;
            }
        }

        ~MailQueueItem()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// The item takes ownership of the message: disposing the item disposes the message and
        /// clears the reference.
        /// </summary>
        public MailQueueItem(System.Net.Mail.MailMessage message)
        {
            Message = message;
        }

        public System.Net.Mail.MailMessage Message { get; set; }
        
        /// <summary>
        /// The number of times this item has been retried since it was first queued.
        /// </summary>
        /// <value>The retry count.</value>
        public int RetryCount { get; set; }

        /// <summary>
        /// Gets or sets the last retry.
        /// </summary>
        /// <value>The last retry.</value>
        public DateTime LastRetry { get; set; }

        /// <summary>
        /// Increments the retry count and performs any updating that should be done when a retry has been attempted.
        /// </summary>
        public void IncrementRetry()
        {
            RetryCount++;
            // LastRetry uses local time. Until the first retry it is DateTime.MinValue, so
            // DelayReached returns true straight away.
            LastRetry = DateTime.Now;
        }

        public bool DelayReached(double delayLength)
        {
            // delayLength is in seconds. With LastRetry at 12:00:00 and delayLength 30, this
            // returns true only after 12:00:30.
            return DateTime.Now > LastRetry.AddSeconds(delayLength);
        }
    }
}
